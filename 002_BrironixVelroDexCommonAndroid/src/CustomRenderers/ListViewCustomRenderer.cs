using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.UI.Util;
using Brironix.VelroDex.Common.Util;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ListView = Xamarin.Forms.ListView;
using System.Text.RegularExpressions;
using Color = System.Drawing.Color;
using View = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.ListViewCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    /// <summary>
    /// Renders a Xamarin.Forms ListView as an Android list and drives keyboard navigation, on/off
    /// rows, Enter handling and type-to-search on key release.
    /// </summary>
    public class ListViewCustomRenderer : ListViewRenderer, IKeyboardableRenderer<Keycode, KeyEvent>
    {
        private Toast toast;
        private string search = string.Empty;
        private VelroDexApplication app;
        /// <summary>
        /// Set for the length of one OnKeyUp so a key event that re-enters while a key is still
        /// being handled returns true without doing anything.
        /// </summary>
        private bool isBusy;

        public ListViewCustomRenderer(Context context) : base(context)
        {
            app = Xamarin.Forms.Application.Current.ToVelroDexApplication<VelroDexApplication>();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);

            // This is a workaround for FormsToolbar : https://bugzilla.xamarin.com/show_bug.cgi?id=47567
            this.SetExplicitFocusable(false);

            // Unhook the old element before hooking the new one, so a reused renderer does not
            // fire handlers twice or keep the old list alive.
            if (e.OldElement != null)
            {
                Control.FocusChange -= OnControlFocusChanged;
                if (e.OldElement is VelroDexList velroDexListView)
                {
                    velroDexListView.FocusRequested -= OnFocusRequested;
                }
            }

            if (e.NewElement != null)
            {
                Control.FocusChange += OnControlFocusChanged;
                BaseActivity activity = (BaseActivity)Forms.Context;
                // SelectedItemId is compared with a Forms index; the native selection is moved one
                // further on, so the two count rows differently.
                if (Control.SelectedItemId != e.NewElement.GetSelectedItemIndex() &&
                    !activity.IsInTouchMode)
                {
                    // Only in keyboard mode, so a touch user does not see a selection they never
                    // made.
                    Control.SetSelection(e.NewElement.GetSelectedItemIndex() + 1);
                }

                if (e.NewElement is VelroDexList velrodexListView)
                {
                    // This is needed for Listviews, otherwise when you press down and the first item is an Entry for example
                    // the focus is kept by the Entry and no item is actually selected
                    Control.FocusableInTouchMode = true;
                    velrodexListView.FocusRequested += OnFocusRequested;

                    // The resource must exist and be a Xamarin.Forms Color, or the cast throws
                    // while the element is attached.
                    ColorDrawable dr = new ColorDrawable(((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["CFocusedListViewRow"])
                        .ToAndroid());

                    // Set a low alpha to make sure any Android Version can display the selector effect clearly
                    dr.Alpha = 50;

                    // Drawing the selector on top keeps the highlight visible above rows with
                    // opaque backgrounds.
                    Control.Selector = dr;
                    Control.SetDrawSelectorOnTop(true);

                    velrodexListView.ItemTapped += OnItemTapped;
                    velrodexListView.ItemSelected += OnItemSelected;
                    velrodexListView.SelectorHided += OnSelectorHided;
                }
            }
            Control.Focusable = true;

            // This is the only thing that really worked to make sure ListViews are scrollable with the Focus
            Control.ItemsCanFocus = true;
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Alpha 0 means OnSelectorHided hid the selector; a tap or a selection brings it back
            // to the same 50 used at setup.
            if (Control.Selector.Alpha == 0)
            {
                Control.Selector.Alpha = 50;
            }

            Control.SetItemChecked(e.SelectedItemIndex, true);
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (Control.Selector.Alpha == 0)
            {
                Control.Selector.Alpha = 50;
            }
        }

        private void OnSelectorHided(object sender, System.EventArgs e)
        {
            Control.Selector.Alpha = 0;
        }

        private void OnFocusRequested(object sender, System.EventArgs e)
        {
            if (Element.SelectedItem == null)
            {
                // An empty or null source leaves SelectedItem null.
                Element.SelectedItem = Element.ItemsSource?.Cast<object>().FirstOrDefault();
            }

            // Take focus out of touch mode first, or SetSelection shows no highlight.
            Control.RequestFocusFromTouch();
            int selectedRowindex = Element.GetSelectedItemIndex();
            Control.SetSelection(selectedRowindex);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Styles the separator of the selected cell in a VelroDexListView.
            if (e.PropertyName == "SelectedItem" && Control != null)
            {
                if (Control.SelectedView is ViewGroup selectedView &&
                    selectedView.ChildCount > 1)
                {
                    // The second child is the bottom separator, no matter the listview item template
                    View row = selectedView.GetChildAt(1);
                    row.SetBackgroundColor(global::Android.Graphics.Color.ParseColor(Xamarin.Forms.Application.Current.Resources["SeparatorColor"].ToString()));
                }
            }

            base.OnElementPropertyChanged(sender, e);
        }

        private void OnControlFocusChanged(object sender, global::Android.Views.View.FocusChangeEventArgs e)
        {
            // Losing focus clears the selection only for data-template lists, so the highlight
            // does not linger on a row the keyboard has left.
            if (Element?.ItemTemplate != null &&
                Element.ItemTemplate is IDataTemplate &&
                !e.HasFocus)
            {
                Element.SelectedItem = null;
            }
        }

        private void ExpandCell(VelroDexListView velrodexListView, object item)
        {
            if (item != null)
            {
                velrodexListView.SelectedItem = item;
                velrodexListView.ExpandCell(velrodexListView.SelectedItem);
            }
        }

        /// <summary>
        /// Works out what a key does on release: cell expansion in a VelroDexListView, else
        /// toggles, Enter, search and moving the selection in other lists.
        /// </summary>
        public override bool OnKeyUp([global::Android.Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (!isBusy)
            {
                isBusy = true;
                var element = this.Element;
                ElementMapping elementMapping = ((BaseActivity)Forms.Context).CurrentFocusMap;
                if (element != null)
                {
                    // When the focus map points at a VelroDexListView, this branch handles the key
                    // fully and returns before the generic handling below.
                    if (elementMapping?.View is VelroDexListView velrodexListView)
                    {
                        // This placeholder is always replaced by NextItem or PreviousItem before
                        // use; ExpandCell skips null when there is no next or previous item.
                        object item = new object();
                        switch (keyCode)
                        {
                            // Press Down
                            case global::Android.Views.Keycode.DpadDown:
                                // This sets the next item in the velrodex listview
                                item = velrodexListView.NextItem();
                                this.ExpandCell(velrodexListView, item);
                                break;

                            // Press Up
                            case global::Android.Views.Keycode.DpadUp:
                                // This set the previous item in the velrodex listview
                                item = velrodexListView.PreviousItem();
                                this.ExpandCell(velrodexListView, item);
                                break;

                            // Press Enter or Escape
                            case global::Android.Views.Keycode.Enter:
                            case global::Android.Views.Keycode.Escape:
                                if (velrodexListView.HasItems())
                                {
                                    // Scroll the chosen row to the top without animation, then
                                    // hand focus back to the page.
                                    velrodexListView.ScrollTo(velrodexListView.SelectedItem, ScrollToPosition.Start, false);
                                }

                                ((VelroDexContentPage)app.WorkingPage).ResetFocus();
                                break;
                            default:

                                TrySearch(e, this.Element);
                                break;
                        }

                        bool listResult = base.OnKeyUp(keyCode, e);
                        isBusy = false;
                        return listResult;
                    }
                }

                // Plays a short pulse, up to 105% and back over 70 ms each way, on the row whose
                // native id matches the Forms selection.
                if (Control.SelectedItemId == element.GetSelectedItemIndex())
                {
                    View view = ((ViewGroup)Control.SelectedView).GetChildAt(0);
                    if (view is global::Xamarin.Forms.INativeElementView nativeElementView)
                    {
                        Element element1 = nativeElementView.Element;
                        if (element1 is ViewCell viewCell)
                        {
                            try
                            {
                                viewCell.View.ScaleTo(1.05, 70, Easing.Linear).ContinueWith(t =>
                                {
                                    viewCell.View.ScaleTo(1, 70, Easing.Linear);
                                });
                            }
                            catch (InvalidOperationException)
                            {
                                viewCell.View.Scale = 1;
                            }
                        }
                    }
                }

                if (element != null)
                {
                    // When an entry holds focus, its keys belong to it and the list does nothing
                    // with them.
                    if (!(elementMapping?.View is BaseEntry))
                    {
                        if (element.ItemTemplate != null &&
                            element.SelectedItem is ISwitchableCellContext switchableCellContext)
                        {
                            switch (e.KeyCode)
                            {
                                case Keycode.DpadRight:
                                    switchableCellContext.ToggleValue = true;
                                    break;

                                case Keycode.DpadLeft:
                                    switchableCellContext.ToggleValue = false;
                                    break;

                                case Keycode.Enter:
                                case Keycode.NumpadEnter:
                                    switchableCellContext.OnKeyboardSentEnter();
                                    break;

                                default:
                                    break;
                            }
                        }

                        // This is where we handle the Enter press
                        // We're checking whether a Datatemplated list contains a Switchable cell.
                        // If it does then we trigger the corresponding events declared in ISwitchableCellContext interface
                        // Otherwise, we find the page's primary button
                        else
                        {
                            // Enter or Escape runs the page's primary button unless a VelroDexList
                            // opts out; every other key, or an opted-out list, falls through to
                            // type-to-search.
                            bool primaryButtonFound = false;
                            if (e.KeyCode == Keycode.Enter ||
                                e.KeyCode == Keycode.Escape)
                            {
                                VelroDexList velrodexList = element as VelroDexList;
                                if (velrodexList == null || velrodexList.ExecutePrimaryButtonOnEnter)
                                {
                                    ((VelroDexContentPage)app.WorkingPage).FindPrimaryButton();
                                    primaryButtonFound = true;
                                }
                            }

                            if (!primaryButtonFound)
                            {
                                TrySearch(e, this.Element);
                            }
                        }

                        // This is the same case as with switchable cells
                        // We want an Entry inside a DataTemplated List to keep its focus even if the datatemplate can be focused
                        // That being said If there is an entry in the listview cell the focus will not move to the next or previous cell on Down or Up
                        // So we forbid the move on down only if the Entry is not the last item
                        if (element.ItemTemplate != null &&
                            element.ItemTemplate is IDataTemplate)
                        {
                            // Moving past the last or first item is not done, so the edges keep
                            // the current selection.
                            if (e.KeyCode == Keycode.DpadDown &&
                                !element.IsSelectItemTheLastOne())
                            {
                                element.SelectedItem = element.NextItem();
                            }

                            if (e.KeyCode == Keycode.DpadUp &&
                                !element.IsSelectItemTheFirstOne())
                            {
                                element.SelectedItem = element.PreviousItem();
                            }

                            if (e.KeyCode == Keycode.NumpadEnter
                                && element.SelectedItem is RangeTextCellTemplateContext)
                            {
                                ((IDataTemplate)element.ItemTemplate).Focus(element?.SelectedItem);
                            }
                        }
                    }
                }

                bool result = base.OnKeyUp(keyCode, e);
                // Cleared on each exit path so the next key is handled.
                isBusy = false;
                return result;
            }

            // Only reached when a key arrives while one is already being handled; the event is
            // reported as consumed.
            isBusy = false;
            return true;
        }

        /// <summary>
        /// Tries to found a result in the current list.
        /// </summary>
        /// <param name="e">The keyboard event.</param>
        /// <param name="listView">Current list.</param>
        /// <returns>Whether there was a match or not.</returns>
        private bool TrySearch(KeyEvent e, ListView listView)
        {
            try
            {
                // Type-to-search is turned off for the IndirectPut application.
                if (VelroDexApplication.Application == MobileApplication.IndirectPut)
                {
                    return false;
                }

                if (this.toast != null)
                {
                    // The toast text is the running search; once the toast has gone from the
                    // screen, a new search starts. For example, typing "a" then "b" while it shows
                    // searches "ab".
                    search = ((TextView)((LinearLayout)this.toast.View).GetChildAt(0)).Text;
                    if (((LinearLayout)this.toast.View).WindowVisibility != ViewStates.Visible)
                    {
                        search = string.Empty;
                    }

                    search += ((char)e.GetUnicodeChar(e.MetaState)).ToString();
                }
                else
                {
                    search = ((char)e.GetUnicodeChar(e.MetaState)).ToString();
                    this.toast = Toast.MakeText(Forms.Context, search, ToastLength.Short);
                }

                // This tints the toast background and text for the search message
                var color = Color.Black;
                // This matrix sets every pixel to the fixed RGB colour and scales the original
                // alpha by 0.65, giving a translucent black whatever the toast background was.
                var matrix = new ColorMatrix(new float[]
                {
                        0, 0, 0, 0, color.R,
                        0, 0, 0, 0, color.G,
                        0, 0, 0, 0, color.B,
                        0, 0, 0, (float)0.65, 0
                });

                toast.View.Background.SetColorFilter(new ColorMatrixColorFilter(matrix));
                ((TextView)toast.View.FindViewById(global::Android.Resource.Id.Message)).SetTextColor(global::Android.Graphics.Color.White);

                string keySearch = search;
                // The search runs only once the text holds a letter or digit, so spaces or symbols
                // on their own never show a toast or move the selection.
                if (!string.IsNullOrEmpty(Regex.Replace(search.Trim(), @"[^a-zA-Z0-9]", string.Empty)))
                {
                    toast.SetText(keySearch);
                    toast.Show();
                    var foundItem = this.Search(keySearch, listView);

                    // If the search is succesful we want to set the current item in the Xamarin listview
                    if (foundItem != null)
                    {
                        int indexFound = listView.GetIndexOf(foundItem);
                        if (indexFound > -1)
                        {
                            // The one-position offset matches the one used when the element is
                            // attached.
                            Control.SetSelection(indexFound + 1);
                        }

                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Search the item in the list view with the selected keyword.
        /// </summary>
        /// <param name="keywordSearch">The keyword to search.</param>
        /// <param name="listView">The current listview</param>
        /// <returns>The found item, or null.</returns>
        private object Search(string keywordSearch, ListView listView)
        {
            // Null is returned for empty text or a null ItemsSource; otherwise the list's own
            // keyword lookup decides.
            if (string.IsNullOrEmpty(keywordSearch))
            {
                return null;
            }

            var items = listView.ItemsSource?.Cast<object>().ToList();
            if (items == null)
            {
                return null;
            }

            return listView.SearchItemByKeyword(keywordSearch);
        }
    }
}
