using System.Text;

namespace Brironix.VelroDex.Common.Util
{
    /// <summary>
    /// Keeps the raw scanned text apart from the text shown in the field; each platform appends its key events.
    /// </summary>
    public abstract class ScannableInputHelper
    {
        protected string showedText;

        public bool AllowLatinScriptOnly { get; set; }

        public StringBuilder CacheText { get; } = new StringBuilder();

        public abstract void AppendCacheText<TKeyEvent>(TKeyEvent e);

        public void DismissCache()
        {
            CacheText.Clear();
            showedText = null;
        }
    }
}
