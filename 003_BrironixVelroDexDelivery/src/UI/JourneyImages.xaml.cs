/*
 * Shows a stop's images in a grid page. The public constructor keeps only the images of the first
 * order-number group, moves a trailing entry whose AbsolutePath is "path" to the front, and picks
 * a column count from the image count. It then loads stored bytes from the local database, resizes
 * each image to one grid cell, and binds the results. The back button pops navigation and then
 * clears the processing state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Delivery.Objects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.VelroDex.Delivery.UI
{
    /// <summary>
    /// Page, for displaying journey images.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneyImages : VelroDexContentPageWithStatusBar
    {
        private VelroDexDeliveryLocalDB localDB;
        private IPhotographer photographer = null;

        /// <summary>
        /// Private constructor. Not callable from outside. Use the one with parameters.
        /// </summary>
        private JourneyImages()
        {
            InitializeComponent();
            localDB = new VelroDexDeliveryLocalDB();
            backButton.Clicked += OnBackButtonClicked;
            // Fetched here because the public constructor chains to this one, so the resize step
            // can use it.
            photographer = DependencyService.Get<IPhotographer>();
        }

        /// <summary>
        /// Navigates back to the previous page.
        /// </summary>
        private async void OnBackButtonClicked(object sender, System.EventArgs e)
        {
            try
            {
                await PopOnNavigation(true);
            }
            finally
            {
                // Runs in finally so the processing state is cleared even if popping throws.
                await SetProcessingAsync(false);
            }
        }

        /// <summary>
        /// Constructor with params.
        /// </summary>
        /// <param name="stop">The stop whose images are shown.</param>
        public JourneyImages(MobileJourneyStop stop) : this()
        {
            Title = string.Format("Stop {0} images", stop.StopNumber);
            // GroupBy keeps first-appearance order, so the group chosen is that of the first
            // image; a null library gives an empty list.
            var orderImageList = stop.ImagesFromLibrary?.GroupBy(g => g.OrderNumber).FirstOrDefault()?.ToList() ?? new List<ConfirmationImage>();
                
            // Example: [A, B, P], where P's path is "path", becomes [P, A, B].
            if (orderImageList.Any() && orderImageList.Last() != null && orderImageList.Last().AbsolutePath.Equals("path"))
            {
                var placeholderImage = orderImageList.LastOrDefault();
                orderImageList.RemoveAt(orderImageList.Count() - 1);
                orderImageList.Insert(0, placeholderImage);
            }

            // Example: 61 images give 10 columns; 60 give 6.
            var orderImagesListSpan = orderImageList.Count > 60 ? 10 : 6;
            itemLayout.Span = orderImagesListSpan;
            // Example: a width of 1080 over 6 columns gives 180; the int cast truncates any
            // fraction.
            float imgResizePerSpan = (int)(DeviceDisplay.MainDisplayInfo.Width / orderImagesListSpan);
            float imHeightResizePerSpan = (int)(DeviceDisplay.MainDisplayInfo.Height / orderImagesListSpan);

            foreach (var item in orderImageList)
            {
                // Entries with an id of zero or less keep whatever ImageData they already carry.
                if (item.DeliveryImageId > 0)
                {
                    item.ImageData = localDB.GetDeliveryImageData(item.DeliveryImageId);
                }
            }

            // Select is lazy, so the resizing runs when the ObservableCollection below enumerates
            // it.
            var imagesSources = orderImageList.Select(s => photographer.ResizeImage(s.ImageData, imgResizePerSpan, imHeightResizePerSpan, 20)).Select(s => new ImageConfirmationSource(s));
            collectionView.ItemsSource = new ObservableCollection<ImageConfirmationSource>(imagesSources);
        }
    }
}
