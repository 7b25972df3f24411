/*
 * Font, size and justification settings for report text.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface ITextFormat
    {
        string Font { get; set; }
        int FontSize { get; set; }
        TextJustification Justification { get; set; }
    }

    public enum TextJustification
    {
        /// <summary>
        /// Inherit is zero, so an unset TextJustification value defaults to it.
        /// </summary>
        Inherit = 0,
        Left = 1,
        Right = 2,
        Center = 3,
    }
}
