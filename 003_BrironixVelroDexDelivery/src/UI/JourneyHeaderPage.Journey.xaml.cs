/*
 * Header page for a single Journey: the constructor stores the journey, then builds the page's
 * XAML-defined components.
 */
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Delivery.Objects;
using Xamarin.Forms.Xaml;


namespace Brironix.VelroDex.Delivery.UI
{
    public partial class JourneyHeaderPage : VelroDexContentPageWithStatusBar
    {
        public JourneyHeaderPage(Journey journey)
        {
            this.journey = journey;
            this.InitializeComponent();
        }

        /// <summary>
        /// Readonly, so only a constructor can assign it, and it keeps that journey for the page's
        /// lifetime.
        /// </summary>
        private readonly Journey journey;

        private bool autoSizeRows;
    }
}
