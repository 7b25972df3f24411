/*
 * Registered for every Xamarin.Forms ListView and used as the base of HHListViewRenderer, this
 * renderer makes the native list focusable and lets views inside its rows take focus.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ListView = Xamarin.Forms.ListView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.NativeListViewRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    /// <summary>
    /// Renderer for ListView
    /// </summary>
    public class NativeListViewRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            // Together with ItemsCanFocus, focus can move into controls inside a row instead of
            // stopping at the row itself.
            Control.Focusable = true;
            Control.ItemsCanFocus = true;
        }
    }
}
