/*
 * Error entry with message and number strings, implementing the IError interface.
 */
using Brironix.LumberTrack.Common.Interfaces;
namespace Brironix.LumberTrack.Picking.Model.JSON.TagSplitSend
{
    public class Error : IError
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }
}
