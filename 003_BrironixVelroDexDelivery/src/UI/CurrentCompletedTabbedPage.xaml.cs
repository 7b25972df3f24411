/*
 * Shows the current journey's stops in two tabs, next and completed, both built from the journey
 * header taken from the binding context. A back press first lets the next-stops tab run its own
 * Back step.
 */
using System;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Delivery.Objects;
using Brironix.VelroDex.Delivery.UI.Details;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.Delivery.UI
{
    public partial class CurrentCompletedTabbedPage : VelroDexTabbedPage
    {
        public override async void PressBackButton()
        {
            // Awaits the tab's Back before the base handling. Because the method is async void,
            // its caller regains control at this first await.
            if (CurrentPage is JourneyNextStopsPage) await ((JourneyNextStopsPage)CurrentPage).Back();

            base.PressBackButton();
        }

        public CurrentCompletedTabbedPage(JourneyAwareBindingContext journeyAwareContext)
        {

            InitializeComponent();            

            var header = journeyAwareContext.GetCurrentJourney();

            var nextStopsPage = new JourneyNextStopsPage(header)
            {
                Title = "Next stops"
            };

            var completeStopsPage = new JourneyCompletedStopsPage(header)
            {
                Title = "Completed stops"
            };

            // The order of these adds sets the tab order, so the next-stops tab is shown first.
            Children.Add(nextStopsPage);
            Children.Add(completeStopsPage);

        }
    }
}
