/*
 * Declares a helper that builds cached text from key events or sets it directly, and updates it by
 * selection size and start index. It also tracks the shown text and extracts a barcode from that
 * text.
 */
namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IScannableInputHelper
    {
        bool IsEnabled { get; set; }

        void AppendCacheText<TKeyEvent>(TKeyEvent e);

        void UpdateCacheText(string e, int selectionSize, int startIndex);

        void ClearCache();

        string GetFilteredBarcode(string showedText);

        void SetCacheText(string cacheText);

        void SetShowedText(string showedText);

        void DismissCache();
    }
}
