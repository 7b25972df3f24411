/*
 * Adds a split-quantity pop-up to the split calculation page on Android. The pop-up is built from
 * the SplitCalculatorPopUp layout, with increase and decrease buttons and an entry that shows the
 * value. Each button changes MainModel.SplitValue by one and copies it to the current detail's
 * updateQty. It then refreshes the model's button state and total and writes the new value into
 * the entry. Close restores the value saved when the dialog opened, while Done keeps the changes.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.Android.CustomRenderers;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Brironix.LumberTrack.Picking.Views.QuerySplitDetailsCalculation), typeof(Brironix.LumberTrack.Picking.Android.Renderers.SplitCalculationRenderer))]

namespace Brironix.LumberTrack.Picking.Android.Renderers
{
    public class SplitCalculationRenderer : HHContentPageRenderer
    {
        private QueryTagEditViewModel MainModel;
        private EditText disburseEntry;
        /// <summary>
        /// Holds SplitValue as it was when the dialog opened, so Close can restore it.
        /// </summary>
        private String originalDisburseValue;

        public SplitCalculationRenderer() : base(Forms.Context)
        {
        }

        void ToolBarItem_Clicked(object sender, EventArgs e)
        {
            global::Android.Views.View alertView = ((Activity)Forms.Context).LayoutInflater.Inflate(Resource.Layout.SplitCalculatorPopUp,
                                                                               null);

            var builder = new AlertDialog.Builder(Context);
            builder.SetView(alertView);
            builder.SetNegativeButton("Close", (s, ea) =>
            {
                // Restoring repeats the buttons' update sequence, so the detail, the button state
                // and the total match the old value again.
                MainModel.SplitValue = originalDisburseValue;
                MainModel.CurrentDetail.updateQty = MainModel.SplitValue;
                MainModel.UpdateButtonEnabledState();
                MainModel.GetTotal();
                builder.Dispose();
            });
            builder.SetPositiveButton("Done", (s, ea) =>
            {
                builder.Dispose();
            });
            builder.Show();

            // Saved right after Show but before either button can be pressed, so it captures the
            // value as it was before any change.
            originalDisburseValue = MainModel.SplitValue;

            var incButtonDisburse = (global::Android.Widget.Button)alertView.FindViewById(Resource.Id.SplitCalculatorIncButton);
            var decButtonDisburse = (global::Android.Widget.Button)alertView.FindViewById(Resource.Id.SplitCalculatorDecButton);
            disburseEntry = (EditText)alertView.FindViewById(Resource.Id.SplitCalculatorDisburseEntry);
            disburseEntry.Text = MainModel.SplitValue;

            decButtonDisburse.Click += DecButton_Click;
            incButtonDisburse.Click += IncButton_Click;
        }

        private void IncButton_Click(object sender, EventArgs e)
        {
            // SplitValue and origQty must both parse as decimals. The result is capped at the
            // original quantity, so with SplitValue 4 and origQty 4.5 one press gives 4.5.
            decimal splitValue = decimal.Parse(MainModel.SplitValue);
            decimal qtyValue = decimal.Parse(MainModel.CurrentDetail.origQty);
            splitValue++;
            if(splitValue > qtyValue)
                splitValue = qtyValue;
            MainModel.SplitValue = splitValue.ToString();
            MainModel.CurrentDetail.updateQty = MainModel.SplitValue;

            MainModel.UpdateButtonEnabledState();
            MainModel.GetTotal();

            disburseEntry.Text = MainModel.SplitValue;
        }

        private void DecButton_Click(object sender, EventArgs e)
        {
            decimal splitValue = decimal.Parse(MainModel.SplitValue);
            // Stops at zero: 0.5 becomes -0.5 and is then clamped to 0.
            splitValue--;
            if(splitValue < 0)
                splitValue = 0;
            MainModel.SplitValue = splitValue.ToString();
            MainModel.CurrentDetail.updateQty = MainModel.SplitValue;

            MainModel.UpdateButtonEnabledState();
            MainModel.GetTotal();

            disburseEntry.Text = MainModel.SplitValue;
        }
    }
}
