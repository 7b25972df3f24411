/*
 * Holds three strings for the left, centre and right footer text.
 */
namespace Brironix.LumberTrack.Common.UI.Objects
{
    public class FooterControlTemplate
    {
        public string TextLeft { get; set; }
        public string TextCenter { get; set; }
        public string TextRight { get; set; }
    }
}
