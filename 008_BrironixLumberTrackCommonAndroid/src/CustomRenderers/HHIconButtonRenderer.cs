/*
 * Renders HHIconButton. A label of one character at or above U+F000 gets the typeface from
 * FontManager.GetFATypeface. A button with IsEstetic set gets a native touch handler and a
 * replacement Command. Touch down paints the button white, and touch up runs that Command: it
 * toggles expansion of the enclosing HHViewCell inside an HHListView, collapses any other expanded
 * cell, and selects the row's item. The xamarinButton field is shared by OnElementChanged, the
 * Command closure and Button_Touch, so it must be set before any touch arrives.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Utils;
using Java.IO;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Font = Android.Graphics.Font;
using Command = Xamarin.Forms.Command;
// ReSharper disable once NotAccessedField.Local

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHIconButton), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHIconButtonRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    /// <inheritdoc />
    /// <summary>
    /// Renderer for HHIconButton
    /// </summary>
    class HHIconButtonRenderer : ButtonRenderer
    {
        private HHIconButton xamarinButton;

        public HHIconButtonRenderer() : base(Forms.Context)
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Called when the element changes. Changes the font to FontAwesome when the button contains a FontAwesome icon.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            xamarinButton = Element as HHIconButton;
            var buttonNative = base.Control;

            // Detaching before any attach keeps the handler from being added twice when the
            // renderer is reused for another element.
            if (e.OldElement != null || Element == null)
            {
                buttonNative.Touch -= Button_Touch;
            }

            if (e.NewElement != null)
            {
                if (!string.IsNullOrEmpty(buttonNative.Text))
                {
                    var text = buttonNative.Text;

                    // This early return also skips the IsEstetic wiring below. Example: "OK"
                    // (length 2) returns here, a lone U+F00C passes and gets the icon typeface,
                    // and empty text skips this block and goes on to IsEstetic.
                    if (text.Length > 1 || text[0] < 0xF000) return;

                    Typeface faTypeface = FontManager.GetFATypeface();
                    buttonNative.Typeface = faTypeface;
                }
                if (xamarinButton.IsEstetic)
                {
                    buttonNative.Touch += Button_Touch;
                    // Replaces whatever Command the element already had.
                    xamarinButton.Command = new Command(() =>
                    {
                        if (xamarinButton != null)
                        {
                            var cell = xamarinButton.FindParent<HHViewCell>();
                            if (cell != null)
                            {
                                var listView = cell.Parent as HHListView;
                                if (listView != null)
                                {
                                    // Keeps only one cell expanded: a different, previously
                                    // expanded cell is toggled before this one is.
                                    if (listView.ExpandedCell != null &&
                                        !listView.ExpandedCell.Equals(cell))
                                    {
                                        listView.ExpandedCell.IsExpanded = !listView.ExpandedCell.IsExpanded;
                                    }

                                    cell.IsExpanded = !cell.IsExpanded;
                                    listView.SelectedItem = cell.BindingContext;
                                }
                            }
                            else
                            {

                                // Fallback for plain ViewCells in a standard ListView, where only
                                // the selection changes and nothing expands.
                                var viewCell = xamarinButton.FindParent<ViewCell>();
                                if (viewCell != null && viewCell.Parent is Xamarin.Forms.ListView)
                                {
                                    var xListView = viewCell.Parent as Xamarin.Forms.ListView;
                                    xListView.SelectedItem = viewCell.BindingContext;
                                }
                            }
                        }
                    });
                }
            }
        }

        private void Button_Touch(object sender, global::Android.Views.View.TouchEventArgs e)
        {
            if (e.Event.Action == global::Android.Views.MotionEventActions.Down)
            {
                // Down gives visual feedback straight away, before the command runs on Up.
                xamarinButton.BackgroundColor = Xamarin.Forms.Color.White;
            }

            // The command runs from the native Up event with a null parameter, and only once
            // CanExecute(null) agrees.
            if (e.Event.Action == global::Android.Views.MotionEventActions.Up && xamarinButton.Command.CanExecute(null))
            {
                xamarinButton.Command.Execute(null);
            }
        }
    }
}
