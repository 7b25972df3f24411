/*
 * Extends NativeListViewRenderer for HHListView with keyboard-driven focus and a translucent
 * selector. For a new HHListView it installs a focus listener, makes the native list focusable in
 * touch mode, and hooks the element's Focused, ItemTapped and ItemSelected events. Those handlers
 * keep the selector visible and move the native selection to the Forms SelectedItem.
 * OnFocusRequested picks the first item when nothing is selected, so a focused list with items
 * shows a highlighted row.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ListView = Xamarin.Forms.ListView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHListView), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHListViewRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    /// <summary>
    /// Renderer for HHListView
    /// </summary>
    public class HHListViewRenderer : NativeListViewRenderer
    {
        HHListView listView;
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            this.SetExplicitFocusable(false);

            if (e.NewElement != null && Control != null)
            {
                listView = e.NewElement as HHListView;
                Control.OnFocusChangeListener = new HHListViewFocusChangeListener(listView);
            }

            HHListView view = e.NewElement as HHListView;

            if (view != null)
            {
                Control.FocusableInTouchMode = true;
                view.Focused += OnFocusRequested;

                // The key CFocusedListViewRow must exist in the application resources and hold a
                // Xamarin.Forms Color. Alpha 50 out of 255 makes it about 20% opaque, and drawing
                // it on top tints the row content.
                ColorDrawable drawable = new ColorDrawable(((Color) Xamarin.Forms.Application.Current.Resources["CFocusedListViewRow"]).ToAndroid());
                drawable.Alpha = 50;
                Control.Selector = drawable;
                Control.SetDrawSelectorOnTop(true);
                view.ItemTapped += OnItemTapped;
                view.ItemSelected += OnItemSelected;
            }
        }

       
        /// <summary>
        /// Sets selected item to show its selector
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Alpha 0 means the selector was hidden. Selecting brings it back at the same 50 used
            // when it was created.
            if (Control.Selector.Alpha == 0)
            {
                Control.Selector.Alpha = 50;
            }
            Control.SetItemChecked(e.SelectedItemIndex, true);
        }
        
        /// <summary>
        /// Adjust selectionDrawable for touch mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (Control.Selector.Alpha == 0)
            {
                Control.Selector.Alpha = 50;
            }
            // After a tap the selector is drawn behind the row instead of over it.
            Control.SetDrawSelectorOnTop(false);
        }

        /// <summary>
        /// Request focus for the inner list view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFocusRequested(object sender, EventArgs e)
        {
            if (Element.SelectedItem == null)
            {
                // If ItemsSource is null or empty, SelectedItem stays null.
                Element.SelectedItem = Element.ItemsSource?.Cast<object>().FirstOrDefault();
            }
            Control.RequestFocusFromTouch();
            // The index is taken from the Forms element, so the native highlight follows
            // SelectedItem, including a first item chosen above.
            var position = ListViewExtensions.GetSelectedItemIndex(Element);
            Control.SetSelection(position);
        }

        /// <summary>
        /// Hide Inner ListView selector
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectorHided(object sender, EventArgs e)
        {
            Control.Selector.Alpha = 0;
        }


    }
}
