/*
 * Groups the settings Prefix list and Code list; neither list is created here, so both stay null
 * until assigned.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.Settings
{
    public class MobileLTData
    {
        public List<Prefix> Prefix { get; set; }
        public List<Code> Codes { get; set; }
    }
}
