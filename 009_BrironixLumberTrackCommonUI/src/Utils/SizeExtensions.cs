using Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    /// <summary>
    /// Font scaling between split and full-screen layouts.
    /// </summary>
    public static class SizeExtensions
    {
        /// <summary>
        /// Adjusts the font size.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="isInSplitMode">if set to <c>true</c> [is in split mode].</param>
        public static void AdjustFontSize(this IAutoAdjustableFontElement element, bool isInSplitMode)
        {
            // Not idempotent: each call scales again, so calls must alternate. Example: 18 becomes
            // 12 in split mode, then 18 again.
            element.FontSize = isInSplitMode ? element.FontSize / 1.5 : element.FontSize * 1.5;
        }

    }
}
