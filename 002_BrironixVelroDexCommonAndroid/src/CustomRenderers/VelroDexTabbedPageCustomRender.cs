/*
 * Restyles the Android action bar tabs of a VelroDexTabbedPage and manages their focus and
 * visibility. StyleTab recolors the tab text views in the scrolling tab container and, in
 * landscape, wraps the action bar spinners in TabSpinnerAdapter. It runs on every draw, on action
 * bar layout changes, on appearing and after rotation, and the HasPortraitStyle and
 * HasLandscapeStyle flags stop it from repeating that styling until disappearing or rotation
 * clears them. Created labels and wrapped spinners go into a shared disposables list, which
 * OnDisappearing empties after giving each spinner back its original adapter. Dialog push and pop
 * events from the child pages hide and restore the tab strip, the toolbar items and the
 * focusability of recorded views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;
using Animation = Android.Views.Animations.Animation;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.VelroDexTabbedPage), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.VelroDexTabbedPageCustomRender))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    public class VelroDexTabbedPageCustomRender : TabbedRenderer
    {
        /// <summary>
        /// Compared against a Java class name after ToUpper, so the match ignores case; identifies
        /// a menu item's parent in StyleTab.
        /// </summary>
        private const string ACTION_MENU_VIEW = "COM.ANDROID.INTERNAL.VIEW.MENU.ACTIONMENUVIEW";
        /// <summary>
        /// Upper-cased class name of the LinearLayout that holds each tab's TextView;
        /// GetScrollingTabContainerViews keeps only text views whose parent matches it.
        /// </summary>
        private const string NAME_TABVIEW_TYPE = "COM.ANDROID.INTERNAL.WIDGET.SCROLLINGTABCONTAINERVIEW$TABVIEW";
        /// <summary>
        /// Resource names of framework views, resolved at run time in the "android" package by
        /// GetActionBarView.
        /// </summary>
        private const string ACTION_BAR_CONTAINER = "action_bar_container";
        private const string ACTION_BAR = "action_bar";
        private const string ID = "id";
        private const string ANDROID = "android";

        /// <summary>
        /// Guard flags read by StyleTab; both are cleared on disappearing and on rotation so the
        /// next StyleTab styles the bar again.
        /// </summary>
        private bool hasLandscapeStyle;
        private bool hasPortraitStyle;
        /// <summary>
        /// Built once from the "ClayoutBackGroundColor" resource and used as the stacked (tab row)
        /// background of the action bar.
        /// </summary>
        private ColorDrawable layoutColorAndroid;
        private BaseActivity activity;
        private Color layoutColorXamarin;
        /// <summary>
        /// Native label controls from GetNewLabel and spinners wrapped by StyleTab; all are
        /// disposed and the list is cleared in OnDisappearing.
        /// </summary>
        private List<IDisposable> disposables;
        /// <summary>
        /// Views whose FocusableInTouchMode was switched on while not in touch mode; the same view
        /// is recorded once, and entries are never removed, so disposed views are filtered with
        /// IsDisposed.
        /// </summary>
        private List<View> focusablesInTouch;
        /// <summary>
        /// Snapshot of the page's toolbar items taken when a dialog is pushed and re-added when it
        /// is popped.
        /// </summary>
        private List<ToolbarItem> toolBarItems;
        /// <summary>
        /// Shared by the dialog handlers, FadeOutTabs and GetScrollingTabContainerViews; each of
        /// these re-reads it from the action bar container before use, except FadeOutTabs, which
        /// uses the last value found.
        /// </summary>
        private HorizontalScrollView horizontalScrollView;
        private IEnumerable<TextView> portraitTabTexts;

        /// <summary>
        /// Set to true by UsePortraitStyle once at least one tab text view has been recolored.
        /// </summary>
        private bool HasPortraitStyle
        {
            get
            {
                return hasPortraitStyle;
            }

            set
            {
                if (HasPortraitStyle != value)
                {
                    hasPortraitStyle = value;
                }
            }
        }
      
        public ViewGroup ActionBarContainerView
        {
            get { return GetActionBarView(ACTION_BAR_CONTAINER); }
        }

        public ViewGroup ActionBarView
        {
            get { return GetActionBarView(ACTION_BAR); }
        }

        private bool HasLandscapeStyle
        {
            get
            {
                return hasLandscapeStyle;
            }

            set
            {
                if (HasLandscapeStyle != value)
                {
                    hasLandscapeStyle = value;
                }
            }
        }

        private ViewGroup GetActionBarView(string @string)
        {
            // Looks the view up in the whole window decor view, because the action bar is not part
            // of this renderer's own view tree.
            View v = ((Activity)Xamarin.Forms.Forms.Context).Window.DecorView;
            // GetIdentifier turns a framework id name into its numeric id, for example
            // "action_bar" in the "android" package.
            int resId = Resources.GetIdentifier(@string, ID, ANDROID);
            return ((ViewGroup)v.FindViewById(resId));
        }

        /// <summary>
        /// Hides the tab strip with a 250 ms fade and returns true about 300 ms later; it also
        /// returns true when no tab scroll view has been found, in which case nothing fades.
        /// </summary>
        public async Task<bool> FadeOutTabs()
        {
            TaskCompletionSource<bool> comp = new TaskCompletionSource<bool>();

            Action delegate1 = () =>
            {
                if (horizontalScrollView != null)
                {
                    // The animation and visibility change are posted to the UI thread, because
                    // delegate1 is run through BeginInvoke. After the 250 ms delay the view is set
                    // to Gone, since a finished animation alone leaves it visible.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        Animation fadeOut = AnimationUtils.LoadAnimation(Xamarin.Forms.Forms.Context, Resource.Animation.abc_fade_out);
                        fadeOut.Duration = 250;
                        horizontalScrollView.StartAnimation(fadeOut);
                        await Task.Delay(250);
                        horizontalScrollView.Visibility = ViewStates.Gone;
                    });
                }
            };

            // BeginInvoke runs delegate1 asynchronously and passes the lambda as its completion
            // callback; EndInvoke blocks the caller until delegate1 has posted its work. The
            // callback waits 300 ms, longer than the 250 ms fade, before completing the task.
            delegate1?.EndInvoke(delegate1.BeginInvoke(async k =>
            {

                await Task.Delay(300);
                comp.SetResult(true);
            }, null));

            return await comp.Task;
        }

        public VelroDexTabbedPageCustomRender(Context context) : base(context)
        {
            // Indexing the application resources requires the "ClayoutBackGroundColor" key to
            // exist and to hold a Color.
            layoutColorXamarin = (Color)Xamarin.Forms.Application.Current.Resources["ClayoutBackGroundColor"];

            layoutColorAndroid = new ColorDrawable(layoutColorXamarin.ToAndroid());

            disposables = new List<IDisposable>();
            focusablesInTouch = new List<View>();
            // Forms.Context must be a BaseActivity; its ActionBar, focus state and touch mode
            // events are used throughout.
            activity = (BaseActivity)Xamarin.Forms.Forms.Context;
            

            // The action bar must already exist when the renderer is built, because its first
            // child is reached here to listen for layout changes.
            ActionBarView.GetChildAt(0).LayoutChange += OnLayoutChanged;
            activity.TouchModeChanged += OnTouchModeChanged;
        }

        private void OnLayoutChanged(object sender, LayoutChangeEventArgs e)
        {
            try
            {
                // Restyles only while the application's current page is one of this tabbed page's
                // children; any exception from the lookup or from styling is ignored.
                if (Element.Children.Where(w => w == Common.UI.VelroDexApplication.CurrentPage).Any())
                {                   
                    StyleTab();                 
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void DispatchDraw(global::Android.Graphics.Canvas canvas)
        {
            // Called on every draw, so StyleTab must stay cheap when nothing has changed; the
            // style flags skip the tab and spinner work after the first success.
            base.DispatchDraw(canvas);

            StyleTab();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);

            // Runs on every element change, even when the new element is null.
            activity.ActionBar?.SetStackedBackgroundDrawable(layoutColorAndroid);

            if (e.NewElement != null)
            {
                e.NewElement.Appearing += OnAppearing;
                e.NewElement.Disappearing += OnDisappearing;
                ((VelroDexTabbedPage)e.NewElement).OrientationChanged += OnOrientationChanged;
                ((VelroDexTabbedPage)e.NewElement).RefreshSelectedTabRequested += OnRefreshSelectedTabRequested;

                // Every child must be a VelroDexContentPage, or the cast throws.
                foreach (var page in ((VelroDexTabbedPage)e.NewElement).Children)
                {
                    ((VelroDexContentPage)page).DialogPushed += OnDialogPushed;
                    ((VelroDexContentPage)page).DialogPoped += OnDialogPopped;
                }
            }

            if (e.OldElement != null)
            {

                e.OldElement.Appearing -= OnAppearing;
                e.OldElement.Disappearing -= OnDisappearing;
                ((VelroDexTabbedPage)e.OldElement).OrientationChanged -= OnOrientationChanged;

                foreach (var page in ((VelroDexTabbedPage)e.OldElement).Children)
                {
                    ((VelroDexContentPage)page).DialogPushed -= OnDialogPushed;
                    ((VelroDexContentPage)page).DialogPoped -= OnDialogPopped;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The layout and touch mode handlers are attached in the constructor and
                // detached here, when the renderer is disposed.
                ActionBarView.GetChildAt(0).LayoutChange -= OnLayoutChanged;
                activity.TouchModeChanged -= OnTouchModeChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The string argument is a tab title. Selecting a neighboring tab and then the matching
        /// tab again forces a real selection change. With tabs A, B, C and title "A", B is selected
        /// and then A; with "C", B and then C. LockTabs is set for the whole loop, so SwitchContent
        /// does not swap pages during these selections.
        /// </summary>
        private void OnRefreshSelectedTabRequested(object sender, string e)
        {
            VelroDexTabbedPage a = ((VelroDexTabbedPage)Element);
            a.LockTabs = true;

            for (int i = 0; i < activity.ActionBar.TabCount; i++)
            {
                ActionBar.Tab tab = activity.ActionBar.GetTabAt(i);
                if (tab.Text == e && activity.ActionBar.TabCount > 1)
                {
                    // Skipped when the bar has only one tab, because index 1 does not exist.
                    ActionBar.Tab intermediateTab = activity.ActionBar.GetTabAt(i == 0 ? 1 : i - 1);
                    activity.ActionBar.SelectTab(intermediateTab);
                    tab.Select();
                }
            }
            a.LockTabs = false;
        }

        /// <summary>
        /// While LockTabs is true, tab selections leave the displayed content unchanged.
        /// </summary>
        protected override void SwitchContent(Page view)
        {
            if (!((VelroDexTabbedPage)Element).LockTabs)
            {
                base.SwitchContent(view);
            }
        }

        private void OnTouchModeChanged(object sender, EventArgs e)
        {
            try
            {
                // Touch mode changes can arrive after recorded views were disposed; that exception
                // is ignored.
                AdjustFocusableProperties();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void OnDialogPopped(object sender, Xamarin.Forms.View e)
        {
            // Looks the scroll view up again, because the tab container may have been rebuilt
            // since the dialog was pushed.
            horizontalScrollView = ActionBarContainerView.FindChildren<HorizontalScrollView>()?.FirstOrDefault();

            if (horizontalScrollView != null)
            {
                horizontalScrollView.Visibility = ViewStates.Visible;
                Animation fadeIn = AnimationUtils.LoadAnimation(Xamarin.Forms.Forms.Context, Resource.Animation.abc_fade_in);
                fadeIn.Duration = 200;
                horizontalScrollView.StartAnimation(fadeIn);
            }

            foreach (var item in focusablesInTouch)
                item.Focusable = true;
            // Assumes OnDialogPushed ran before, since toolBarItems is filled only by
            // HideToolBarItems.
            RestoreToolBarItems();
        }

        private void OnDialogPushed(object sender, Tuple<Xamarin.Forms.View, Action> e)
        {
            foreach (var item in focusablesInTouch)
                item.Focusable = false;
            HideToolBarItems();

            horizontalScrollView = ActionBarContainerView.FindChildren<HorizontalScrollView>()?.FirstOrDefault();

            if (horizontalScrollView != null)
            {
                Animation fadeOut = AnimationUtils.LoadAnimation(Xamarin.Forms.Forms.Context, Resource.Animation.abc_shrink_fade_out_from_bottom);
                fadeOut.Duration = 200;
                // An animation does not change visibility, so the view is set to Gone when the
                // animation ends; otherwise the tabs would show again.
                fadeOut.AnimationEnd += (s, ev) => { horizontalScrollView.Visibility = ViewStates.Gone; };
                horizontalScrollView.StartAnimation(fadeOut);
            }
        }

        private void HideToolBarItems()
        {
            // The copy is taken before Clear so RestoreToolBarItems can add the same items back.
            // Pushes and pops must alternate, because a second push saves the now empty list.
            toolBarItems = new List<ToolbarItem>(Element.ToolbarItems);
            Element.ToolbarItems.Clear();
        }

        private void RestoreToolBarItems()
        {
            foreach (var item in toolBarItems )
                Element.ToolbarItems.Add(item);
        }

        private async void OnAppearing(object sender, EventArgs e)
        {
            StyleTab();

            // Waits half a second for the action bar to lay out before reading widths. With a
            // custom view 720 px wide, the first spinner gets a minimum width of 360 px.
            await Task.Delay(500);
            IEnumerable<Spinner> spinners = ActionBarContainerView.FindChildren<Spinner>();
            if (spinners.Any() && activity.ActionBar.CustomView != null)
                spinners.FirstOrDefault().SetMinimumWidth(activity.ActionBar.CustomView.Width / 2);
        }

        private void OnDisappearing(object sender, EventArgs e)
        {
            // Spinners in this list are only those wrapped by StyleTab, so the cast to
            // TabSpinnerAdapter holds. Each one gets its original adapter back before it is
            // disposed.
            foreach (IDisposable disposable in disposables)
            {
                if (disposable is Spinner)
                {
                    var spinner = (Spinner)disposable;

                    // Reset the old adapter.
                    var adapter = (TabSpinnerAdapter)spinner.Adapter;
                    spinner.Adapter = adapter.OldAdapter;
                }

                disposable.Dispose();
            }
            disposables.Clear();

            GC.Collect();
            // Clearing both flags makes the next StyleTab wrap and recolor again when the page
            // returns.
            HasPortraitStyle = false;
            HasLandscapeStyle = false;
        }

        private void OnOrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            // The bar is rebuilt for the new orientation, so both flags are cleared before styling
            // again.
            HasPortraitStyle = false;
            HasLandscapeStyle = false;
            if (Element.Children.Where(w => w == Common.UI.VelroDexApplication.CurrentPage).Any())
            {                
                StyleTab();                
            }
        }

        /// <summary>
        /// Builds a Forms label, lets delegateXamarin change it, renders it to a native TextView
        /// through the label's renderer, forces caps and then lets delegateAndroid change the
        /// native view. Each returned control is added to disposables, so every call adds one entry
        /// until the page disappears.
        /// </summary>
        public TextView GetNewLabel(string text, bool selected = false, NamedSize namedSize = NamedSize.Default, Action<VelroDexLabel> delegateXamarin = null, Action<TextView> delegateAndroid = null)
        {
            VelroDexLabel label = new VelroDexLabel
            {
                FontFamily = "SourceSansPro-Regular.ttf",
                FontSize = Device.GetNamedSize(namedSize, typeof(Label)),
                Text = text,
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)Xamarin.Forms.Application.Current.Resources["CepicorBlack"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center
            };

            delegateXamarin?.Invoke(label);

            // The cast yields null if the label renderer is not a VelroDexLabelCustomRenderer, and
            // the next line then throws.
            VelroDexLabelCustomRenderer renderer = Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(label, Xamarin.Forms.Forms.Context) as VelroDexLabelCustomRenderer;
            renderer.Control.SetAllCaps(true);
           
            // Runs after SetAllCaps, so a delegate can undo the caps, as TabSpinnerAdapter.GetView
            // does.
            delegateAndroid?.Invoke(renderer.Control);
            
            disposables.Add(renderer.Control);

            return renderer.Control;
        }
      
        public void StyleTab()
        {
            // In touch mode, focus left on an item inside the action menu is cleared.
            if (activity.IsInTouchMode && activity.CurrentFocus != null)
            {
                if ((activity.CurrentFocus.Parent as LinearLayout)?.Class.Name.ToUpper() == ACTION_MENU_VIEW)
                {
                    activity.CurrentFocus.ClearFocus();
                }
            }

            AdjustFocusableProperties();

            // Portrait styling runs until text views are found; if the container has none yet, the
            // flag stays false and the next draw tries again.
            if (!HasPortraitStyle && Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Portrait)
            {
                var textViews = GetScrollingTabContainerViews(ActionBarContainerView);
                UsePortraitStyle(textViews);
            }

            if (!HasLandscapeStyle && Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Landscape )
            {
                List<Spinner> spinners = ActionBarContainerView.FindChildren<Spinner>();

                // Page titles in child order become the spinner entries; they are read lazily,
                // each time the adapter is queried.
                IEnumerable<string> a = ((VelroDexTabbedPage)Element).Children.Select(w => w.Title);

                foreach (Spinner spinner in spinners)
                {
                    // A spinner already wrapped before a rotation keeps its adapter, so it is
                    // neither wrapped nor listed for disposal twice, but still counts as styled.
                    if (spinner.Adapter is TabSpinnerAdapter)
                    {
                        HasLandscapeStyle = true;
                        continue;
                    }

                    spinner.Adapter = new TabSpinnerAdapter(a, spinner.Adapter, this);
                    if (activity.ActionBar.CustomView != null)
                    {
                        spinner.SetMinimumWidth(activity.ActionBar.CustomView.Width / 2);
                    }
                    disposables.Add(spinner);
                    HasLandscapeStyle = true;
                }

                // In landscape the container may also hold tab text views; these are recolored too
                // and count as landscape styling.
                var textViews = GetScrollingTabContainerViews(ActionBarContainerView);
                UsePortraitStyle(textViews);
                if (textViews != null && textViews.Any())
                {
                    HasLandscapeStyle = true;
                }
            }
        }

        internal void UsePortraitStyle(IEnumerable<TextView> textViews)
        {
            if (textViews == null)
            {
                return;
            }

            // Stores the tab text views that were passed in.
            this.portraitTabTexts = textViews;

            foreach (TextView textView in textViews)
            {
                // Takes the color state list of a fresh label, so the tab text gets the
                // "CepicorBlack" color used by GetNewLabel; each call creates one more label.
                textView.SetTextColor(GetNewLabel(textView.Text).TextColors);
                HasPortraitStyle = true;
            }

            // With keyboard or directional navigation, focus resting directly on the action bar is
            // moved to the first tab view (the parent of its text view).
            if (activity.CurrentFocus != null && !activity.IsInTouchMode)
            {
                if (activity.CurrentFocus.Parent == ActionBarView)
                {
                    (textViews?.FirstOrDefault()?.Parent as ViewGroup)?.RequestFocus();
                }
            }
        }

        /// <summary>
        /// Returns null when no HorizontalScrollView is in the container. Otherwise it returns a
        /// deferred query that is evaluated again on each enumeration. Also updates the shared
        /// horizontalScrollView field.
        /// </summary>
        internal IEnumerable<TextView> GetScrollingTabContainerViews(ViewGroup viewGroup)
        {
            horizontalScrollView = ActionBarContainerView.FindChildren<HorizontalScrollView>()?.FirstOrDefault();
            if (horizontalScrollView != null)
            {
                return viewGroup.FindChildren<TextView>()
               .Where(w => w.Parent is LinearLayout && ((LinearLayout)w.Parent).Class.Name.ToUpper() == NAME_TABVIEW_TYPE);
            }
            return null;
        }

        /// <summary>
        /// Acts only outside touch mode. It walks the view tree recursively, and where Focusable
        /// and FocusableInTouchMode differ it copies Focusable and records the view. For example, a
        /// tab view that is focusable but not focusable in touch mode becomes both, and is
        /// recorded.
        /// </summary>
        private void AdjustFocusableProperties(View view)
        {
            if (!activity.IsInTouchMode)
            {
                if (view.Focusable != view.FocusableInTouchMode)
                {
                    view.FocusableInTouchMode = view.Focusable;

                    // Records a view only once, even though this walk runs on every draw.
                    if (!focusablesInTouch.Where(w => w.Equals(view)).Any())
                        focusablesInTouch.Add(view);
                }

                if (view is ViewGroup)
                {
                    ViewGroup contaier = (ViewGroup)view;
                    if (contaier.ChildCount > 0)
                    {
                        for (int i = 0; i < contaier.ChildCount; i++)
                        {
                            View vw = contaier.GetChildAt(i);
                            AdjustFocusableProperties(vw);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Comparing the property with itself is always false; the read only serves to trigger
        /// ObjectDisposedException when the view's managed wrapper has been disposed, which counts
        /// as disposed.
        /// </summary>
        private static bool IsDisposed(View view)
        {
            try
            {
                return view.FocusableInTouchMode != view.FocusableInTouchMode;

            }
            catch (ObjectDisposedException)
            {
                return true;
            }
        }

        private void AdjustFocusableProperties()
        {
            // Undoes what the recursive overload did: in touch mode, recorded live views lose
            // FocusableInTouchMode and their focus, so a tap does not leave a tab focused.
            if (activity.IsInTouchMode)
            {
                foreach (View view in focusablesInTouch?.Where(w => !IsDisposed(w) && w.FocusableInTouchMode))
                {
                    view.FocusableInTouchMode = false;
                    view.ClearFocus();
                }
            }

            // Outside touch mode this records newly appearing focusable views; in touch mode the
            // walk does nothing.
            AdjustFocusableProperties(ActionBarContainerView);
        }

        /// <summary>
        /// Shows the tabbed page's titles in an action bar spinner, using labels from the renderer
        /// instead of the spinner's original item views. The original adapter is kept to build
        /// drop-down rows and to be restored on disappearing.
        /// </summary>
        class TabSpinnerAdapter : BaseAdapter<string>
        {
            IEnumerable<string> strings;
            VelroDexTabbedPageCustomRender renderer;
            public ISpinnerAdapter OldAdapter { get; private set; }

            public override string this[int position]
            {
                // Copies the titles to an array on each access, so a changed title list is always
                // reflected.
                get { return strings.ToArray()[position]; }                
            }

            public override int Count { get { return strings.Count(); } }

            public TabSpinnerAdapter(IEnumerable<string> strings, ISpinnerAdapter spinnerAdapter, VelroDexTabbedPageCustomRender renderer)
            {
                this.strings = strings;
                OldAdapter = spinnerAdapter;
                this.renderer = renderer;                                                               
            }


            /// <summary>
            /// Drop-down rows come from the original adapter, with their text views swapped for
            /// default bold, all-caps labels.
            /// </summary>
            public override View GetDropDownView(int position, View convertView, ViewGroup parent)
            {
                return GetTextView(position, convertView, parent, (po, c, pa) =>
                {
                    return OldAdapter.GetDropDownView(po, c, pa);
                });
            }

            private View GetTextView(int position, View convertView, ViewGroup parent, Func<int, View, ViewGroup, View> @delegate, Action<VelroDexLabel> delegateXamarin = null, Action<TextView> delegateAndroid = null, bool isSelected = false)
            {
                // For a view whose parent is the spinner itself, a new label is returned directly
                // and the original adapter is not used.
                if (parent is Spinner)
                {
                    return renderer.GetNewLabel(strings.ElementAt(position), isSelected, NamedSize.Default, delegateXamarin, delegateAndroid );
                }
                // The original adapter's view must be a ViewGroup; each TextView inside it is
                // removed and a new label with the title at this position takes its place in the
                // same parent.
                View view = @delegate(position, convertView, parent);

                foreach (TextView textView in ((ViewGroup)view).FindChildren<TextView>())
                {
                    View rootView = textView;
                    ViewGroup currentParent = (ViewGroup)rootView.Parent;
                    rootView.RemoveFromParent();

                    TextView label = renderer.GetNewLabel(strings.ElementAt(position), isSelected, NamedSize.Default, delegateXamarin, delegateAndroid);
                    label.SetTextColor(((Color)Xamarin.Forms.Application.Current.Resources["CepicorBlack"]).ToAndroid());
                    // Detaches the label from any parent before adding it, because a view can have
                    // only one parent.
                    label.RemoveFromParent();
                    currentParent.AddView(label);
                }
                return view;
            }

            public override Java.Lang.Object GetItem(int position)
            {
                // Returns null for a position past the end; the string is converted to a Java
                // object.
                return strings.ElementAtOrDefault(position);
            }

            public override long GetItemId(int position)
            {
                return position;
            }


            /// <summary>
            /// Builds the spinner's closed view: not bold, width request 50, no caps and vertically
            /// centered. The text size is 2 dip below the base size, so 20 dip on small screens and
            /// 28 dip otherwise.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = GetTextView(position, convertView, parent, (po, c, pa) =>
                {
                    return OldAdapter.GetView(po, c, pa);
                }, l =>
                {
                    l.FontAttributes = FontAttributes.None;
                    l.WidthRequest = 50;

                }, t =>
                {
                    t.SetAllCaps(false);

                    int defaultSize = ((IDisplay)VelroDexApplication.CurrentApplication).HasSmallScreen ? 22 : 30;
                    t.SetTextSize(global::Android.Util.ComplexUnitType.Dip, defaultSize - 2);
                    t.Gravity = GravityFlags.CenterVertical;
                }, true);
                // The closed view fills the spinner's width and wraps its content height.
                view.LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                return view;
            }
        }

        /// <summary>
        /// Animates a view's height by writing its layout height on each frame and requesting
        /// layout.
        /// </summary>
        class TabAnimation : Animation
        {
            public View View { get; private set; }
            public int Initial { get; private set; }
            public int Target { get; private set; }

            public TabAnimation(View view, int initial, int target)
            {
                this.View = view;
                this.Initial = initial;
                this.Target = target;

                // Sets the height before the animation starts; the frames that follow ignore
                // Initial.
                this.View.LayoutParameters.Height = Initial;
            }

            protected override void ApplyTransformation(float interpolatedTime, Transformation t)
            {
                // Height is Target scaled by progress: with Target 200, a progress of 0.5 gives
                // 100 and 1 gives 200.
                this.View.LayoutParameters.Height = (int)(Target * interpolatedTime);
                this.View.RequestLayout();

                base.ApplyTransformation(interpolatedTime, t);
            }

            /// <summary>
            /// Returning true tells the animation framework that this animation changes the view's
            /// layout bounds.
            /// </summary>
            public override bool WillChangeBounds()
            {
                return true;
            }
        }
    }
}
