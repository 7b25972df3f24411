using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AndroidX.AppCompat.Widget;
using global::Android.Views;
using global::Android.Views.InputMethods;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Objects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using global::Android.Graphics;
using Brironix.VelroDex.Common.Util;
using View = global::Android.Views.View;
using Rect = global::Android.Graphics.Rect;

namespace Brironix.VelroDex.Common.Android
{
    /// <summary>
    /// All physical Android VelroDex activities must inherit from this class.
    /// </summary>
    [global::Android.Runtime.Register("brironix.velrodex.common.android.keyboardactivity")]
    public abstract class KeyboardActivity : FormsApplicationActivity
    {
        /// <summary>
        /// Minimum inches a screen may have to be considered as small device.
        /// </summary>
        private const double SMALL_DEVICE_IN_INCHES = 3;

        /// <summary>
        /// Display action
        /// </summary>
        private class Display : IDisplay
        {
            bool IDisplay.HasSmallScreen
            {
                get
                {
                    // The metrics come from the activity held by Forms.Context, so this reads
                    // whichever activity Forms currently points at.
                    var metrics = new global::Android.Util.DisplayMetrics();
                    ((global::Android.App.Activity)Forms.Context).WindowManager.DefaultDisplay.GetMetrics(metrics);

                    // Rounding both ratios means both come out 1 only when the sides are fairly
                    // close to square. Example: 480x640 gives round(1.33)=1 and round(0.75)=1, so
                    // true. 480x800 gives round(1.67)=2, so false. Pixel counts alone decide this,
                    // and SMALL_DEVICE_IN_INCHES plays no part.
                    var numerator = Math.Round((decimal)metrics.HeightPixels / (decimal)metrics.WidthPixels);
                    var denominator = Math.Round((decimal)metrics.WidthPixels / (decimal)metrics.HeightPixels);

                    return (numerator == 1 && denominator == 1);
                }
            }
        }

        /// <summary>
        /// Name of the content view for this activity
        /// </summary>
        protected internal const string CONTENT = "content";

        /// <summary>
        /// Name of the id view
        /// </summary>
        protected internal const string ID = "id";

        /// <summary>
        /// Name of the android package view
        /// </summary>
        protected internal const string ANDROID = "android";

        /// <summary>
        /// Name of the action bar view
        /// </summary>
        protected internal const string ACTION_BAR = "action_bar";

        /// <summary>
        /// Id of the FocusableStackLayout view
        /// </summary>
        protected internal const int FOCUSABLE_STACK_LAYOUT_ID = 777777777;

        /// <summary>
        /// Id of the push view
        /// </summary>
        protected internal const int PUSHED_VIEW_ID = 777777778;

        /// <summary>
        /// Id of the HomeButton view
        /// </summary>
        protected internal const int HOME_BUTTON_ID = 777777779;

        /// <summary>
        /// Id of the NavigationBarRenderer in tablets
        /// </summary>
        protected internal const int NAVIGATION_RENDERER_ID = 777777780;

        /// <summary>
        /// Id of the view that contains the ContextMenu button
        /// </summary>
        protected internal const int CONTEXT_MENU_ID = 777777781;

        /// <summary>
        /// "No Id"
        /// </summary>
        protected internal const int NO_ID = -2;

        /// <summary>
        /// Current VelroDex application
        /// </summary>
        private IApplication app;

        /// <summary>
        /// Backing field of the touch mode
        /// </summary>
        private bool isInTouchMode = true;

        /// <summary>
        /// Event that occurs when the activity changed the touch mode
        /// </summary>
        public event EventHandler TouchModeChanged;

        /// <summary>
        /// Determine if this activity is an AppCompat implementation
        /// </summary>
        protected internal bool IsAppCompat { get { return false; } }

        /// <summary>
        /// Determine if softkeyboard is visble
        /// </summary>
        public bool IsSoftkeyboardVisible { get { return VelroDexApplication.IsSoftkeyboardVisible; } }

        /// <summary>
        /// Determine if the UI is busy
        /// </summary>
        protected virtual bool IsVelroDexViewBusy { get; } = false;

        /// <summary>
        /// Map of all elemenents rendering in the activity
        /// </summary>
        protected internal IList<ElementMapping> VisualMapping { get; private set; }

        /// <summary>
        /// Indicates if the activity is in touch mode
        /// </summary>
        protected internal virtual bool IsInTouchMode
        {
            get
            {
                return isInTouchMode;
            }
            private set
            {
                // This compares through the property rather than the backing field, so a subclass
                // override of the getter changes when this runs. The event fires only on an actual
                // change.
                if (IsInTouchMode != value)
                {
                    // When entering touch mode, a non-entry view keeps focus only if it cannot
                    // take focus in touch mode. Entries keep their focus so typing is not
                    // interrupted.
                    if (value && CurrentFocus != null && !(CurrentFocus is FormsEditText) && CurrentFocus.IsInTouchMode)
                    {
                        CurrentFocus?.ClearFocus();
                    }

                    // The field is assigned before TouchModeChanged is raised, so handlers that
                    // read IsInTouchMode see the new value.
                    isInTouchMode = value;

                    // Notify the touch mode changed
                    TouchModeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Get the contentview of the activity
        /// </summary>
        /// <returns></returns>
        private View GetContentView()
        {
            var decor = Window.DecorView;
            int res = Resources.GetIdentifier(CONTENT, ID, ANDROID);
            return decor.FindViewById(res);
        }

        /// <summary>
        /// Called when the activity start-up is complete.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnPostCreate(global::Android.OS.Bundle savedInstanceState)
        {
            // base.OnPostCreate runs first so the content view and decor exist before they are
            // searched.
            base.OnPostCreate(savedInstanceState);

            // Find the content view
            var decorView = Window.DecorView;
            int res = Resources.GetIdentifier(CONTENT, ID, ANDROID);
            var content = decorView.FindViewById(res);

            // Setting a custom display to the device
            Xamarin.Forms.Application.Current.ToVelroDexApplication<VelroDexApplication>().UseDisplay(new Display());

            // Remove all elements remaining from last activity
            VisualMapping = new List<ElementMapping>();

            // When the layout is reloaded
            if (content != null)
            {
                ((ViewGroup)((ViewGroup)content).GetChildAt(0)).GetChildAt(0).Focusable = false;
                ((ViewGroup)((ViewGroup)content).GetChildAt(0)).GetChildAt(0).FocusableInTouchMode = false;

                // Add event handler to check the soft keyboard visibility
                content.ViewTreeObserver.GlobalLayout += OnGlobalLayout;
            }

            // app is set here, and FindVelroDexControl depends on it. Calling those before
            // OnPostCreate finds app still null.
            app = Xamarin.Forms.Application.Current.ToVelroDexApplication<VelroDexApplication>();
            app.SoftkeyboardVisibilityChanged += OnSoftKeyboardVisibilityChanged;
        }

        /// <summary>
        /// Event that occurs when the soft keyboard visibility has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSoftKeyboardVisibilityChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Verify if soft keyboard is shown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGlobalLayout(object sender, EventArgs e)
        {
            // Confirm if the soft keyboard is visible
            var decorView = Window.DecorView;
            Rect contentViewRect = new Rect();
            decorView.GetWindowVisibleDisplayFrame(contentViewRect);
            int rootViewheight = decorView.RootView.Height;

            // The space below the visible frame is taken as keyboard height. The 15% threshold
            // keeps small system bars from counting as a keyboard. Example: a root height of 1280
            // needs more than 192 px hidden.
            double softKeyboardSpace = rootViewheight - contentViewRect.Bottom;

            if (softKeyboardSpace > rootViewheight * 0.15)
            {
                // Only the static flag is updated here. The instance property
                // IsSoftkeyboardVisible reads this same value.
                VelroDexApplication.IsSoftkeyboardVisible = true;
            }
            else
            {
                VelroDexApplication.IsSoftkeyboardVisible = false;
            }
        }

        /// <summary>
        /// Dispatches the touch event from the user to child views.
        /// </summary>
        /// <param name="ev"></param>
        /// <returns></returns>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // Any touch turns keyboard-style focus off. The next hardware key turns it back on
            // again through SetApplicationFocusables in DispatchKeyEvent.
            SetApplicationFocusables(false);

            // Text fields keep focus on touch so the user can keep typing. Every other focused
            // view is cleared.
            if (!(CurrentFocus is global::Android.Widget.EditText))
            {
                CurrentFocus?.ClearFocus();
            }

            return base.DispatchTouchEvent(ev);
        }

        /// <summary>
        /// Change touch mode to the given value.
        /// </summary>
        /// <param name="value"></param>
        public void SetApplicationFocusables(bool value)
        {
            // The value passed in is inverted here: true means D-pad focus is allowed, which means
            // the activity is not in touch mode.
            IsInTouchMode = !value;

            // IsAppCompat is always false here, so the action bar is always looked up in the
            // android package.
            var actionBarResource = Resources.GetIdentifier(ACTION_BAR, ID, IsAppCompat ? ApplicationContext.PackageName : ANDROID);
            var actionBarView = Window.DecorView.FindViewById(actionBarResource);

            // When "Action_Bar" view exists
            if (actionBarView != null)
            {
                for (int i = 0; i < ((ViewGroup)actionBarView).ChildCount; i++)
                {
                    // Get child view
                    var view = ((ViewGroup)actionBarView).GetChildAt(i);

                    // The non-AppCompat branch always runs, so the AppCompat branch that follows
                    // is never reached while IsAppCompat returns false.
                    if (!IsAppCompat)
                    {
                        // Exclude OverflowMenu and NavigationPageButtons
                        if (view is global::Android.Widget.LinearLayout || view is global::Android.Widget.ActionMenuView)
                        {
                            //ActionMenuView will get overflow menu always and its value must be (-2) NO ID.
                            if (view is global::Android.Widget.ActionMenuView)
                            {
                                var ctxView = (global::Android.Widget.ActionMenuView)view;

                                // If ctxView has any child
                                if (ctxView.ChildCount > 0)
                                {
                                    // set (-2) NO ID
                                    ctxView.GetChildAt(0).SetDPadNoID();
                                    // Only the first child of the menu view is changed. Other menu
                                    // children keep their own focus settings.
                                    ctxView.GetChildAt(0).FocusableInTouchMode = value;
                                }
                            }
                            // Custom id for NavigationHomeButton, if view is a LinerarLayout, view has default (-1) NOID and it will get all content page Linearlayouts
                            else
                            {
                                // The LinearLayout gets a custom D-pad id so it can be told apart
                                // from the page's own LinearLayouts, which all share the default
                                // no-id value.
                                view.SetDPadNoID();
                                view.FocusableInTouchMode = value;
                            }
                        }
                    }
                    else
                    {
                        // Exclude Menu Items
                        if (view is ContentFrameLayout)
                        {
                            var menuItem = NavigationPageCustomRenderer.GetHomeButton() as AppCompatImageButton;
                            if (menuItem != null)
                            {
                                ((View)menuItem).FocusableInTouchMode = value;
                            }

                            var cntxMenuItem = NavigationPageCustomRenderer.GetContextMenuView() as AppCompatImageView;
                            if (cntxMenuItem != null)
                            {
                                ((View)cntxMenuItem).FocusableInTouchMode = value;
                            }
                        }
                    }

                    // When the contentview was already configurated (content view will be false)
                    if (view is ViewGroup && ((ViewGroup)view).ChildCount == 0)
                    {
                        // Empty view groups inside the action bar are never made focusable,
                        // whatever value was passed in.
                        view.Focusable = false;
                        view.FocusableInTouchMode = false;
                    }
                }
            }

            // Disable the focusable property to CustomRenderers which contains VirtualViews (items into the ViewGroup)
            var customRenderer = FindViewById<FocusableStackLayoutCustomRenderer>(FOCUSABLE_STACK_LAYOUT_ID);
            if (customRenderer != null)
            {
                // The stack layout's explicit focusable flag is the inverse of value, the same
                // sense as IsInTouchMode.
                customRenderer.SetExplicitFocusable(!value);
            }
        }

        /// <summary>
        /// Obtain the IVisualElementRenderer from the current focus if exits 
        /// </summary>
        /// <returns></returns>
        private IVisualElementRenderer GetCurrenFocusRenderer()
        {
            IVisualElementRenderer renderer = null;

            if (CurrentFocus != null)
            {
                // The focused native view may sit one or two levels below its renderer. Only those
                // two levels are checked, and null means no keyboard-aware renderer was found.
                if (CurrentFocus.Parent is IKeyboardableRenderer<Keycode, KeyEvent>)
                {
                    renderer = (IVisualElementRenderer)CurrentFocus.Parent;
                }
                else if  (CurrentFocus.Parent?.Parent is IKeyboardableRenderer<Keycode, KeyEvent>)
                {
                    renderer = (IVisualElementRenderer)CurrentFocus.Parent.Parent;
                }

            }

            return renderer;
        }

        /// <summary>
        /// Handle the use case of submit button
        /// </summary>
        /// <param name="e"></param>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        private bool DispatchPostScanProcessHDW(KeyEvent e, VelroDexContentPage currentPage)
        {
            try
            {
                // If the focused view is mapped to a different page than the current one, the
                // event is swallowed. Any exception in this check, for example a null currentPage,
                // makes the method return false, so normal dispatch carries on.
                bool isCurrentPage = CurrentFocusMap?.Page.Equals(currentPage) ?? false;
                if (currentPage.Processing || (CurrentFocusMap != null && !isCurrentPage)) //this page is busy not response
                    return true;
            }
            catch (Exception)
            {
                return false;
            }

            // Processing scan from hardware
            if (CurrentFocus != null && e.KeyCode == Keycode.Enter && e.Action == KeyEventActions.Up && CurrentFocus.FindVelroDexControl(typeof(IScannableInput)) is IScannableInput && !string.IsNullOrEmpty(((global::Android.Widget.TextView)CurrentFocus).Text))
            {
                (this.CurrentFocus.Parent as BarcodeScanningEntryCustomRenderer)?.DispatchPostScanProcessHDW(e);
                // A scan is finished only on Enter key-up, in a scannable input that already holds
                // text. Returning true stops DispatchKeyEvent before any other handling.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes key events to the platform native view.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        /// <remarks>
        /// For android you have to capture the event KeyDown y KeyUp, not KeyPress,
        /// Since that event inside the interface KeyListener for EditText will receive the control and will not leave active the other function
        /// </remarks>
        public override bool DispatchKeyEvent(KeyEvent e)
        {
            VisualElement currentFocusElement = null;
            IVisualElementRenderer currentFocusRenderer = null;
            string currentFocusRendererTypeName = string.Empty;
            // The locals stay null or empty unless the key-up block below fills them. Later
            // branches rely on null meaning "no renderer found".
            var currentPage = VelroDexApplication.CurrentPage;

            // When allow user to focus to elements in the page
            CurrentFocus?.SetDPadNoID();

            // Processing scan from hardware
            if (DispatchPostScanProcessHDW(e, currentPage))
            {
                return true;
            }

            // Process the event only when it meets all criteria
            //Event comes from the soft keyboard and is not Enter, or application is null or there is not current page
            if ((e.Flags.HasFlag(KeyEventFlags.SoftKeyboard) && e.KeyCode != Keycode.Enter) || Xamarin.Forms.Application.Current == null || currentPage == null)
                return base.DispatchKeyEvent(e); //Otherwise use default behavior

            //Event is hardware scan event or simple keyevent (touch)
            bool isScanEvent = CurrentFocus != null && e.Source == InputSourceType.Keyboard && e.DeviceId > 0 && e.KeyCode == Keycode.Enter;

            //When keyevent is neither from soft keyboard nor a hardware scan, hide the soft keyboard
            if (CurrentFocus != null && !(e.Flags.HasFlag(KeyEventFlags.SoftKeyboard)) && !isScanEvent)
            {
                // Hardware keys other than scanner Enter hide the soft keyboard. Soft-keyboard
                // keys and scanner Enter leave it as it is.
                var imm = (InputMethodManager)Forms.Context.GetSystemService(global::Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }

            // When the application is busy not accept play events until the application is in normal state again.
            if (IsVelroDexViewBusy)
                return true;

            //Send keyevent to modal view
            if (currentPage.IsDialogOpen && e.Action == KeyEventActions.Down)
            {
                // While a dialog is open, a D-pad move is dropped when its target lies outside the
                // popup, which keeps focus inside the dialog. DpadCenter gives no candidate, so it
                // is tested against null.
                if (e.KeyCode == Keycode.DpadDown || e.KeyCode == Keycode.DpadUp || e.KeyCode == Keycode.DpadLeft || e.KeyCode == Keycode.DpadRight
                    || e.KeyCode == Keycode.DpadDownLeft || e.KeyCode == Keycode.DpadDownRight || e.KeyCode == Keycode.DpadUpLeft || e.KeyCode == Keycode.DpadUpRight || e.KeyCode == Keycode.DpadCenter)
                {
                    var popupContentView = FindViewById<PopupContentViewCustomRenderer>(PUSHED_VIEW_ID);
                    View candidateView = null;
                    switch (e.KeyCode)
                    {
                        // Search for focusable element from current control
                        case Keycode.DpadDown:
                            candidateView = this.CurrentFocus?.FocusSearch(FocusSearchDirection.Down);
                            break;
                        case Keycode.DpadUp:
                            candidateView = this.CurrentFocus?.FocusSearch(FocusSearchDirection.Up);
                            break;
                        case Keycode.DpadRight:
                        case Keycode.DpadUpRight:
                        case Keycode.DpadDownRight:
                            candidateView = this.CurrentFocus?.FocusSearch(FocusSearchDirection.Right);
                            break;
                        case Keycode.DpadLeft:
                        case Keycode.DpadUpLeft:
                        case Keycode.DpadDownLeft:
                            candidateView = this.CurrentFocus?.FocusSearch(FocusSearchDirection.Left);
                            break;
                    }

                    // popupContentView is null-checked here, as in the key-up branch below.
                    if (popupContentView != null && !popupContentView.Exists(candidateView))
                    {
                        return true;
                    }
                }
            }

            // Handle releasing key events other than Back/ESC if there is a dialog opened
            if (currentPage.IsDialogOpen && e.Action == KeyEventActions.Up && e.KeyCode != Keycode.Back && e.KeyCode != Keycode.Escape)
            {
                var popupContentView = FindViewById<PopupContentViewCustomRenderer>(PUSHED_VIEW_ID);
                bool result = false;
                // A key-up goes on to default dispatch only if the popup's view group handled it.
                // Otherwise it is consumed. Back and Escape skip this branch so they can close the
                // dialog.
                if (popupContentView?.ViewGroup != null && popupContentView.ViewGroup.OnKeyUp(e.KeyCode, e))
                {
                    result = base.DispatchKeyEvent(e);
                }
                else
                {
                    result = true;
                }
                return result;
            }

            //Send keyevent to menu if linear is focused
            if (CurrentFocus is global::Android.Widget.LinearLayout && e.Action == KeyEventActions.Up && e.KeyCode == Keycode.DpadDown)
            {
                // The menu list takes focus only while the master menu is shown. Otherwise the
                // next view below is searched within the content view.
                var menuPage = (Xamarin.Forms.Application.Current.MainPage as NavigationPage).CurrentPage as MasterDetailMenuPage;
                if (menuPage != null && menuPage.IsPresented)
                {
                    (menuPage.Master as MenuPage).ListView.Focus();
                    return true;
                }

                // The search starts from the focused rectangle, so it also works when the
                // LinearLayout has no normal down neighbour.
                FocusFinder focusFinder = FocusFinder.Instance;
                var contentView = GetContentView() as ViewGroup;

                // When the contentView is avaialable, we try to find the view candidate
                Rect visible = new Rect();
                CurrentFocus.GetFocusedRect(visible);
                View candidateView = focusFinder.FindNextFocusFromRect(contentView, visible, FocusSearchDirection.Down);

                if (candidateView != null)
                {
                    candidateView.RequestFocus();
                    return true;
                }
            }

            // Allow user to focus to elements in the page
            SetApplicationFocusables(!isScanEvent);

            // When this key event was processed and was finished completetly (not waiting the default process), we have to consume the event to prevent future duplicate events
            if (e.Action == KeyEventActions.Up && CurrentFocus != null)
            {
                // The renderer type name is captured here, but nothing later in this method reads
                // it.
                currentFocusRenderer = GetCurrenFocusRenderer();
                currentFocusRendererTypeName = currentFocusRenderer == null ? CurrentFocus.Parent?.GetType().FullName : currentFocusRenderer.GetType().FullName;

                // Determine an event in the input scan.
                IScannableInput focusableEntry = CurrentFocus.FindVelroDexControl(typeof(IScannableInput)) as IScannableInput;
                if (focusableEntry != null)
                {
                    // Each key-up is added to the scannable input's cache text, so scanner
                    // characters build up the code one key at a time.
                    focusableEntry.AppendCacheText<KeyEvent>(e);
                }

                // Once an event in the input scan is processed, we have to focus the current focused element in the VelroDex application
                if (CurrentFocus.Parent is IVisualElementRenderer)
                {
                    // Refocusing the Forms element keeps the Forms focus state in line with native
                    // focus after a scan.
                    currentFocusElement = ((IVisualElementRenderer)CurrentFocus.Parent).Element;
                    if (currentFocusElement.IsEnabled)
                    {
                        //If is a select (the text don't get focused when scan with a barcode)
                        currentFocusElement.Focus();
                    }
                }
            }

            //If the current focused view is disabled we have to capture the event to prevent UI locked or application crash
            if (currentFocusElement != null && !currentFocusElement.IsEnabled)
            {
                //Capture the event
                return base.DispatchKeyEvent(e);
            }

            //Execute the custom dispatching. If it returns true the key event has been consumed
            if (currentFocusRenderer == null && DispatchCustomEvent(e, currentFocusElement))
            {
                // Custom dispatch runs only when the focused view has no keyboard-aware renderer.
                // Those renderers get the key-up forwarded after base dispatch instead.
                return true;
            }

            // Default dispatching of the key event
            bool base_result = base.DispatchKeyEvent(e);

            // Handling key release only
            if (e.Action == KeyEventActions.Up)
            {
                // Forward the key up to the focused renderer
                if (currentFocusRenderer != null)
                {
                    currentFocusRenderer.View.OnKeyUp(e.KeyCode, e);
                }

                // Handle key event once the user released the key,
                // Note: OnEditorAction is fired twice per Completed event
                if (CurrentFocus != null)
                {
                    // Notify the pressed key to the application
                    var customView = currentFocusRenderer ?? CurrentFocus.Parent as IVisualElementRenderer;
                    var app = Xamarin.Forms.Application.Current.ToVelroDexApplication<VelroDexApplication>();
                    // Every key-up with a focused view is reported to the application, with a null
                    // element when no renderer is found.
                    app.SendKeyPressed(customView?.Element, new KeyPlatformEventArgs(e.KeyCode, (char)e.GetUnicodeChar(e.MetaState), app?.WorkingPage));

                    // support back and escape key, Forward event to the system only when the key is back and when there is no custom view to block key event and the base dispatch is false which means shouldn't be blocked
                    if (currentFocusRenderer == null && e.KeyCode == Keycode.Back && !base_result)
                    {
                        // Back is handled by hand only when nothing else consumed it and no
                        // keyboard-aware renderer owns focus.
                        OnBackPressed();
                    }
                }
            }

            return base_result;
        }

        /// <summary>
        /// Create custom behaviour for user input dispatching
        /// </summary>
        /// <param name="e"></param>
        /// <param name="visualElement"></param>
        protected virtual bool DispatchCustomEvent(KeyEvent e, VisualElement visualElement)
        {
            //Handle hardware barcode scanner Enter Key
            if (CurrentFocusMap != null && CurrentFocusMap.View is Xamarin.Forms.Entry && e.KeyCode == Keycode.Enter && e.Action == KeyEventActions.Down)
            {
                //if the master detail is open on first control because the dispatch key event is called twice per action
                return true;
            }

            //Update KeyboardFocus
            if (e.KeyCode == Keycode.Enter && e.Action == KeyEventActions.Up && CurrentFocusMap != null)
            {
                //Send completed to entry
                if((CurrentFocusMap.View is BaseEntry && ((BaseEntry)CurrentFocusMap.View).HasCompleteSuscription))
                {
                    ((IEntryController)CurrentFocusMap.View).SendCompleted();
                    // An entry with a Completed subscriber takes Enter as its Completed event and
                    // keeps focus.
                    return true;
                }
                else if (CurrentFocusMap.NativeView is global::Android.Widget.Button)
                {
                    // Returning false lets base dispatch click the focused button on Enter.
                    return false;
                }
                else if (this.SelectNext<Xamarin.Forms.Entry>())
                    return true;
                else if(CurrentFocusMap.VelroDexControl != null)
                {
                    //Retrieve native renderer and set key up event, so it can handle it, it required if custom view
                    var controlRenderer = Platform.GetRenderer(CurrentFocusMap.VelroDexControl) as IKeyboardableRenderer<Keycode, KeyEvent>;
                    if (controlRenderer != null)
                    {
                        controlRenderer.OnKeyUp(e.KeyCode, e);
                        return true;
                    }
                }


                // The last fallback moves focus to a visible default button on the working page.
                // The page part of the condition tests the focus map, not the button.
                var buttonMap = FindVelroDexControl<VelroDexButton>(x => x.Kind == VelroDexButton.ButtonKind.Default && x != CurrentFocusMap.VelroDexControl &&
                                                       x.IsVisible && CurrentFocusMap.Page == app.WorkingPage);

                if (buttonMap != null)
                {
                    buttonMap?.NativeView.RequestFocus();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Search for an element in current view workflow that inherits in current page
        /// </summary>
        /// <typeparam name="TType"></typeparam>
        /// <param name="condition"></param>
        /// <returns></returns>
        private ElementMapping FindVelroDexControl<TType>(Func<TType, bool> condition = null) where TType : VisualElement
        {
            // Only controls mapped to the working page are searched. The first match in mapping
            // order wins, and with no condition any control of type TType matches.
            var filteredElements = VisualMapping.Where(x => x.VelroDexControl is TType && x.Page == app.WorkingPage && (condition?.Invoke((TType)(x.VelroDexControl))?? true));
            return filteredElements?.FirstOrDefault();
        }

        /// <summary>
        /// Move the current focus to the next element where type is TType in the current view
        /// </summary>
        /// <typeparam name="TType"></typeparam>
        /// <returns></returns>
        private bool SelectNext<TType>() where TType : VisualElement
        {
            var currentMap = CurrentFocusMap;
            if (currentMap != null && currentMap.View is TType)
            {
                // The next element is the first later mapping whose view type equals TType
                // exactly. Subtypes of TType do not match.
                var resultElement = GetElements<TType>(currentMap).FirstOrDefault();

                if (resultElement != null)
                {
                    try
                    {
                        //Move focus to the speciffic element
                        resultElement.NativeView.RequestFocus();
                    }
                    catch (System.ObjectDisposedException)
                    {
                        // A mapping whose native view is already disposed counts as no next
                        // element, so the caller goes on to its other fallbacks.
                        return false;
                    }

                    return true;
                }

            }
            return false;
        }



        /// <summary>
        /// Gets the current mapped element
        /// </summary>
        /// <returns></returns>
        public ElementMapping CurrentFocusMap
        {
            get
            {
                // Matching is by native view equality, and only the first mapping wins if there
                // are duplicates. The result is null when nothing is focused or before
                // OnPostCreate has run, though VisualMapping itself is null until then.
                var results = VisualMapping.Where(w => CurrentFocus?.Equals(w.NativeView) ?? false);
                return results?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Get available renderers to notify pressed key event, so he can modifies it.
        /// </summary>
        /// <typeparam name="TType"></typeparam>
        /// <param name="mappingElement"></param>
        /// <returns></returns>
        private IEnumerable<ElementMapping> GetElements<TType>(ElementMapping mappingElement)
        {
            return GetSortedElements(mappingElement, typeof(TType));
        }

        /// <summary>
        /// Returns sorted native elements mapped
        /// If type is null, this method will retrieve all elements mapped, otherwise will filter the result according to the type
        /// </summary>
        /// <param name="mappingElement"></param>
        /// <param name="type">Native type of the view</param>
        /// <returns></returns>
        private IEnumerable<ElementMapping> GetSortedElements(ElementMapping mappingElement, Type type = null)
        {

            // Only mappings after the given one in list order are returned, so order of insertion
            // decides tab order. IndexOf is recomputed for each item, which makes this quadratic.
            // A mapping that is not in the list has index -1, so every element is returned.
            return VisualMapping.Select(s => new { ID = VisualMapping.IndexOf(s), Element = s }).Where(w => w.ID > VisualMapping.IndexOf(mappingElement) && (w.Element.View.GetType() == type || type == null)).Select(s => s.Element);
        }
    }
}
