/*
 * Manages whether the Android action bar for HHTabbedPage can take focus: reachable by keyboard
 * navigation, out of the way in touch mode. The action bar views are found in the activity's decor
 * view by framework id names. Outside touch mode, AdjustFocusableProperties walks the container
 * tree, copies each view's Focusable into FocusableInTouchMode and records the views it changes.
 * In touch mode it switches the recorded views back off and clears their focus. The pass runs on
 * the activity's TouchModeChanged, on layout changes of the action bar's first child and whenever
 * the page appears. Forms.Context must be a BaseActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.Android.Util;
using Java.Lang;
using Exception = System.Exception;
using String = System.String;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Pages.HHTabbedPage), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHTabbedPageRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class HHTabbedPageRenderer : Xamarin.Forms.Platform.Android.TabbedRenderer
    {
        /// <summary>
        /// Used to find the view for action of a tabbed page.
        /// </summary>
        private const string ACTION_BAR_CONTAINER = "action_bar_container";

        /// <summary>
        /// Used to find the action bar view of a tabbed page.
        /// </summary>
        private const string ACTION_BAR = "action_bar";

        private const string ID = "id";
        private const string ANDROID = "android";

        private BaseActivity activity;

        private List<global::Android.Views.View> focusablesInTouch;


        public ViewGroup ActionBarContainerView
        {
            get
            {
                // Each read of this property looks the container up again and also registers it
                // for the activity's context menu.
                var view = this.GetActionBarView(HHTabbedPageRenderer.ACTION_BAR_CONTAINER);
                var textViews = view.FindChildren<TextView>();
                ((BaseActivity) Xamarin.Forms.Forms.Context).RegisterForContextMenu(view);
                return view;
            }
        }

        public ViewGroup ActionBarView
        {
            get
            {
                return this.GetActionBarView(HHTabbedPageRenderer.ACTION_BAR);
            }
        }

        private ViewGroup GetActionBarView(String @string)
        {
            var decorView = ((BaseActivity) Xamarin.Forms.Forms.Context).Window.DecorView;
            // Looks the name up as an id in the android package, meaning a framework view id
            // rather than an app one.
            var resourceId = this.Resources.GetIdentifier(@string, ID, ANDROID);
            return (ViewGroup) decorView.FindViewById(resourceId);
        }

        internal static ViewGroup GetActionBarContainerView()
        {
            // The constructor subscribes to the activity and action bar layout events. This
            // temporary instance only serves to reach the container, so both handlers are detached
            // before returning.
            var actionBarContainerView = new HHTabbedPageRenderer(Xamarin.Forms.Forms.Context);
            var containerView = actionBarContainerView.ActionBarContainerView;
            actionBarContainerView.activity.TouchModeChanged -= actionBarContainerView.OnTouchModeChanged;
            actionBarContainerView.ActionBarView.GetChildAt(0).LayoutChange -= actionBarContainerView.OnLayoutChanged;
            return containerView;
        }

        public HHTabbedPageRenderer(Context context) : base(context)
        {
            this.activity = (BaseActivity) Xamarin.Forms.Forms.Context;

            // The action bar must already have a first child when the renderer is constructed. Its
            // layout changes rerun the focus pass.
            this.ActionBarView.GetChildAt(0).LayoutChange += OnLayoutChanged;

            focusablesInTouch = new List<global::Android.Views.View>();

            // Disable keyboard navigation from the start.
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
            {
                // KeyboardNavigationCluster exists only from API level 26, hence the version
                // check.
                this.ActionBarContainerView.KeyboardNavigationCluster = false;
            }

            activity.TouchModeChanged += OnTouchModeChanged;
        }

        private void OnTouchModeChanged(object sender, EventArgs e)
        {
            try
            {
                // These handlers can still fire after the renderer or its views are disposed. The
                // exception is swallowed so the event does nothing.
                this.AdjustFocusableProperties();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void OnLayoutChanged(object sender, global::Android.Views.View.LayoutChangeEventArgs e)
        {
            try
            {
                this.AdjustFocusableProperties();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private static bool IsDisposed(global::Android.Views.View view)
        {
            try
            {
                // Reading a property of a disposed wrapper throws. A live view compares the value
                // with itself and yields false.
                return !(view.FocusableInTouchMode == view.FocusableInTouchMode);
            }
            catch (ObjectDisposedException)
            {
                return true;
            }
        }

        protected void AdjustFocusableProperties()
        {
            if (this.activity.IsInTouchMode)
            {
                // Views stay in the list after being switched off, so the next pass outside touch
                // mode turns them on again.
                foreach (var view in this.focusablesInTouch
                    ?.Where(w => !IsDisposed(w) && w.FocusableInTouchMode))
                {
                    view.FocusableInTouchMode = false;
                    view.ClearFocus();
                }
            }

            this.AdjustFocusableProperties(this.ActionBarContainerView);
        }

        private void AdjustFocusableProperties(global::Android.Views.View view)
        {
            if (!this.activity.IsInTouchMode)
            {
                // Example: a tab view with Focusable true and FocusableInTouchMode false gets
                // FocusableInTouchMode true and is recorded once. The Any check keeps later passes
                // from adding it again.
                if (view.Focusable != view.FocusableInTouchMode)
                {
                    view.FocusableInTouchMode = view.Focusable;

                    if (!this.focusablesInTouch.Any(w => w.Equals(view)))
                    {
                        this.focusablesInTouch.Add(view);
                    }
                }

                // Recursion covers the whole subtree, but only outside touch mode. In touch mode
                // this method does nothing.
                if (view is ViewGroup)
                {
                    var viewGroup = (ViewGroup) view;
                    if (viewGroup.ChildCount > 0)
                    {
                        for (int i = 0; i < viewGroup.ChildCount; i++)
                        {
                            var child = viewGroup.GetChildAt(i);
                            this.AdjustFocusableProperties(child);
                        }
                    }
                }
            }
        }

        protected override void OnElementChanged(
            Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.TabbedPage> e)
        {
            base.OnElementChanged(e);
            
            if (e.NewElement != null)
            {
                // Appearing reruns the pass, so a page shown again starts with current focus
                // settings.
                e.NewElement.Appearing += OnAppearing;
            }

            if (e.OldElement != null)
            {
                e.OldElement.Appearing -= OnAppearing;
            }
        }

        private void OnAppearing(object sender, System.EventArgs e)
        {
            AdjustFocusableProperties();
        }
    }
}
