namespace Brironix.LumberTrack.Common.Interfaces
{
    /// <summary>
    /// Interface defining the methods/properties that must be implemented by a control that auto-adjusts its font size.
    /// </summary>
    public interface IAutoAdjustableFontElement
    {
        /// <summary>
        /// Gets/sets the font size.
        /// </summary>
        double FontSize { get; set; }
    }
}
