using System;
using System.Linq;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    public partial class HHContentPageHeader : Grid
    {
        /// <summary>
        /// Text of the centre label; the header starts hidden, so setting a title does not show it.
        /// </summary>
        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        /// <summary>
        /// Write-only; it must be set before the right-hand area is tapped, since it is invoked
        /// unchecked.
        /// </summary>
        public Action ToolbarRightItemAction { private get; set; }

        public HHContentPageHeader()
        {
            InitializeComponent();
            // Hidden until a hosting page turns it on.
            IsVisible = false;
        }

        /// <summary>
        /// Handles the click event for the back button and any button in our header. Animates the click, and triggers the
        /// respective action depending on whether the back button or another button was clicked.
        /// </summary>
        /// <param name="sender">The button that was clicked.</param>
        /// <param name="args">The event arguments.</param>
        private void DoClickEffect(object sender, EventArgs args)
        {
            // Only the StackLayout senders get the press animation; any other sender still reaches
            // the actions below.
            StackLayout button = sender as StackLayout;
            if (button != null)
            {
                // Allows the button to be resized freely by the animation, but maintains constant size when clicked
                double height = button.Height;
                button.HeightRequest = height;
                // The first icon label in the pressed area is the one that shrinks; areas without
                // one skip the animation.
                var label = (button.Children.Where(x => x is HHIconLabel)).FirstOrDefault() as HHIconLabel;

                // Perform the animation
                if (label != null)
                {
                    Action<double> callback = input => label.FontSize = input;
                    double start = label.FontSize;

                    // Animates changing the label size
                    label.Animate("clickStart", callback, start, start*0.9, 16, 250, Easing.Linear);
                    // Shrinks to 90% and back, e.g. 20 to 18 to 20, in 16 ms steps over 250 ms.
                    label.Animate("clickEnd", callback, start*0.9, start, 16, 250, Easing.Linear);
                }
            }

            // Back navigation assumes the app's main page is a NavigationPage; otherwise nav is
            // null.
            var nav = Application.Current.MainPage as NavigationPage;

            // Handle the back event
            if (sender.Equals(headerLeft))
            {
                // Returns before the right-hand action, so a back press never triggers it.
                nav.PopAsync();
                return;
            }

            // Handle the toolbar item events
            ToolbarRightItemAction();
        }
    }
}
