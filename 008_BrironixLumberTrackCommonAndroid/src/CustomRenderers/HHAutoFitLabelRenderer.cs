/*
 * Gives HHAutoFitLabel its native behaviour by attaching Grantland's AutofitHelper to the label's
 * TextView, which shrinks the text size so the text fits the available space.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Grantland.Widget;




[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHAutoFitLabel), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHAutoFitLabelRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class  HHAutoFitLabelRenderer : LabelRenderer
    {
        public HHAutoFitLabelRenderer() : base(Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

           // Must follow base.OnElementChanged, which creates the TextView passed here.
           Grantland.Widget.AutofitHelper.Create(this.Control);
          
        }
    }
}
