/*
 * Shows the records stored on the device that have not been sent yet, one category at a time, and
 * lets the user delete or edit them. The picker's index, cast to OrderFilter, chooses the column
 * headers and which Filter method loads rows from the local database on a background task. Each
 * Filter method turns its rows into UnsentItem objects with an order or journey number plus two
 * value columns. Each Filter method also records its category in currentOrderFilter, which the
 * edit and delete handlers read later. Those handlers get the tapped row's UnsentItem through the
 * cell's binding context.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Delivery.Objects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditOrdersTabs : VelroDexContentPage
    {
        private CancellationTokenSource source;
        private DeliveryApp app;
        private VelroDexDeliveryLocalDB ldm;

        private ObservableCollection<UnsentItem> unsentItemsList;
        /// <summary>
        /// Icon glyph strings read from the application resources; the Status category shows them
        /// in place of true/false for the delivered and POD flags.
        /// </summary>
        readonly string CHECK_SQUARE;
        readonly string UNCHECK_SQUARE;

        /// <summary>
        /// Values must match the order in which the constructor adds picker items, because the code
        /// casts pickerFilter.SelectedIndex straight to this enum; index 3 maps to
        /// JourneyStopArrival only when the journey items were added.
        /// </summary>
        private enum OrderFilter
        {
            Images = 0,
            Status = 1,
            Location = 2,
            JourneyStopArrival = 3,
            JourneyStopDeparture = 4,
            JourneyStopResort = 5
        }

        IDocumentType docType;

        /// <summary>
        /// Set inside each Filter task when it runs. EditUnSent and DeleteUnSent branch on this
        /// field rather than on the picker, so they act on the category that was loaded most
        /// recently.
        /// </summary>
        OrderFilter currentOrderFilter;

        public EditOrdersTabs():base(false)
        {
            InitializeComponent();
            BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["ClayoutBackGroundColor"];
            Title = "Unsent Items";
            pickerFilter.Items.Add("Images");
            pickerFilter.Items.Add("Status Updates");
            pickerFilter.Items.Add("Location Updates");
            // The three journey entries exist only when journey awareness is on; without them the
            // picker has indexes 0 to 2 only.
            if(DeliveryApp.Instance.AllowJourneyAware)
            {
                pickerFilter.Items.Add("Journey Stop Arrival");
                pickerFilter.Items.Add("Journey Stop Departure");
                pickerFilter.Items.Add("Journey Stop Re-sort");
            }
            // Set before the SelectedIndexChanged handler is attached at the end of the
            // constructor, so this first selection loads no data; OnAppearing does the first load.
            pickerFilter.SelectedIndex = 0;

            source = new CancellationTokenSource();

            ldm = new VelroDexDeliveryLocalDB();

            unsentItemsList = new ObservableCollection<UnsentItem>();
            // Cached so the Filter methods can read LocalDatabaseName and JourneyNaming without
            // looking the application up again.
            app = Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>();

            CHECK_SQUARE = Xamarin.Forms.Application.Current.Resources["fa-check-square-o"].ToString();
            UNCHECK_SQUARE = Xamarin.Forms.Application.Current.Resources["fa-square-o"].ToString();

            pickerFilter.SelectedIndexChanged += Picker_SelectedIndexChanged;

            // Platform service that turns a numeric document type into its display text for the
            // Images column.
            docType = DependencyService.Get<IDocumentType>();
            // Called directly because the picker handler was not attached when index 0 was set, so
            // the headers would otherwise stay empty.
            GetColumnTitles();
        }
        
        /// <summary>
        /// Each time the page shows, it goes back to the Images category. If the picker was on
        /// another category, setting index 0 also fires Picker_SelectedIndexChanged, which loads
        /// the list as well. The list is then set again from FilterUnSentImages, so Images is what
        /// the page ends up showing.
        /// </summary>
        protected override async void OnAppearing()
        {
            await SetProcessingAsync(true);
            pickerFilter.SelectedIndex = 0;

            unSentOrdersListView.ItemsSource = await FilterUnSentImages();
            await SetProcessingAsync(false);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Releases the list while the page is hidden; OnAppearing fills it again, so edits
            // made on pushed pages show up on return.
            unSentOrdersListView.ItemsSource = null;
            base.OnDisappearing();
        }

        async void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Headers are changed at once on the UI thread, before the rows load, so for a moment
            // they can sit above rows of the previous category.
            GetColumnTitles();
            await SetProcessingAsync(true);
            unSentOrdersListView.ItemsSource = await RefreshUnsentItems();
            await SetProcessingAsync(false);
        }

        private void GetColumnTitles()
        {
            switch ((OrderFilter)pickerFilter.SelectedIndex)
            {
                case OrderFilter.Images:
                    titleColumn0.Text = "Doc Num";
                    titleColumn1.Text = "Doc Type";
                    titleColumn2.Text = "Image Num";
                    break;
                case OrderFilter.Status:
                    titleColumn0.Text = "Order";
                    titleColumn1.Text = "Delivery";
                    titleColumn2.Text = "POD";
                    break;
                case OrderFilter.Location:
                    titleColumn0.Text = "Order";
                    titleColumn1.Text = "Latitude";
                    titleColumn2.Text = "Longitude";
                    break;
                case OrderFilter.JourneyStopArrival:
                    titleColumn0.Text = "Journey";
                    titleColumn1.Text = "Stop";
                    titleColumn2.Text = "Arrival";
                    break;
                case OrderFilter.JourneyStopDeparture:
                    titleColumn0.Text = "Journey";
                    titleColumn1.Text = "Stop";
                    titleColumn2.Text = "Departure";
                    break;
            }
           
        }

        /// <summary>
        /// Picks the loader that matches the picker's current index. Any index without a case
        /// returns null, and the list then shows no rows.
        /// </summary>
        private Task<ObservableCollection<UnsentItem>> RefreshUnsentItems()
        {
            return Task.Run(async () =>
             {
                switch ((OrderFilter)pickerFilter.SelectedIndex)
                     {
                         case OrderFilter.Images:
                             return await FilterUnSentImages();
                         case OrderFilter.Status:
                             return await FilterUnSentStatus();
                         case OrderFilter.Location:
                             return await FilterUnSentLocation();
                         case OrderFilter.JourneyStopArrival:
                             return await FilterJourneyStopArrival();
                         case OrderFilter.JourneyStopDeparture:
                             return await FilterJourneyStopDeparture();
                         default:
                             return null;
                     }
            });            
            
        }

        /// <summary>
        /// Like the other Filter methods, this returns an empty collection rather than null when
        /// there are no rows. It is the only loader that awaits its database call instead of
        /// blocking on .Result.
        /// </summary>
        private Task<ObservableCollection<UnsentItem>> FilterUnSentImages()
        {
            var list = new ObservableCollection<UnsentItem>();
            
            return Task.Run(async () =>
            {
                currentOrderFilter = OrderFilter.Images;
                var confirmationImagesList = await ldm.GetUnsentImagesAsync();
                // Image rows with document type 13 show the app's JourneyNaming text; all others
                // use the platform document type text. DocType, NoteID and the image number kept
                // in Column02Val are what DeleteUnSent parses back to find the image and its note.
                if (confirmationImagesList.Count > 0)
                {
                    // Building unsent images list
                    var iList = confirmationImagesList.Select(orderRow => new UnsentItem()
                    {
                        ColOrderNum = orderRow.OrderNumber,
                        Column01Val = orderRow.DocumentType == 13 ? app.JourneyNaming : docType.DocumentTypeString(orderRow.DocumentType),
                        Column02Val = orderRow.ImageNumber.ToString(),
                        DocType = orderRow.DocumentType,
                        NoteID = orderRow.MobileNoteID,
                        EditUnsentButtonVisibility = true
                    });
                    list = new ObservableCollection<UnsentItem>(iList);
                }
                return list;
            });                    
        }

        private Task<ObservableCollection<UnsentItem>> FilterUnSentStatus()
        {
            var list = new ObservableCollection<UnsentItem>();
            
            return Task.Run(() =>
            {
                currentOrderFilter = OrderFilter.Status;

                // Blocking on .Result is done inside Task.Run, so the wait stays off the UI
                // thread. A null flag is shown unchecked, the same as false.
                var confirmationImagesList = ldm.GetAllOrders(app.LocalDatabaseName).Result;
                if (confirmationImagesList.Count > 0)
                {
                    var iList = confirmationImagesList.Select(orderRow => new UnsentItem()
                    {
                        ColOrderNum = orderRow.OrderNumber,
                        Column01Val = (orderRow.MarkAsDelivered == null || orderRow.MarkAsDelivered == false) ? UNCHECK_SQUARE : CHECK_SQUARE,
                        Column02Val = (orderRow.MarkAsPodReturned == null || orderRow.MarkAsPodReturned == false) ? UNCHECK_SQUARE : CHECK_SQUARE,
                        EditUnsentButtonVisibility = true
                    });

                    list = new ObservableCollection<UnsentItem>(iList);
                }
                return list;
            });                    
        }

        private Task<ObservableCollection<UnsentItem>> FilterUnSentLocation()
        {
            var list = new ObservableCollection<UnsentItem>();
            
            return Task.Run(() =>
            {
                currentOrderFilter = OrderFilter.Location;

                // Coordinates are stored as text with ToString; DeleteUnSent parses them back with
                // double.Parse to find the matching location, so the two must agree.
                var confirmationImagesList = ldm.GetAllOrderLocations(Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName);
                if (confirmationImagesList.Count > 0)
                {
                    var iList = confirmationImagesList.Select(orderRow => new UnsentItem()
                    {
                        ColOrderNum = orderRow.OrderNumber,
                        Column01Val = orderRow.Latitude.ToString(),
                        Column02Val = orderRow.Longitude.ToString(),
                        EditUnsentButtonVisibility = true
                    });

                    list = new ObservableCollection<UnsentItem>(iList);
                }
                return list;
            });                    
        }

        private Task<ObservableCollection<UnsentItem>> FilterJourneyStopDeparture()
        {
            var list = new ObservableCollection<UnsentItem>();

            return Task.Run(() =>
            {
                currentOrderFilter = OrderFilter.JourneyStopDeparture;

                // Only stops with HasDeparted are kept. ColOrderNum holds the JourneyID, and these
                // rows hide the edit button because EditUnSent has no journey case.
                var unsentJourneyLocations = ldm.GetUnsentJourneyStops(app.LocalDatabaseName).Result;
                unsentJourneyLocations = unsentJourneyLocations.Where(w => w.HasDeparted).ToList();
                if (unsentJourneyLocations.Any())
                {
                    var iList = unsentJourneyLocations.Select(orderRow => new UnsentItem()
                    {
                        ColOrderNum = orderRow.JourneyID,
                        Column01Val = orderRow.StopNumber.ToString(),
                        Column02Val = orderRow.ActualDepartureTime.ToString(),
                        EditUnsentButtonVisibility = false
                    });

                    list = new ObservableCollection<UnsentItem>(iList);
                }
                return list;
            });
        }
        private Task<ObservableCollection<UnsentItem>> FilterJourneyStopArrival()
        {
            var list = new ObservableCollection<UnsentItem>();

            return Task.Run(() =>
            {
                currentOrderFilter = OrderFilter.JourneyStopArrival;

                var unsentJourneyLocations = ldm.GetUnsentJourneyStops(app.LocalDatabaseName).Result;
                // Same query as the departure list but kept to stops with HasArrived; Column02Val
                // shows the Arrivals value.
                unsentJourneyLocations = unsentJourneyLocations.Where(w => w.HasArrived).ToList();
                if (unsentJourneyLocations.Any())
                {
                    var iList = unsentJourneyLocations.Select(orderRow => new UnsentItem()
                    {
                        ColOrderNum = orderRow.JourneyID,
                        Column01Val = orderRow.StopNumber.ToString(),
                        Column02Val = orderRow.Arrivals.ToString(),
                        EditUnsentButtonVisibility = false
                    });

                    list = new ObservableCollection<UnsentItem>(iList);
                }
                return list;
            });
        }

        private void ChangeCurrentFilter(OrderFilter filter)
        {
            currentOrderFilter = filter;
        }

        /// <summary>
        /// Handles both the cell's Edit menu item and a button in the row. A button's own binding
        /// context is not used; its parent's is, and a missing context throws before any page is
        /// built.
        /// </summary>
        async void EditUnSent(object sender, System.EventArgs args)
        {
            await SetProcessingAsync(true);
            dynamic context = ((Element)sender)?.BindingContext;
            if (sender.GetType() == typeof(Button))
            {
                context = ((Element)((Element)sender).Parent).BindingContext;
            }
            if (context == null)
            {
                throw new Exception("Visual Element does not have data binded.");
            }

            // A missing or non-numeric order number becomes 0 instead of throwing, e.g. "1234"
            // gives 1234 and "" gives 0.
            int orderNum = int.TryParse(context.ColOrderNum?.ToString(), out orderNum) ? orderNum : 0;

            VelroDexContentPage velroDexContentPage = null;

            // Only Images, Status and Location open an editor; the journey categories reach the
            // throwing default, and OnViewCellBindingContextChanged adds no Edit item for them.
            switch (currentOrderFilter)
            {
                case OrderFilter.Images:

                    velroDexContentPage = new ImageLoadLayoutPage(true, context);
                    break;
                case OrderFilter.Status:
                    // The status is read from the database again instead of from the row. Nullable
                    // flags are turned into plain bools with GetValueOrDefault, so null becomes
                    // false before the anonymous object goes to ChangeStatusLayoutPage.
                    OrderStatus or = ldm.GetOrderStatus(Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName, orderNum);
                    var orderstatusListItem = new { or.OrderNumber, MarkAsDelivered = or.MarkAsDelivered.GetValueOrDefault(), MarkAsPodReturned = or.MarkAsPodReturned.GetValueOrDefault() };

                    velroDexContentPage = new ChangeStatusLayoutPage(true, orderstatusListItem);
                    break;
                case OrderFilter.Location:
                    velroDexContentPage = new SetLocationLayoutPage(context);
                    break;
                default:

                    throw new NotImplementedException("This Order Filter has not been implemented");
            }

            await PushOnNavigation(velroDexContentPage, true);
        }

        /// <summary>
        /// Asks for confirmation, deletes the matching record on a background task, then reloads
        /// the current list. The processing indicator is cleared at the end on every path,
        /// including Cancel.
        /// </summary>
        async void DeleteUnSent(object sender, System.EventArgs args)
        {
            await SetProcessingAsync(true);
            var message = "Are you sure you want to delete this record?";

            dynamic context = ((Element)sender)?.BindingContext;
            if (sender.GetType() == typeof(Button)){
                context = ((Element)((Element)sender).Parent).BindingContext;
            }

            // Unlike EditUnSent, this uses Int32.Parse, so a non-numeric ColOrderNum throws here,
            // before the try block below.
            int orderNum = Int32.Parse(context.ColOrderNum.ToString());

            string title =  string.Format("Order {0}", orderNum);

            // DisplayAlert returns true only for OK; Cancel skips straight to the delayed reset at
            // the end.
            if (await DisplayAlert(title, message, "OK", "Cancel"))
            {
                try
                {
                    await Task.Run(async () =>
                    {
                        // A fresh database object is made for the background work; it hides the
                        // field of the same name inside this lambda.
                        var ldm = new VelroDexDeliveryLocalDB();
                        int imageNumber;
                        int documentType;
                        int note;
                        switch (currentOrderFilter)
                        {
                            case OrderFilter.Images:

                                // The image is found by order number, image number and document
                                // type, all parsed from the row's text. Appending the image number
                                // to title only changes the heading of the error alert, e.g.
                                // "Order 1234 - 2".
                                imageNumber = int.Parse(context.Column02Val.ToString());
                                note = int.Parse(context.NoteID.ToString());
                                title += " - " + imageNumber.ToString();

                                documentType = int.Parse(context.DocType.ToString());
                                
                                ldm.DeleteImage(Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName, orderNum, imageNumber, documentType, false);

                                // A NoteID above zero means the image has a linked note, which is
                                // loaded and deleted too; 0 means there is no note.
                                if (note > 0)
                                {
                                    var mobileNote = await ldm.GetNote(note);
                                    await ldm.DeleteNote(mobileNote);
                                }
                                break;
                            case OrderFilter.Status:
                                ldm.DeleteOrderStatus(Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName, orderNum);
                                break;
                            case OrderFilter.Location:
                                // The location record is matched on order number plus the
                                // coordinates parsed back from the row text, e.g. "51.5" becomes
                                // 51.5.
                                var location = new OrderLocation
                                {
                                    OrderNumber = orderNum,
                                    Latitude = double.Parse(context.Column01Val.ToString()),
                                    Longitude = double.Parse(context.Column02Val.ToString())
                                };
                                ldm.DeleteLocation(Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName, location);
                                break;
                            case OrderFilter.JourneyStopArrival:
                                // Journey rows carry the JourneyID in ColOrderNum, so orderNum
                                // here is a journey id; it and the stop number from Column01Val
                                // identify the stop.
                                var mobileArrived = new MobileJourneyStop
                                {
                                    JourneyID = orderNum,
                                    StopNumber = Convert.ToInt32(context.Column01Val)
                                };
                                ldm.DeleteStopArrival(Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName, mobileArrived);
                                break;
                            case OrderFilter.JourneyStopDeparture:
                                // Built from the same two keys as the arrival case and passed to
                                // the same database call.
                                var mobileDeparture = new MobileJourneyStop
                                {
                                    JourneyID = orderNum,
                                    StopNumber = Convert.ToInt32(context.Column01Val),
                                };
                                ldm.DeleteStopArrival(Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName, mobileDeparture);
                                break;
                            default:
                                throw new NotImplementedException("This Order Filter has not been implemented");
                        }
                        return true;
                    });
                    // Reloads from the picker's current category so the deleted row disappears;
                    // this runs only if the delete did not throw.
                    unSentOrdersListView.ItemsSource = await RefreshUnsentItems();
                }
                catch (Exception ex)
                {
                    // A failure in any delete branch or in the reload ends up here and shows the
                    // exception text under a fixed message; the list is not reloaded.
                    await SetProcessingAsync(false);
                    var messageError = "Record was not eliminated.\n";
                    await DisplayAlert(title, messageError + ex.Message, "OK");
                }
            }

            // Runs on the main thread after a 200 ms delay and clears the processing state on
            // every path, so the catch above calling SetProcessingAsync(false) first does no harm.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(200);
                await SetProcessingAsync(false);
            });
        }

        /// <summary>
        /// Rebuilds the context menu each time a cell gets a new item. Clearing first keeps reused
        /// cells from piling up duplicate menu items.
        /// </summary>
        void OnViewCellBindingContextChanged(object sender, System.EventArgs e)
        {
            base.OnBindingContextChanged();

            var viewCell = (ViewCell)sender;

            viewCell.ContextActions.Clear();

            var deleteAction = new MenuItem() { Text = "    Delete    ", IsDestructive = true };
            deleteAction.Clicked += DeleteUnSent;
            viewCell.ContextActions.Add(deleteAction);

            // Edit is offered only for the first three categories (Images, Status, Location),
            // which are the ones EditUnSent handles; Delete is offered for every category.
            if (pickerFilter.SelectedIndex < (int)OrderFilter.JourneyStopArrival)
            {
                var editAction = new MenuItem() { Text = "     Edit     " };
                editAction.Clicked += EditUnSent;

                viewCell.ContextActions.Add(editAction);
            }
        }
    }
}
