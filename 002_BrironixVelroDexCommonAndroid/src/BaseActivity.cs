namespace Brironix.VelroDex.Common.Android
{
    /// <summary>The activity the VelroDex Android code finds behind Forms.Context: a KeyboardActivity that an app's own activity derives from.</summary>
    public abstract class BaseActivity : KeyboardActivity
    {
    }
}
