/*
 * Registers Navigation as the Xamarin.Forms dependency for INavigationPage and controls the
 * current Android activity's action bar title and screen orientation. Each public instance method
 * forwards to one of the static helpers, which reach the activity through Forms.Context. SetTitle
 * reads shared app state (the root NavigationPage and VelroDexApplication.CurrentPage) to pick the
 * home icon, the colours and the logon styling. It then updates the title TextView in the action
 * bar's custom RelativeLayout, with small fade and slide animations.
 */
[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.Navigation))]
namespace Brironix.VelroDex.Common.Android
{
  using System.Linq;
  using global::Android.App;
  using global::Android.Text;
  using global::Android.Content.PM;
  using global::Android.Graphics;
  using global::Android.Graphics.Drawables;
  using global::Android.Runtime;
  using global::Android.Util;
  using global::Android.Views;
  using global::Android.Views.Animations;
  using global::Android.Widget;
  using Brironix.VelroDex.Common.Android.CustomRenderers;
  using Brironix.VelroDex.Common.UI;
  using Xamarin.Forms;
  using Xamarin.Forms.Platform.Android;
  using Color = global::Android.Graphics.Color;
  using RelativeLayout = global::Android.Widget.RelativeLayout;
  using TextAlignment = global::Android.Views.TextAlignment;

  /// <summary>
  /// Represents a page with navigation capabilities.
  /// </summary>
  [global::Android.Runtime.Register("brironix.velrodex.common.android.navigation")]
  public class Navigation : INavigationPage
  {
    /// <summary>
    /// The small screen text size.
    /// </summary>
    public const int SMALLSCREEN_TEXTSIZE = 22;

    /// <summary>
    /// The regular screen text size.
    /// </summary>
    public const int REGULARSCREEN_TEXTSIZE = 30;

    /// <summary>
    /// Sets the navigation title.
    /// </summary>
    /// <param name="title">Title.</param>
    public void SetNavigationTitle(string title)
    {
      SetTitle(title);
    }

    /// <summary>
    /// Sends the soft back button.
    /// </summary>
    public void SendSoftBackButton()
    {
      // Runs the same back handling as the hardware back button on the current activity.
      var activity = Xamarin.Forms.Forms.Context as BaseActivity;
      ((Activity)activity).OnBackPressed();
    }

    /// <summary>
    /// Changes orientation.
    /// </summary>
    public void OrientationChanged()
    {
      // User orientation hands rotation back to the sensor and the user's setting, lifting an
      // earlier Landscape or Portrait lock.
      SetOrientation(ScreenOrientation.User);
    }

    /// <summary>
    /// Sets the landscape orientation.
    /// </summary>
    public void SetLandscapeOrientation()
    {
      SetOrientation(ScreenOrientation.Landscape);
    }

    /// <summary>
    /// Sets the portrait orientation.
    /// </summary>
    public void SetPortraitOrientation()
    {
      SetOrientation(ScreenOrientation.Portrait);
    }

    /// <summary>
    /// Sets title.
    /// </summary>
    /// <param name="title">Title.</param>
    public static void SetTitle(string title)
    {
      // Cast is needed later for HasSmallScreen; it throws if the running application is another
      // type.
      var application = (VelroDexApplication)Xamarin.Forms.Application.Current;

      var formsApp = Xamarin.Forms.Forms.Context as Xamarin.Forms.Platform.Android.FormsApplicationActivity;
      // If the context is not a FormsApplicationActivity, or there is no action bar or custom
      // view, view ends up null and the method does nothing.
      var actionBar = formsApp?.ActionBar;

      var view = actionBar?.CustomView as RelativeLayout;
      var currentPage = VelroDexApplication.CurrentPage;

      // Every page needs a custom view; the logon screen gets styled even when the title is empty,
      // every other page also needs a non-empty title.
      if (view != null && (!string.IsNullOrEmpty(title) || currentPage is LogonScreen))
      {
        // Throws if the root page is not a NavigationPage.
        var navigationPage = (NavigationPage)Xamarin.Forms.Application.Current.MainPage;

        // A MasterDetailPage gets the Bars (menu) icon; every other page gets the back arrow.
        actionBar.SetHomeAsUpIndicator(navigationPage.CurrentPage is MasterDetailPage ? Resource.Drawable.Bars : Resource.Drawable.ArrowLeft);

        var currentTabbedPage = navigationPage.CurrentPage as VelroDexTabbedPage;
        if (currentTabbedPage != null && currentTabbedPage.IsLoaded)
        {
          // The first HorizontalScrollView in the renderer's action bar container is faded in over
          // 150 ms, but only once the tabbed page is loaded.
          var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(currentTabbedPage) as VelroDexTabbedPageCustomRender;
          var tabbedPageActionBarView = renderer.ActionBarContainerView;
          var tabbedPageActionBar = tabbedPageActionBarView.FindChildren<HorizontalScrollView>()?.FirstOrDefault();
          if (tabbedPageActionBar != null)
          {
            var anim = AnimationUtils.LoadAnimation(Forms.Context, Resource.Animation.abc_fade_in);
            anim.Duration = 150;
            tabbedPageActionBar.StartAnimation(anim);
          }
        }

        var textView = view.GetChildAt(0) as TextView;
        var tmpTitle = title;
        // Only a non-empty title is trimmed; null or empty passes through unchanged.
        tmpTitle = string.IsNullOrEmpty(tmpTitle) ? tmpTitle : tmpTitle.Trim();

        if (VelroDexApplication.CurrentPage is LogonScreen)
        {
          textView.SetTextColor(Color.ParseColor("#FFFFFF"));
        }
        else
        {
          textView.SetTextColor(Color.ParseColor("#025064"));
        }

        // Compares the untrimmed title with the shown, trimmed text, so a title like "Home " never
        // matches "Home" and is restyled on every call.
        if (textView.Text != title)
        {
          // Posted to the main thread; Alpha is reset to 1 so a previously faded title becomes
          // visible.
          Device.BeginInvokeOnMainThread(() =>
          {
            textView.Text = tmpTitle;

            textView.Alpha = 1f;

            var velroDexActivity = (BaseActivity)Forms.Context;
            // Looks up the platform's own "action_bar" view id so the slide-in plays on the whole
            // bar, over 200 ms.
            int titleFieldId = velroDexActivity.Resources.GetIdentifier("action_bar", "id", "android");
            var animation = AnimationUtils.LoadAnimation(Forms.Context, Resource.Animation.design_bottom_sheet_slide_in);
            animation.Duration = 200;
            var titleTextView = velroDexActivity.Window.DecorView.FindViewById(titleFieldId);
            titleTextView.StartAnimation(animation);
          });

          // Long titles stay on one line and end in an ellipsis.
          textView.SetSingleLine(true);
          textView.Ellipsize = TextUtils.TruncateAt.End;

          var whiteColor = Color.ParseColor("#FFFFFF");
          actionBar.SetBackgroundDrawable(new ColorDrawable(whiteColor));

          // A detached TextView with the same text and size is measured with unspecified bounds
          // (0, 0) to get the title's natural width.
          var titleMeasure = new TextView((FormsApplicationActivity)Forms.Context);
          var layoutParam = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);

          titleMeasure.LayoutParameters = layoutParam;
          // Small screens use 22 dip and others 30; the shown TextView gets the same size so the
          // two match.
          titleMeasure.SetTextSize(ComplexUnitType.Dip, application.HasSmallScreen ? SMALLSCREEN_TEXTSIZE : REGULARSCREEN_TEXTSIZE);
          titleMeasure.Text = tmpTitle;

          textView.SetTextSize(ComplexUnitType.Dip, application.HasSmallScreen ? SMALLSCREEN_TEXTSIZE : REGULARSCREEN_TEXTSIZE);

          int pixels = formsApp.Resources.DisplayMetrics.WidthPixels;
          titleMeasure.Measure(0, 0);

          int titleWidth = titleMeasure.MeasuredWidth;
          int titleHeight = titleMeasure.MeasuredHeight;

          // Right edge of a centred title: on a 1080 px screen with a 300 px title, 540 + 150 =
          // 690.
          int titlePosition = (pixels / 2) + (titleWidth / 2);

          textView.Typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.ApplicationContext.Assets, "SourceSansPro-Regular.ttf");
          textView.TextAlignment = TextAlignment.Center;
          textView.Gravity = GravityFlags.CenterVertical;

        }
      }
    }

    /// <summary>
    /// Sets the orientation.
    /// </summary>
    /// <param name="orientation">Orientation.</param>
    private static void SetOrientation(ScreenOrientation orientation)
    {
      var formsApp = Xamarin.Forms.Forms.Context as Xamarin.Forms.Platform.Android.FormsApplicationActivity;
      // Applies the lock at once; a context that is not a FormsApplicationActivity makes formsApp
      // null and this throws.
      formsApp.RequestedOrientation = orientation;
    }
  }
}
