/*
 * Shows a short or long platform toast for a message, found through the Xamarin.Forms dependency
 * attribute below. Below Android R it darkens the default toast background. For toast types
 * ordered before None it also rebuilds the toast's layout as a horizontal row: an icon view, then
 * a white copy of the message. From R on, the toast is shown unchanged.
 */
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.OS;
using Java.Lang;
using Android.Runtime;
using Brironix.VelroDex.Common.UI;
using Color = Android.Graphics.Color;
using View = Android.Views.View;
[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.DependencyServiceImpl.DependencyMessageImpl))]

namespace Brironix.VelroDex.Common.Android.DependencyServiceImpl
{
    public class DependencyMessageImpl : BaseActivity, IDependencyMessage
    {
        public void Show(string message, bool isLongTimeDuration = false, ToastType toastType = default(ToastType))
        {
            Toast msg = Toast.MakeText(Forms.Context, message, isLongTimeDuration ? ToastLength.Long : ToastLength.Short);
            // Styling relies on msg.View and its default layout, so it is only tried on older API
            // levels.
            if (Build.VERSION.SdkInt < BuildVersionCodes.R)
            {
                LinearLayout.LayoutParams viewParams = new LinearLayout.LayoutParams(
                        LinearLayout.LayoutParams.MatchParent,
                        LinearLayout.LayoutParams.MatchParent);

                // Looks up the default toast's message text view by the platform id
                // android.R.id.message.
                View cast = msg.View.FindViewById(global::Android.Resource.Id.Message);
                System.Drawing.Color c = System.Drawing.Color.Black;
                // In this 4x5 matrix the colour rows are all zero, so each pixel takes the Black
                // offsets (0,0,0), and alpha becomes 0.65 × source alpha, so an opaque background
                // ends up black at 65% opacity.
                ColorMatrixColorFilter filter = new ColorMatrixColorFilter(new[] { 0, 0, 0, 0, c.R, 0, 0, 0, 0, c.G, 0, 0, 0, 0, c.B, 0, 0, 0, 0.65f, 0 });
                msg.View.Background.SetColorFilter(filter);
                if (toastType < ToastType.None)
                {
                    TextView t1 = (TextView)cast;
                    string toastMsg = t1.Text;
                    // Assumes the default message view sits directly in a LinearLayout; any other
                    // parent makes this cast throw.
                    LinearLayout toastLayoutCast = (LinearLayout)t1.Parent;
                    toastLayoutCast.Orientation = Orientation.Horizontal;
                    toastLayoutCast.SetGravity(GravityFlags.Center);
                    // The original view is removed so that the icon can be added ahead of the
                    // message text below.
                    toastLayoutCast.RemoveView(t1);

                    TextView messageTextView = new TextView(((BaseActivity)Xamarin.Forms.Forms.Context));
                    messageTextView.SetTextColor(Color.White);
                    messageTextView.Text = toastMsg;
                    messageTextView.Background = new ColorDrawable(Color.Transparent);

                    TextView icon = new TextView(((BaseActivity)Xamarin.Forms.Forms.Context));
                    icon.TextSize = (float)Device.GetNamedSize(NamedSize.Default, typeof(Label));
                    icon.SetTextColor(Color.White);
                    // The icon text is the spannable that AddSpannableIcon builds from the tag
                    // CreateFATag returns for this toast type.
                    icon.TextFormatted = ((BaseActivity)Xamarin.Forms.Forms.Context).AddSpannableIcon(GenericFunctions.CreateFATag(toastType));
                    icon.Background = new ColorDrawable(Color.Transparent);

                    // These values are raw pixels; the 10 on the right separates the icon from the
                    // message.
                    icon.SetPadding(0, 0, 10, 0);
                    toastLayoutCast.SetPadding(20, 20, 20, 20);
                    var lp = toastLayoutCast.LayoutParameters as ViewGroup.MarginLayoutParams;
                    // Margins are only set when the layout parameters support them; otherwise this
                    // step is skipped.
                    lp?.SetMargins(5, 0, 5, 0);
                    // Adding in this order puts the icon to the left of the message.
                    toastLayoutCast.AddView(icon);
                    toastLayoutCast.AddView(messageTextView);
                }
            }
            msg.Show();
        }
    }
}
