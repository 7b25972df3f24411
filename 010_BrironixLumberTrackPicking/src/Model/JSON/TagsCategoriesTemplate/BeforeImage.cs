/*
 * Wraps the list of tag category records; the list stays null until assigned.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.TagsCategoriesTemplate
{
    public class BeforeImage
    {
        public List<Tag> Tag { get; set; }
    }
}
