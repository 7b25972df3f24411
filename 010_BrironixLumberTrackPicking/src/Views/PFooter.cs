/*
 * Builds a footer status bar whose top row is a white-on-teal label showing the Text of the app's
 * shared footer data context.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Views
{
    public class PFooter : HHFooterStatusBar
    {
        Label label;

        public PFooter()
        {
            label = new Label
            {
                Style = (Style)Application.Current.Resources["lblMediumStyle"],
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#025064"),
                Padding = new Thickness(10, 0, 0, 0)
            };

            label.SetBinding(Label.TextProperty, new Binding("Text", source: ((App)Application.Current).FooterDataContext));

            footer.Spacing = 0;
            footer.Orientation = StackOrientation.Vertical;
            // Inserting at index 0 stacks the label above any children the base class already put
            // in footer.
            footer.Children.Insert(0, label);
        }
    }
}
