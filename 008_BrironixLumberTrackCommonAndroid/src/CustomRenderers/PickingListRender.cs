/*
 * Renders PickingList as a native list with a translucent ColorDrawable selector as the row
 * highlight. The highlight is switched by the selector's alpha: 50 shows it and 0 hides it.
 * Tapping or selecting an item shows it, SelectorHided hides it, and touch-mode changes keep it
 * visible only while the list has focus outside touch mode. FocusRequested makes sure there is a
 * selection, takes focus and scrolls to that row. Native focus changes go to a
 * PicikingListViewFocusChangeListener.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Utils;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using LView = Xamarin.Forms.ListView;
using View = Android.Views.View;
using aListView = Android.Widget.ListView;
using ItemTappedEventArgs = Xamarin.Forms.ItemTappedEventArgs;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.PickingList), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.PickingListRender))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class PickingListRender : NativeListViewRenderer
    {
        PickingList listView;
        /// <summary>
        /// This is the selector drawable installed on the native list. Reading or writing
        /// Control.Selector.Alpha in the handlers works on this same drawable.
        /// </summary>
        ColorDrawable drawableColor;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            this.SetExplicitFocusable(false);

            if (e.NewElement != null && Control != null)
            {
                listView = e.NewElement as PickingList;
                base.Control.OnFocusChangeListener = new PicikingListViewFocusChangeListener(listView);
            }

            if (e.NewElement is PickingList pickingList)
            {
                //Keep focus over the control so how the list is being use outside.
                ((global::Android.Views.View)base.Control).FocusableInTouchMode = true;
                // CFocusedListViewRow must be a Xamarin.Forms.Color resource; a missing key or a
                // value of another type throws here.
                var color = ((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["CFocusedListViewRow"]).ToAndroid();
                drawableColor = new ColorDrawable(color);
                // Alpha runs from 0 to 255, so 50 is about 20 percent opaque, which gives a faint
                // tint over the row.
                drawableColor.Alpha = 50;

                Control.Selector = drawableColor;
                Control.SetDrawSelectorOnTop(true);

                pickingList.FocusRequested += OnFocusRequested; ;
                pickingList.ItemTapped += OnItemTapped;
                pickingList.ItemSelected += OnItemSelected;
                pickingList.SelectorHided += OnSelectorHided;
                ((BaseActivity)Xamarin.Forms.Forms.Context).TouchModeChanged += OnTouchModeChanged;
            }

            // The old element's handlers are removed, including the activity-wide TouchModeChanged
            // handler, so a replaced list stops reacting. Both casts need Forms.Context to be a
            // BaseActivity.
            if (e.OldElement is PickingList oldPicklist)
            {
                oldPicklist.ItemTapped -= OnItemTapped;
                oldPicklist.ItemSelected -= OnItemSelected;
                oldPicklist.SelectorHided -= OnSelectorHided;
                oldPicklist.FocusRequested -= OnFocusRequested;
                ((BaseActivity)Xamarin.Forms.Forms.Context).TouchModeChanged -= OnTouchModeChanged;
            }
        }

        private void OnTouchModeChanged(object sender, System.EventArgs e)
        {
            // The highlight is drawn only during focused, key-driven navigation. In touch mode, or
            // when the list lacks focus, it is hidden and drawn beneath the rows.
            if (Control.HasFocus && !Control.IsInTouchMode)
            {
                Control.Selector.Alpha = 50;
                Control.SetDrawSelectorOnTop(true);
            }
            else
            {
                Control.SetDrawSelectorOnTop(false);
                Control.Selector.Alpha = 0;
            }
        }

        private void OnItemSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            if (Control.Selector.Alpha == 0)
            {
                Control.Selector.Alpha = 50;
            }
            // Also marks the row as checked in the native list, using the index from the Forms
            // selection.
            Control.SetItemChecked(e.SelectedItemIndex, true);
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (Control.Selector.Alpha == 0)
            {
                Control.Selector.Alpha = 50;
            }
        }
        /// <summary>
        /// With nothing selected, the first item is selected. An empty or null ItemsSource
        /// leaves the selection null. Focus is then taken even in touch
        /// mode, and the list scrolls to the selected row.
        /// </summary>
        private void OnFocusRequested(object sender, EventArgs e)
        {
            if (Element.SelectedItem == null)
            {
                Element.SelectedItem = Element.ItemsSource?.Cast<object>().FirstOrDefault();
            }
            // RequestFocusFromTouch takes focus even in touch mode and leaves touch mode, which is
            // the state in which OnTouchModeChanged shows the highlight.
            Control.RequestFocusFromTouch();
            var index = Element.GetSelectedItemIndex();
            Control.SetSelection(index);
        }

        private void OnSelectorHided(object sender, EventArgs e)
        {
            // Only the highlight is hidden; the selection itself is left as it is.
            Control.Selector.Alpha = 0;
        }
    }
}
