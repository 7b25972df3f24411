/*
 * Focus listeners that keep an expanded cell in step with the native ListView selection. When the
 * list loses focus, the selected cell is collapsed. When it has focus, the selected cell is
 * expanded and the first visible child receives focus. The picking variant also shows the selector
 * only while the list is focused outside touch mode.
 */
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;
using System;
using Xamarin.Forms;
using ListView = Android.Widget.ListView;
using View = Android.Views.View;

namespace Brironix.LumberTrack.Common.Android.Util
{
    public class HHListViewFocusChangeListener : Java.Lang.Object, View.IOnFocusChangeListener
    {
        private HHListView listView;
        public HHListView XFormsElement => listView;

        public HHListViewFocusChangeListener(HHListView listView)
        {
            this.listView = listView;
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            var listView = v as ListView;

            // The selected position is shifted down by one before it is passed on, and position 0
            // is never passed. For example, SelectedItemPosition 3 collapses or expands cell 2.
            if (!listView.HasFocus && listView.SelectedItemPosition > 0)
            {
                this.listView?.CollapseCellAt(listView.SelectedItemPosition - 1);
            }
            else if (listView.SelectedItemPosition > 0)
            {
                this.listView.ExpandCellAt(listView.SelectedItemPosition - 1);

                var childView = listView.GetChildAt(0);
                childView.RequestFocus();
            }
        }
    }

    public class PicikingListViewFocusChangeListener : Java.Lang.Object, View.IOnFocusChangeListener
    {
        private PickingList listView;
        public PickingList XFormsElement => this.listView;

        public PicikingListViewFocusChangeListener(PickingList listView)
        {
            this.listView = listView;
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            var listView = v as ListView;

            if (!listView.HasFocus && listView.SelectedItemPosition > 0)
            {
                this.listView?.CollapseCellAt(listView.SelectedItemPosition - 1);
            }
            else if (listView.SelectedItemPosition > 0)
            {
                this.listView.ExpandCellAt(listView.SelectedItemPosition - 1);

                var childView = listView.GetChildAt(0);
                childView.RequestFocus();
            }

            // Outside touch mode, a focused list draws its selector on top at alpha 50. In every
            // other case the selector is drawn below and hidden with alpha 0.
            if (!((BaseActivity)Forms.Context).IsInTouchMode && hasFocus)
            {
                listView.Selector.Alpha = 50;
                listView.SetDrawSelectorOnTop(true);
            }
            else
            {
                listView.SetDrawSelectorOnTop(false);
                listView.Selector.Alpha = 0;
            }
        }
    }
}
