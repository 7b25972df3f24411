/*
 * Customises the Android SearchView behind CustomSearchBar. OnElementChanged looks up the view's
 * internal parts by their android resource ids, restyles them and picks the input type from the
 * element's Keyboard. TextView_KeyPress then rebuilds the text on each key-down, keeping it in the
 * value field and filtering it to digits or an allowed character set. Enter and the IME Go action
 * set IsComplete on the element, and Escape sets IsClosed; both also clear the text.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Brironix.LumberTrack.Common.UI.Controls;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using View = Android.Views.View;
using NativeSearchView = Android.Widget.SearchView;

[assembly:ExportRenderer(typeof(CustomSearchBar), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.SearchBarCustomRenderer), new[] { typeof(VisualMarker.MaterialVisual) })]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{

    public class SearchBarCustomRenderer : SearchBarRenderer
    {
        private Toast bufferToast;
        EditText textView;
        View searchPlate;
        /// <summary>
        /// Set once Keyboard.Numeric is seen; after that, KeyPress keeps only digits.
        /// </summary>
        private bool isNumeric;
        /// <summary>
        /// The text as rebuilt by the last key-down event; the Delete, Enter and Escape branches
        /// work on this copy.
        /// </summary>
        private string value = string.Empty;

        public SearchBarCustomRenderer()
            : base(Forms.Context)
        {

        }

        public override void OnViewAdded(global::Android.Views.View child)
        {
            base.OnViewAdded(child);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);

            if (Control != null && e.NewElement != null)
            {
                var searchView = Control;
                // SearchView's internal parts have no public accessors, so they are found by their
                // framework id names at run time.
                int search_plate_id = searchView.Context
                               .Resources.GetIdentifier("android:id/search_plate", null, null);

                searchPlate = searchView.FindViewById(search_plate_id);
                searchPlate.SetBackgroundColor(Color.Transparent);

                int search_src_text_id = searchView.Context
                .Resources.GetIdentifier("android:id/search_src_text", null, null);
                textView = searchView.FindViewById(search_src_text_id) as EditText;

                textView.RequestFocus();

                if (textView != null)
                {
                    var magButtonId = searchView.Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
                    var magButton   = (ImageView)searchView.FindViewById(magButtonId);

                    var closeButtonId  = searchView.Context.Resources.GetIdentifier("android:id/search_close_btn", null, null);
                    var closeButton    = (ImageView)searchView.FindViewById(closeButtonId);
                    closeButton.Focusable = true;

                    closeButton.SetBackgroundColor(Color.Rgb(128, 128, 128));

                    textView.SetTextColor(Color.Rgb(32, 32, 32));

                    CustomSearchBar elem = (CustomSearchBar)Element;
                    textView.EditorAction += TextView_EditorAction;

                    string text = null;

                    if (elem.Keyboard == null)
                        text = string.Empty;

                    // Only Numeric gives a number keyboard; Text, a null Keyboard and any other
                    // keyboard all fall back to plain text.
                    if (elem.Keyboard == Keyboard.Text)
                        textView.InputType = global::Android.Text.InputTypes.ClassText;
                    else if (elem.Keyboard == Keyboard.Numeric)
                    {
                        textView.InputType = global::Android.Text.InputTypes.ClassNumber;
                        isNumeric = true;
                    }
                    else
                        textView.InputType = global::Android.Text.InputTypes.ClassText;
                }
                textView.KeyPress += TextView_KeyPress;
            }          
        }

        private void TextView_KeyPress(object sender, View.KeyEventArgs e)
        {
            if (e.Event.Action == KeyEventActions.Down)
            {
                // On key-down the pending character is not in the field yet, so it is appended
                // from GetUnicodeChar; keys with no character, such as Delete, append "\0".
                value = textView.Text;

                if (!string.IsNullOrEmpty(textView.Text))
                    textView.SetSelection(textView.Text.Length);

                value += ((char)e.Event.GetUnicodeChar(e.Event.MetaState)).ToString();

                string newCharValue = string.Empty;

                // In numeric mode, current text "12" plus a typed "a" gives "12a", which is
                // filtered back to "12".
                if (isNumeric)
                    newCharValue = System.Text.RegularExpressions.Regex.Replace(value.Trim(), "[^0-9]", "");                   
                else
                    newCharValue = System.Text.RegularExpressions.Regex.Replace(value.Trim(), @"-?[^a-zA-Z0-9@#$-%,-^&]", "");

                //escape newline from keyboard
                if (!string.IsNullOrEmpty(newCharValue) && e.KeyCode != Keycode.Enter)
                {
                    value = newCharValue;
                    value = value.Replace("\n", "");
                    textView.Text = value;

                    //pop cursor to end of search text
                    textView.SetSelection(textView.Text.Length);
                }
            }

            if (e.KeyCode == Keycode.DpadUp && e.Event.Action == KeyEventActions.Down)
            {
                // D-pad Up and Right move focus away from the search plate in that direction, if a
                // view is there.
                View nextView = searchPlate.FocusSearch(FocusSearchDirection.Up);
                nextView?.RequestFocus();
            }

            if (e.KeyCode == Keycode.DpadRight && e.Event.Action == KeyEventActions.Down)
            {
                View nextView = searchPlate.FocusSearch(FocusSearchDirection.Right);
                nextView?.RequestFocus();
            }

            if(e.KeyCode == Keycode.Del && e.Event.Action == KeyEventActions.Down)
            {
                System.Diagnostics.Debug.WriteLine("delete pressed");

                // Strips the "\0" that a Delete key-down appends, then cuts the value to one less
                // than the field's length: for text "123", "123\0" becomes "123" and then "12".
                value = value.Replace("\0", "");

                if (!string.IsNullOrEmpty(value))
                    value = value.Remove(textView.Text.Length - 1);

                textView.Text = value;

                if (!string.IsNullOrEmpty(textView.Text))
                    textView.SetSelection(textView.Text.Length);
            }

            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Down)
            {               
                CustomSearchBar elem = (CustomSearchBar)Element;
                // Enter completes the search and then clears both the stored value and the
                // element's Text.
                elem.IsComplete = true;
                value = string.Empty;
                elem.Text = string.Empty;
            }

            if (e.KeyCode == Keycode.Escape && e.Event.Action == KeyEventActions.Down)
            {               
                CustomSearchBar elem = (CustomSearchBar)Element;
                elem.IsClosed = true;
                value = string.Empty;
                textView.Text = string.Empty;
            }
        }

        private void TextView_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // The IME Go action counts the same as a hardware Enter key-down.
            if ((e.Event?.KeyCode == Keycode.Enter && e.Event?.Action == KeyEventActions.Down) || e.ActionId == ImeAction.Go)
            {
                CustomSearchBar elem = (CustomSearchBar)Element;
                elem.IsComplete = true;
            }
            else
                e.Handled = false;
        }
    }
}
