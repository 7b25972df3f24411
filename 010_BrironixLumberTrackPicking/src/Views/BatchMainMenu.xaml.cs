/*
 * Main menu of the picking app, where each of four buttons pushes its own page onto the navigation
 * stack. Every handler calls SetProcessingAsync(true) before pushing and SetProcessingAsync(false)
 * in a finally block, so the flag is cleared even if navigation throws.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchMainMenu : HHContentPage
    {
        public BatchMainMenu()
        {
            // InitializeComponent must run before the event subscriptions below, since the buttons
            // are created from the XAML.
            this.InitializeComponent();
            this.Title = "LumberTrack Picking";
            Consumption.Clicked += OnConsumption_Clicked;
            Shipping.Clicked += OnShipping_Clicked;
            TagCategories.Clicked += OnTagCategories_Clicked;
            PhysCount.Clicked += OnPhysCount_Clicked;
        }

        /// <summary>
        /// This is an async void event handler, so an exception from PushAsync still escapes after
        /// the finally block runs, and the caller cannot await it.
        /// </summary>
        async void OnPhysCount_Clicked(object sender, EventArgs e)
        {
            await SetProcessingAsync(true);

            try
            {
                await Navigation.PushAsync(new BatchPhysicalCount());
            }
            finally
            {
                // This runs once PushAsync completes or fails, so the flag stays set for the whole
                // navigation.
                await SetProcessingAsync(false);
            }
        }

        async void OnShipping_Clicked(object sender, EventArgs e)
        {
            await SetProcessingAsync(true);

            try
            {
                await Navigation.PushAsync(new BatchShipping());
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        async void OnTagCategories_Clicked(object sender, EventArgs e)
        {
            await SetProcessingAsync(true);

            try
            {
                await Navigation.PushAsync(new BatchTagCategories());
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        private async void OnConsumption_Clicked(object sender, EventArgs e)
        {
            await SetProcessingAsync(true);

            try
            {
                await Navigation.PushAsync(new BatchListConsumption());
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }
    }
}
