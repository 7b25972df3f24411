/*
 * Builds a fresh ViewCell on each call: a grid of three equal star-width columns with one label
 * each, bound in order to the item's rcvNum, vendor and purNum.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Views
{
    // The receipt row of ReceivingPage's list: receipt number, vendor and PO number.
    public class ReceiptTemplateLoader
    {
        public object[] parentValues;
        public Page root;

        public object LoadDataTemplate()
        {
            var grid = new Grid();
            for (int i = 0; i < 3; i++) grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var column = 0;
            foreach (var field in new[] { "rcvNum", "vendor", "purNum" })
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, field);
                // column++ places the labels in columns 0, 1 and 2.
                Grid.SetColumn(label, column++);
                grid.Children.Add(label);
            }
            return new ViewCell { View = grid };
        }
    }
}
