/*
 * An abstract Xamarin.Forms Android activity that adapts the app to devices driven by both touch
 * and hardware keys. Touch events put the activity in touch mode and make action-bar views
 * unfocusable, and D-pad keys drive list, button and custom focus behaviour on the current page.
 * Back presses go through the current page's validation, and a scan-cancel result can swallow one
 * back press through the shared executeBack flag. OnActivityScanResult creates a pending task that
 * OnActivityResult completes, so it must be called before the scanning activity returns. Options
 * menu titles have bracketed tags swapped for icon-font glyphs and are coloured by their enabled
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;
using IVisualElementRenderer = Xamarin.Forms.Platform.Android.IVisualElementRenderer;
using TextView = Android.Widget.TextView;
using View = Android.Views.View;
using Button = Android.Widget.Button;
using ListView = Android.Widget.ListView;
using Color = Android.Graphics.Color;
using Action = System.Action;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Brironix.LumberTrack.Common.Android.ViewControllers;

namespace Brironix.LumberTrack.Common.Android
{
    /// <summary>
    /// Base activity.
    /// </summary>
    public abstract class BaseActivity : FormsApplicationActivity
    {
        private const string NAME_TABVIEW_TYPE = "COM.ANDROID.INTERNAL.WIDGET.SCROLLINGTABCONTAINERVIEW$TABVIEW";
        /// <summary>
        /// Extra key read from a successful scan's result intent; SCAN_CANCEL is the Action of the
        /// synthetic intent built for any non-OK result.
        /// </summary>
        private const string SCAN_RESULT = "SCAN_RESULT";
        private const string SCAN_CANCEL = "CANCEL";
        /// <summary>
        /// When false, the next OnBackPressed is swallowed and the flag is reset to true; it is set
        /// false after a cancelled scan.
        /// </summary>
        private bool executeBack = true;
        private bool isInTouchMode = true;

        /// <summary>
        /// Created anew by each OnActivityScanResult call and completed by OnActivityResult; it is
        /// never cleared, so after one result TrySetResult does nothing until a new scan request
        /// replaces it.
        /// </summary>
        TaskCompletionSource<Intent> taskCompletion;
        /// <summary>
        /// Null until StyleMenuButton runs with visible items; RemoveIconTag and AddSpannableIcon
        /// dereference it, so they are only reached from there.
        /// </summary>
        List<FaTag> faTags = null;
        protected const string CONTENT = "content";
        protected const string ID = "id";
        protected const string ANDROID = "android";
        protected const string ACTION_BAR = "action_bar";
        /// <summary>
        /// Id given to an action menu view that has none (Id &lt;= 0) in SetApplicationFocusables.
        /// </summary>
        protected const int ACTION_MENU_BAR_ID = 999999;
        protected internal const int NO_ID = -2;

        /// <summary>
        /// Occurs when the device's <see cref="IsInTouchMode"/> property is changed.
        /// </summary>
        public event EventHandler TouchModeChanged;

        /// <summary>
        /// Broadcast receiver to listen for the changes in connectivity.
        /// </summary>
        private ConnectivityBroadcast receiver;

        private ILumberTrackApp currentApp;

        private BaseActivity activity;

        /// <summary>
        /// Maps a bracketed tag embedded in a menu title to a hexadecimal code point in the icon
        /// font and the colour used for the glyph.
        /// </summary>
        private class FaTag
        {
            public string Text { get; set; }
            public string FaHexEquivalence { get; set; }
            public string ColorHexValue { get; set; }
        }

        /// <summary>
        /// Requests the camera permission only when it is not already granted; it uses request code
        /// 0, which OnRequestPermissionsResult does not forward.
        /// </summary>
        public void SetPermissionsCam()
        {
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.Camera) != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new[] { Manifest.Permission.Camera }, 0);
            }
        }

        /// <summary>
        /// Only request code 1 is forwarded to the dependency service, with just the first grant
        /// result cast to int; an empty array yields the enum default of 0. The base handler runs
        /// for every code.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == 1)
            {
                DependencyService.Get<UI.Interfaces.IDependencyPermission>().RequestResult(requestCode, permissions, (int)grantResults.FirstOrDefault());
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// async void: the override returns to Android at the first await, and base.OnBackPressed
        /// runs later only if validation passes.
        /// </summary>
        public override async void OnBackPressed()
        {
            if (executeBack)
            {
                // Only an HHContentPage on top of a NavigationPage can veto; any other page, or a
                // non-navigation main page, goes back at once.
                var currentPage = (Application.Current.MainPage as NavigationPage)?.CurrentPage as HHContentPage;
                bool canGoBack = true;

                if (currentPage != null)
                {
                    canGoBack = await currentPage.ValidateScreen();
                }

                if (canGoBack)
                {
                    base.OnBackPressed();
                }
            }
            else
            {
                // Swallows exactly one back press, the one that follows a cancelled scan, and
                // re-arms the flag so later presses work.
                executeBack = true;
            }
        }

        /// <summary>
        /// Rebuilds the tag table on every call, then rewrites each item's title as an optional
        /// glyph followed by coloured text. A menu with no visible items is returned untouched.
        /// </summary>
        private IMenu StyleMenuButton(IMenu menu)
        {
            if (menu.HasVisibleItems)
            {
                // Order matters: the first tag in this list found in a title is the one stripped
                // and drawn, and the colour is read from the application resources on each call.
                faTags = new List<FaTag>
                {
                    new FaTag {Text = "[fa-balance-scale]", FaHexEquivalence = "f24e", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-th-list]", FaHexEquivalence = "f00b", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-check-square-o]", FaHexEquivalence = "f046", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-print]", FaHexEquivalence = "f02f", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-file-o]", FaHexEquivalence = "f016", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-edit]", FaHexEquivalence = "f044", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-pencil]", FaHexEquivalence = "f040", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-search]", FaHexEquivalence = "f002", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-save]", FaHexEquivalence = "f0c7", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-refresh]", FaHexEquivalence = "f021", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa - question - circle - o]", FaHexEquivalence = "f29c", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-send]", FaHexEquivalence = "f1d8", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-add]", FaHexEquivalence = "f067", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-minus]", FaHexEquivalence = "f068", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-filter]", FaHexEquivalence = "f0b0", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-list-ul]", FaHexEquivalence = "f0ca", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-files-o]", FaHexEquivalence = "f0c5", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                    new FaTag {Text = "[fa-clone]", FaHexEquivalence = "f24d", ColorHexValue = Application.Current.Resources["str-CepicorTeal"].ToString()},
                };

                for (int i = 0; i < menu.Size(); i++)
                {
                    // The item's string form is taken as its title; the tag is stripped here but
                    // still looked up on the unmodified title below.
                    var menuText = RemoveIconTag(menu.GetItem(i).ToString());

                    // Two trailing spaces are appended but left out of the colour span; for "Save"
                    // the span covers indexes 0 to 4 of "Save  ".
                    var span = new SpannableString(menuText + "  ");
                    span.SetSpan(
                        new ForegroundColorSpan(
                            Color.ParseColor(menu.GetItem(i).IsEnabled ? "#025064" : "#86898D")), 0,
                        menuText.Length,
                        SpanTypes.ExclusiveExclusive);

                    // Null when the title holds no known tag, in which case only the coloured text
                    // becomes the title.
                    var spannableIcon = AddSpannableIcon(menu.GetItem(i).ToString(), menu.GetItem(i).IsEnabled);
                    var sb = new Java.Lang.ICharSequence[] {spannableIcon, span};

                    var charSequence = spannableIcon != null ? TextUtils.ConcatFormatted(sb) : (Java.Lang.ICharSequence) span;

                    menu.GetItem(i).SetTitle(charSequence);
                }
            }

            return menu;
        }

        /// <summary>
        /// Removes every occurrence of the first matching tag only; "[fa-save]Save" becomes "Save",
        /// and a title with no tag is returned unchanged.
        /// </summary>
        private string RemoveIconTag(string menuText)
        {
            var hasIcon = faTags.Where(w => menuText.Contains(w.Text));
            if (!hasIcon.Any())
            {
                return menuText;
            }

            return menuText.Replace(hasIcon.First().Text, string.Empty);
        }

        /// <summary>
        /// Looks up the platform's "content" id by name at run time and finds that frame under the
        /// window's decor view.
        /// </summary>
        private View GetContentView()
        {
            View view = Window.DecorView;
            int resId = Resources.GetIdentifier(CONTENT, ID, ANDROID);

            return view.FindViewById(resId);
        }

        /// <summary>
        /// Returns the Forms renderer that owns the focused native view when the focused view's
        /// parent or grandparent implements IKeyboardableRenderer; otherwise null, including when
        /// nothing has focus.
        /// </summary>
        private IVisualElementRenderer GetCurrenFocusRenderer()
        {
            IVisualElementRenderer focused = null;

            if(this.CurrentFocus != null)
            {
                if (this.CurrentFocus.Parent is IKeyboardableRenderer<Keycode, KeyEvent>)
                {
                    focused = ((IVisualElementRenderer)this.CurrentFocus.Parent);
                }
                else if (this.CurrentFocus.Parent?.Parent is IKeyboardableRenderer<Keycode, KeyEvent>)
                {
                    focused = ((IVisualElementRenderer)this.CurrentFocus.Parent.Parent);
                }
            }

            return focused;
        }

        /// <summary>
        /// Builds a one-character span holding the glyph for the first matching tag, in the icon
        /// font, using the tag colour when enabled and grey otherwise; it returns null when no tag
        /// matches. The font asset is loaded on every call.
        /// </summary>
        private SpannableStringBuilder AddSpannableIcon(string menuText, bool isEnabled)
        {
            if (faTags.Where(w => menuText.Contains(w.Text)).Any())
            {
                var fatag = faTags.Where(w => menuText.Contains(w.Text)).First();

                // The hex string is parsed as base 16 and cast to a char; "f0c7" gives code point
                // 0xF0C7 (61639).
                var font = new SpannableStringBuilder(((char)Java.Lang.Integer.ParseInt(fatag.FaHexEquivalence, 16)).ToString());
                Typeface fontAwesome = Typeface.CreateFromAsset(Forms.Context.ApplicationContext.Assets, "fontawesome-webfont.ttf");
                font.SetSpan(new CustomTypefaceSpan("", fontAwesome, Color.ParseColor(isEnabled ? fatag.ColorHexValue : "#86898D")), 0, 1, SpanTypes.ExclusiveInclusive);
                return font;
            }

            return null;
        }

        /// <summary>
        /// Gets or sets a value that indicates whether this Android device is in touch mode.
        /// </summary>
        /// <remarks>This emulates the behavior of the <see href="developer.android.com/reference/android/view/View.html#isInTouchMode()">View.isInTouchMode()</see> apis.</remarks>
        /// <value><c>true</c> if this Android device is in touch mode; otherwise, <c>false</c>.</value>
        protected internal virtual bool IsInTouchMode
        {
            // Starts true; the setter is private and is driven only through
            // SetApplicationFocusables.
            get => this.isInTouchMode;

            private set
            {
                // Only real changes clear focus and raise TouchModeChanged, so repeated touches
                // with the value already true do nothing.
                if (this.IsInTouchMode != value)
                {
                    // Entering touch mode clears the focus of any non-FormsEditText view so
                    // key-style highlights disappear, while Forms text entries keep focus and
                    // their keyboard.
                    if(value && this.CurrentFocus != null && !(this.CurrentFocus is FormsEditText) && this.CurrentFocus.IsInTouchMode)
                    {
                        this.CurrentFocus?.ClearFocus();
                    }

                    this.isInTouchMode = value;
                    this.TouchModeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// On key down with a collapsed selection in a non-empty EditText, DpadDown moves the caret
        /// to the end and DpadUp to the start; a ranged selection or empty text is left as is.
        /// </summary>
        private void AdjustCursorPosition(KeyEvent e)
        {
            EditText editText;
            if ((editText = this.CurrentFocus as EditText) != null 
                && e.Action == KeyEventActions.Down)
            {
                string text = editText.Text;

                if (!string.IsNullOrEmpty(text) && editText.SelectionStart == editText.SelectionEnd)
                {
                    switch (e.KeyCode)
                    {
                        case Keycode.DpadDown:
                            editText.SetSelection(text.Length);
                            break;
                        case Keycode.DpadUp:
                            editText.SetSelection(0);
                            break;
                    }
                }
            }
        }

        KeyEvent keyCurrent;
        /// <summary>
        /// Runs for every released key: back goes through the gated OnBackPressed, other keys go to
        /// the current page, and navigation keys get the focus handling below. It returns true
        /// unless a dialog is open or a left/right list message is sent.
        /// </summary>
        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            var selected = this.CurrentFocus;
            System.Console.WriteLine($"selected : {selected?.GetType()}");
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
            }
            else
            {
                // Non-character keys such as the D-pad give a unicode value of 0, so pages also
                // receive a "\0" message for them.
                SendKeyMessageToContentPages((char)e.GetUnicodeChar(e.MetaState));
            }

            var currentPage = UI.Utils.Util.GetCurrentPage() as HHContentPage;
            
            if (keyCode == Keycode.DpadUp || keyCode == Keycode.DpadDown || keyCode == Keycode.DpadLeft || keyCode == Keycode.DpadRight || keyCode == Keycode.Tab)
            {
                // While the page reports an open dialog, navigation keys are passed back as
                // unhandled and no focus work is done.
                if (currentPage?.IsDialogOpen == true)
                {
                    return false;
                }

                if (this.CurrentFocus != null)
                {
                    // An exact type match, so Button subclasses are skipped.
                    if (this.CurrentFocus.GetType() == typeof(Button))
                    {
                        Button focusedButton = this.CurrentFocus as Button;

                        var visualElement = (focusedButton.OnFocusChangeListener as VisualElementRenderer<Xamarin.Forms.Button>);

                        // Briefly setting the orange resource colour and restoring the original
                        // forces the Forms button to redraw its focused state; if setting the
                        // colour throws InvalidOperationException, Scale is reset to 1 instead.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Workaround to strikethrough since setting TextColor doesn't take any effect and raises an exception
                            var textColor = visualElement.Element.TextColor;

                            try
                            {
                                visualElement.Element.TextColor = Xamarin.Forms.Color.FromHex(Application.Current.Resources["epiColor-orange1"].ToString());
                                visualElement.Element.TextColor = textColor;
                            }
                            catch (InvalidOperationException)
                            {
                                visualElement.Element.Scale = 1;
                            }
                        });
                    }

                    // Again an exact type check, so only a plain ListView gets this handling.
                    if (this.CurrentFocus.GetType() == typeof(ListView))
                    {
                        ListView focusedListView = this.CurrentFocus as ListView;
                        HHListViewFocusChangeListener listViewRenderer = focusedListView.OnFocusChangeListener as HHListViewFocusChangeListener;
                        System.Console.WriteLine("ACTIVITY, LISTVIEW KEYCODE:" + keyCode.ToString());
                        if (keyCode == Keycode.DpadUp || keyCode == Keycode.DpadDown || keyCode == Keycode.Tab)
                        {
                            if (listViewRenderer != null)
                            {
                                // When the second row is selected, the first cell is expanded and
                                // Up is pressed, focus leaves the list for the view above; any
                                // other up, down or tab re-fires the listener's focus change.
                                if (focusedListView.SelectedItemPosition == 1 && keyCode == Keycode.DpadUp && listViewRenderer.XFormsElement.IndexOfExpandedCell == 0)
                                {
                                    focusedListView.FocusSearch(FocusSearchDirection.Up)?.RequestFocus();
                                }
                                else
                                {
                                    listViewRenderer?.OnFocusChange(focusedListView, true);
                                }
                            }
                            else
                            {
                                // Without the custom listener, the ListViewRenderer is searched
                                // for in the accessibility parent, then the parent, then the
                                // grandparent.
                                var renderer = focusedListView.ParentForAccessibility as ListViewRenderer;
                                if (renderer == null)
                                {
                                    renderer = focusedListView.Parent as ListViewRenderer;
                                }

                                if (renderer == null)
                                {
                                    renderer = focusedListView.Parent.Parent as ListViewRenderer;
                                }

                                if (renderer?.Element is PickingList pickingList)
                                {
                                    var data = pickingList.ItemsSource?.Cast<object>()?.ToList();
                                    // -1 when the picking list has no items source; an item not
                                    // found in the data also gives -1.
                                    var myIndex = data?.IndexOf(pickingList.SelectedItem) ?? -1;

                                    // Focus is shown only when the native selected row id equals
                                    // the index of the item the user picked.
                                    if (focusedListView.SelectedItemId == myIndex) // look only if userpicked
                                    {
                                        pickingList.ShowFocus();
                                    };
                                }
                            }
                        }

                        if (keyCode == Keycode.DpadLeft || keyCode == Keycode.DpadRight)
                        {
                            //on up, send a message
                            if (e.Action == KeyEventActions.Up)
                            {
                                // The message is sent from the focused view under
                                // "FocuserIndexChangedEvent" with the direction, and the key is
                                // then reported as unhandled.
                                MessagingCenter.Send<object, HHContentPage.FakeFocuserAction>(this.CurrentFocus, "FocuserIndexChangedEvent", keyCode == Keycode.DpadLeft ? HHContentPage.FakeFocuserAction.ToLeft : HHContentPage.FakeFocuserAction.ToRight);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Sends the SearchBox 'enter pressed' event to the HHContentPage.
        /// </summary>
        private void SendKeyMessageToContentPages(char unicodeChar)
        {
            SendKeyToPage(UI.Utils.Util.GetCurrentPage(), unicodeChar);
        }

        /// <summary>
        /// Only HHContentPage instances get the message; its name is the page's full type name and
        /// the payload is the character as a string, so subscribers must listen under that exact
        /// name.
        /// </summary>
        private void SendKeyToPage(Page content, char unicodeChar)
        {
            if (content is HHContentPage page)
            {
                MessagingCenter.Send(page, page.GetType().ToString(), unicodeChar.ToString());
            }
        }

        /// <summary>
        /// Used to indentify scanner results
        /// </summary>
        public Task<string> OnActivityScanResult(Action success, Action failure)
        {
            // Replaces any pending request; the returned task blocks a thread-pool thread on the
            // result until OnActivityResult completes it, and both callbacks run on that thread.
            taskCompletion = new TaskCompletionSource<Intent>();

            return Task.Run(() =>
            {
                var result = string.Empty;
                var intent2 = taskCompletion.Task.Result as Intent;
                result = intent2.GetStringExtra(SCAN_RESULT) ?? string.Empty;

                // A cancel runs the failure callback and arms executeBack so that the back press
                // following the cancelled scan is ignored.
                if (intent2.Action == SCAN_CANCEL)
                {
                    failure?.Invoke();
                    executeBack = false;
                }
                else
                {
                    success?.Invoke();
                }

                return result;
            });
        }

        /// <summary>
        /// Used to indentify scanner results
        /// </summary>
        public Task<string> OnActivityScanResult()
            => OnActivityScanResult(null, null);

        /// <summary>
        /// Called when [activity result].
        /// </summary>
        /// <param name="requestCode">The request code.</param>
        /// <param name="resultCode">The result code.</param>
        /// <param name="data">The data.</param>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (taskCompletion != null)
            {
                // Result code -1 is Result.Ok and passes the returned data through; any other code
                // is mapped to a synthetic intent whose Action is SCAN_CANCEL and which has no
                // scan extra, giving an empty string.
                taskCompletion?.TrySetResult((int)resultCode == -1 ? data : new Intent(SCAN_CANCEL));
            }
        }

        /// <summary>
        /// Called when [prepare options menu].
        /// </summary>
        /// <param name="menu">The menu.</param>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // The base call runs first so the menu is prepared before titles are restyled; its
            // return value is passed through unchanged.
            var prepareMenu = base.OnPrepareOptionsMenu(menu);
            StyleMenuButton(menu);
            return prepareMenu;
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // Every touch switches to touch mode and makes the action-bar views unfocusable, then
            // clears focus unless it sits on an EditText so typing is not interrupted.
            this.SetApplicationFocusables(false);

            if (!(this.CurrentFocus is EditText))
            {
                this.CurrentFocus?.ClearFocus();
            }

            return base.DispatchTouchEvent(ev);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            this.SetApplicationFocusables(false);
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Stores the split-screen state on the application and asks every font-adjustable element
        /// under the content frame to resize for the new mode.
        /// </summary>
        public override void OnMultiWindowModeChanged(bool isInMultiWindowMode, Configuration newConfig)
        {
            base.OnMultiWindowModeChanged(isInMultiWindowMode, newConfig);

            var elements = GetContentView().FindElementsByType<IAutoAdjustableFontElement>();
            
            currentApp = (ILumberTrackApp)Application.Current;

            currentApp.IsInSplitMode = isInMultiWindowMode;

            foreach (var element in elements)
            {
                ((IAutoAdjustableFontElement)element).AdjustFontSize(isInMultiWindowMode);
            }
        }

        /// <summary>
        /// Sets the application focusables.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetApplicationFocusables(bool value)
        {
            // Passing false means touch mode: IsInTouchMode becomes true and the action-bar
            // children are made unfocusable.
            this.IsInTouchMode = !value;

            int resId = Resources.GetIdentifier(ACTION_BAR, ID, ANDROID);
            View view = Window.DecorView.FindViewById(resId);

            if (view != null)
            {
                // Set all the focusables to default value
                for (int i = 0; i < ((ViewGroup) view).ChildCount; i++)
                {
                    View child = ((ViewGroup) view).GetChildAt(i);

                    if (child is LinearLayout || child is ActionMenuView)
                    {
                        // The class-name check also matches the framework's internal action menu
                        // view, which is not the public ActionMenuView type.
                        if (child is ActionMenuView || child.Class.Name == "com.android.internal.view.menu.ActionMenuView")
                        {
                            ViewGroup menuBar = (ViewGroup)child;

                            if (menuBar.Id <= 0)
                            {
                                menuBar.Id = ACTION_MENU_BAR_ID;
                            }

                            if (menuBar.ChildCount > 0)
                            {
                                // Only the menu bar's first child has its focusability changed.
                                menuBar.GetChildAt(0).FocusableInTouchMode = value;
                                menuBar.GetChildAt(0).Focusable = value;
                                menuBar.GetChildAt(0).SetDPadNoID();
                            }
                        }
                        else
                        {
                            child.SetExplicitFocusable(value);
                            child.SetDPadNoID();
                            child.FocusableInTouchMode = value;
                        }
                    }

                    // Empty view groups are made unfocusable whatever the value, so D-pad focus
                    // never lands on a view with no content.
                    if (child is ViewGroup && ((ViewGroup)child).ChildCount == 0)
                    {
                        child.Focusable = false;
                        child.FocusableInTouchMode = false;
                    }
                }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            // Workaround to remove borders on the navigation items
            View view = this.Window.DecorView;
            int resId = Resources.GetIdentifier(CONTENT, ID, ANDROID);
            // Makes the first grandchild of the content frame unfocusable, which assumes the
            // content view and its first child are view groups, and subscribes to the app's
            // KeyboardHidden event.
            View content = view.FindViewById(resId);

            ((ViewGroup)((ViewGroup)content).GetChildAt(0)).GetChildAt(0).Focusable = false;
            ((ViewGroup)((ViewGroup)content).GetChildAt(0)).GetChildAt(0).FocusableInTouchMode = false;

            ((ILumberTrackApp)Xamarin.Forms.Application.Current).KeyboardHidden += this.OnKeyboardHidden;
        }

        /// <summary>
        /// Hides the soft keyboard from the window's decor view token with no flags, as the app's
        /// KeyboardHidden event requests.
        /// </summary>
        private void OnKeyboardHidden(object sender, EventArgs e)
        {
            var inputMethodManager = Xamarin.Forms.Forms.Context.GetSystemService(global::Android.Content.Context.InputMethodService) as InputMethodManager;
            inputMethodManager?.HideSoftInputFromWindow(this.Window.DecorView.WindowToken, 0);
        }
    }
}
