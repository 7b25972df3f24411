/*
 * Exposes the navigation page's toolbar, its home button and its overflow menu view to static
 * callers anywhere in the app, and restores the toolbar once page content arrives. The renderer
 * stamps itself with a fixed id so GetToolbar can find it through the current activity's decor
 * view. The Toolbar property then yields either the AppCompat toolbar caught in OnViewAdded or the
 * platform action bar looked up by resource name. The home button and menu lookups tag the view
 * they find with their own fixed id, so later calls hit FindViewById directly instead of scanning
 * children. OnElementChanged subscribes a handler to the application's content-changed event, and
 * that handler unsubscribes itself after running.
 */
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.NavigationPage), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.NavigationPageCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    public class NavigationPageCustomRenderer : NavigationRenderer
    {
        /// <summary>
        /// Fixed view ids let the static lookups below find these views from the window without
        /// holding a renderer reference.
        /// </summary>
        private const int HomeButtonId = 777777779;
        private const int NavigationPageId = 777777780;
        private const int ContextMenuId = 777777781;

        private AndroidX.AppCompat.Widget.Toolbar toolbar;

        /// <summary>
        /// The cast throws if the current Forms context is not a BaseActivity.
        /// </summary>
        public static BaseActivity CurrentActivity => (BaseActivity)Forms.Context;

        public static ViewGroup GetToolbar()
        {
            // Finds this renderer by the id set in the constructor; returns null when the current
            // window holds no such renderer.
            View wrapper = ((Activity)CurrentActivity).Window.DecorView.FindViewById(NavigationPageId);

            NavigationPageCustomRenderer navigationPage = wrapper as NavigationPageCustomRenderer;
            if (navigationPage == null || wrapper == null)
            {
                return null;
            }

            return navigationPage.Toolbar;
        }

        public static View GetHomeButton()
        {
            // Non-AppCompat activities get no home button lookup here, so callers receive null.
            if (CurrentActivity.IsAppCompat)
            {
                var found = GetToolbar()?.FindViewById<AndroidX.AppCompat.Widget.AppCompatImageButton>(HomeButtonId);
                if (found == null)
                {
                    // Fallback for the first lookup: takes the first image button in the toolbar,
                    // which is then tagged with HomeButtonId so later calls find it by id.
                    found = GetToolbar()?.FindChildren<AndroidX.AppCompat.Widget.AppCompatImageButton>().FirstOrDefault();
                }

                if (found != null)
                {
                    found.Id = HomeButtonId;
                    // KeyboardNavigationCluster exists from API 26 (Android O); clearing it on the
                    // parent stops the button's container from acting as its own keyboard
                    // navigation cluster.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    {
                        ((View)found.Parent).KeyboardNavigationCluster = false;
                    }
                }

                return found;
            }

            return null;
        }

        public static View GetContextMenuView()
        {
            // With no toolbar items on the current page there is no overflow menu, so null is
            // returned.
            if (VelroDexApplication.CurrentPage?.ToolbarItems?.Any() == true)
            {
                if (CurrentActivity.IsAppCompat)
                {
                    var found = GetToolbar()?.FindViewById<AndroidX.AppCompat.Widget.AppCompatImageView>(ContextMenuId);
                    if (found == null)
                    {
                        found = GetToolbar()?.FindChildren<AndroidX.AppCompat.Widget.AppCompatImageView>().FirstOrDefault();
                    }

                    if (found != null)
                    {
                        found.Id = ContextMenuId;
                    }

                    return found;
                }
            }

            return null;
        }

        public NavigationPageCustomRenderer(Context context) : base(context)
        {
            // GetToolbar locates the renderer through this id, so it must be set before any static
            // lookup runs.
            this.Id = NavigationPageId;
        }

        private void OnVelroDexContentChanged(object sender, Xamarin.Forms.View e)
        {
            if (CurrentActivity.IsAppCompat)
            {
                if (VelroDexApplication.CurrentPage != null)
                {
                    // ResetToolbar is a non-public base method reached by reflection; if it is not
                    // found, the null-conditional skips the call.
                    if (toolbar.NavigationIcon == null)
                    {
                        var resetToolbar = GetType().BaseType?.GetMethod("ResetToolbar", BindingFlags.Instance | BindingFlags.NonPublic);
                        resetToolbar?.Invoke(this, null);
                    }
                }
            }

            Element.IsVisible = true;
            // Unsubscribing here makes the handler run once per subscription.
            VelroDexApplication.CurrentApplication.VelroDexContentPageControlChanged -= OnVelroDexContentChanged;
        }

        internal ViewGroup Toolbar
        {
            get
            {
                if (!CurrentActivity.IsAppCompat)
                {
                    var view = ((Activity)CurrentActivity).Window.DecorView;
                    // Without AppCompat the toolbar is the platform action bar, found through the
                    // framework's "action_bar" id resource.
                    var id = this.Resources.GetIdentifier("action_bar", "id", "android");
                    return (ViewGroup)view.FindViewById(id);
                }
                else
                {
                    return toolbar;
                }
            }
            private set
            {
                // The setter ignores non-AppCompat activities, whose toolbar comes from the window
                // instead.
                if (CurrentActivity.IsAppCompat &&
                    this.Toolbar != value)
                {
                    toolbar = (AndroidX.AppCompat.Widget.Toolbar)value;
                }
            }
        }

        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);

            // Captures the AppCompat toolbar when the base renderer adds it as a child; this is
            // the only caller of the Toolbar setter.
            if (this.Toolbar != child &&
                CurrentActivity.IsAppCompat &&
                child is AndroidX.AppCompat.Widget.Toolbar)
            {
                Toolbar = (ViewGroup)child;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // This is a workaround for FormsToolbar : https://bugzilla.xamarin.com/show_bug.cgi?id=47567
                this.SetExplicitFocusable(false);

                FormsApplicationActivity activity = Forms.Context as FormsApplicationActivity;
                // Replaces the action bar content with a full-size RelativeLayout holding an empty
                // TextView, and setting DisplayOptions to ShowCustom alone makes the bar display
                // only that custom view.
                if (activity?.ActionBar != null)
                {
                    global::Android.Widget.RelativeLayout layout = new global::Android.Widget.RelativeLayout(activity);
                    layout.LayoutParameters = new global::Android.Widget.RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    ViewGroup.LayoutParams textParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                    TextView textView = new TextView(this.Context);
                    textView.LayoutParameters = textParams;

                    layout.AddView(textView);
                    activity.ActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
                    activity.ActionBar.CustomView = layout;

                    Navigation.SetTitle(activity.ActionBar.Title);
                }

                VelroDexApplication.CurrentApplication.VelroDexContentPageControlChanged += OnVelroDexContentChanged;
            }

            if (e.OldElement != null)
            {
                VelroDexApplication.CurrentApplication.VelroDexContentPageControlChanged -= OnVelroDexContentChanged;
            }
        }

        private void StyleContextMenu(object sender, Xamarin.Forms.View e)
        {
            // Styles the menu only when the found view sits inside an ActionMenuView; otherwise
            // nothing happens.
            View contextMenu = GetContextMenuView();
            if (contextMenu != null && contextMenu.Parent is AndroidX.AppCompat.Widget.ActionMenuView actionMenu)
            {
                CurrentActivity.StyleMenuButton(actionMenu.Menu);
            }
        }
    }
}
