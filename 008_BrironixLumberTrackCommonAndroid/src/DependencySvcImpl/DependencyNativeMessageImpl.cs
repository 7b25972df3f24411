/*
 * Shows short Android toast messages for the shared UI code, registered as the Xamarin.Forms
 * dependency for IDependencyMessage. One Toast is kept in a field, so Show can either reuse it or
 * build a fresh one. Before Android R the toast is restyled before it is displayed.
 */
using System.Drawing;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Brironix.LumberTrack.Common.UI.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.LumberTrack.Common.Android.DependencySvcImpl.DependencyNativeMessageImpl))]
namespace Brironix.LumberTrack.Common.Android.DependencySvcImpl
{
   public class DependencyNativeMessageImpl : IDependencyMessage
   {
      private Toast toast;
      public DependencyNativeMessageImpl()
      {
         CreateToast("");
      }

      public void Show(string message, bool replaceifExists = false)
      {
         // A new toast is built unless the caller asked to replace and one exists; reusing the
         // same Toast lets a repeated message update the one already on screen.
         if(toast == null || !replaceifExists)
         {
            CreateToast("");
         }
         toast.SetText(message);
         if(Build.VERSION.SdkInt<BuildVersionCodes.R)
         {
            System.Drawing.Color newColor = System.Drawing.Color.Black;

            // The 20 values form a 4x5 matrix: the R, G and B rows take only their offsets, and
            // alpha is 0.65 of the source, so with Black the background becomes black at 65% of
            // its alpha.
            ColorMatrixColorFilter test = new ColorMatrixColorFilter(new float[]
                   {0, 0, 0, 0, newColor.R, 0,
                    0, 0, 0, newColor.G, 0,
                    0, 0, 0, newColor.B,
                    0, 0, 0, 0.65f, 0 });
            toast.View.Background.SetColorFilter(test);
            ((TextView)toast.View.FindViewById(global::Android.Resource.Id.Message)).SetTextColor(global::Android.Graphics.Color.White);
         }
         toast.Show();
      }

      private void CreateToast(string message = "")
      {
         toast = Toast.MakeText(Xamarin.Forms.Forms.Context, message, ToastLength.Short);
      }
   }
}
