/*
 * Main menu page of the delivery app. It wires buttons that start or advance a journey, show
 * journey details, capture a signature or image, change status, and send locally queued documents.
 * The constructor creates a JourneyAwareBindingContext, stores it on DeliveryApp.Instance, binds
 * the journey buttons to it, and refreshes their enabled state on its Updated event and on
 * connectivity or session changes. The start-journey handler shares the completionSource field
 * with the timePicker events: the handler awaits it, and the picker completes or cancels it.
 * Queued documents are sent when the session changes if this page is the working page; otherwise a
 * flag defers the send to the next OnAppearing.
 */
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.WebServices.Interfaces;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Interfaces;
using System.Diagnostics.Contracts;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Delivery.Objects;
using Xamarin.Essentials;

namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPage : VelroDexContentPageWithStatusBar, IMainMenu
    {
        /// <summary>
        /// Padding placed on both sides of the "En route to stop" toast text.
        /// </summary>
        const string TAB_SPACE = "      ";

        /// <summary>
        /// Cast when the field is initialised, so the running Application must be a DeliveryApp or
        /// constructing the page throws InvalidCastException.
        /// </summary>
        private DeliveryApp app = (DeliveryApp) Xamarin.Forms.Application.Current;
        private VelroDexDeliveryLocalDB localDB;
        private const string RETURN_TO_BRANCH_MSG = "You've arrived back to the branch. This journey has ended";

        /// <summary>
        /// Set by OnSessionChanged when this page is not the working page; OnAppearing reads it,
        /// clears it and then sends, so one deferred send runs per flag.
        /// </summary>
        private bool sendOfflineDocumentsOnAppearing;

        /// <summary>
        /// Holds the driver's non-deleted journeys from the last fetch; each fetch in OnAppearing
        /// or OnStartJourneyClicked replaces the whole list.
        /// </summary>
        private List<MobileJourneyHeader> journeysAssignedToDriver = new List<MobileJourneyHeader>();

        IJourneyService journeyService;

        /// <summary>
        /// A new source is created on each start-journey click. The timePicker Cancelled and
        /// TimeChanged handlers complete it, and OnStartJourneyClicked awaits its task to get the
        /// chosen time.
        /// </summary>
        private TaskCompletionSource<DateTime?> completionSource;


        #region INITIALIZATION CODE
        public MainMenuPage()
        {
            InitializeComponent();

            localDB = new VelroDexDeliveryLocalDB();

            // Replaces any context already on DeliveryApp.Instance. Both journey buttons bind to
            // this new instance, so it must be assigned before the bindings below.
            DeliveryApp.Instance.JourneyAwareContext = new JourneyAwareBindingContext();
            startJourneyButton.BindingContext = DeliveryApp.Instance.JourneyAwareContext;
            journeyDetailsButton.BindingContext = DeliveryApp.Instance.JourneyAwareContext;

            journeyService = Session.GetService<IJourneyService>();
            // Each context update recomputes the journey button states. The send button is
            // recomputed asynchronously, so its state may settle after the other two.
            DeliveryApp.Instance.JourneyAwareContext.Updated += async (s, e) =>
            {
                startJourneyButton.IsEnabled = DeliveryApp.Instance.JourneyAwareContext.CanChangeStatus;
                journeyDetailsButton.IsEnabled = DeliveryApp.Instance.JourneyAwareContext.HasJourney;

                sendButton.IsEnabled = await HasUnsentDocuments();
            };

            Title = "VelroDex Delivery";

            startJourneyButton.Clicked += OnStartJourneyClicked;
            journeyDetailsButton.Clicked += OnJourneyDetailsClicked;
            signatureButton.Clicked += OnSignatureClicked;
            imageButton.Clicked += OnImageClicked;
            statusButton.Clicked += OnStatusButtonClicked;
            sendButton.Clicked += OnSendButtonClicked;

            // When connected, the constructor blocks on Wait until the remote settings load. The
            // start button is then enabled unconditionally; offline it depends on a stored
            // journey.
            if (Session.IsConnected)
            {
                app.LoadRemoteConfigurationSettings().Wait();
                startJourneyButton.IsEnabled = true;
            }
            else
            {
                startJourneyButton.IsEnabled = DeliveryApp.Instance.JourneyAwareContext.HasJourney;
            }

            // Setting a new context raises OnBindingContextChanged, which awaits SetStatusInfo.
            BindingContext = new object();

            // Cancelling the picker cancels the awaited task. The await in OnStartJourneyClicked
            // then throws TaskCanceledException, which that method catches to abandon the click.
            timePicker.Cancelled += (sc, evc) =>
            {
                try
                {
                    completionSource.TrySetCanceled();
                }
                catch (Exception ex)
                {
                    completionSource.SetException(ex);
                }
            };
            // Only the first completion counts: TrySetResult does nothing once the source already
            // has a result, so later time changes are ignored until a new source is created.
            timePicker.TimeChanged += (st, evt) =>
            {
                try
                {
                    completionSource.TrySetResult(((VelroDexTimePicker)st).DateTime);
                }
                catch (Exception ex)
                {
                    completionSource.SetException(ex);
                }
            };

            // Any network change re-evaluates whether the start button is enabled and what its
            // text is.
            Connectivity.ConnectivityChanged += (s, e) => ValidateStartOrEditJourney();

            // The handler is also invoked once right away, so the session state at construction is
            // handled like a later change: send now, or defer to OnAppearing.
            Session.ConnectionChanged += OnSessionChanged;
            OnSessionChanged(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Runs the refresh sequence while the processing overlay is shown: button states, layout,
        /// menu, any deferred send of queued documents, then the one-time offer of today's
        /// journeys.
        /// </summary>
        protected override async void OnAppearing()
        {
            await SetProcessingAsync(true);

            timePicker.IsEnabled = false;

            bool hasUnsentDocuments = await HasUnsentDocuments();
            sendButton.IsEnabled = hasUnsentDocuments;
            // The context is refreshed only when there are no unsent journey stops; UnsentJourneys
            // blocks on the database query to decide.
            if (!UnsentJourneys)
            {
                DeliveryApp.Instance.JourneyAwareContext.Update();
            }

            // Equal width and height count as vertical. For example, 800x480 gives Horizontal and
            // 480x800 gives Vertical.
            StackOrientation orientation = this.Width > this.Height ? StackOrientation.Horizontal : StackOrientation.Vertical;
            UpdateButtonsOrientation(orientation);

            base.OnAppearing();

            app.RefreshApplicationMenu();            
            ValidateStartOrEditJourney();

            // Decided before the deferred send runs. The page is offered only when no journey is
            // stored locally and the app flag is still set.
            var showTodaysPage = !await localDB.HasJourneys() && app.ShowTodaysJourneyPage;

            // The flag is cleared before the send is awaited, so a session change during the send
            // sets it again and is not lost.
            if (sendOfflineDocumentsOnAppearing)
            {
                sendOfflineDocumentsOnAppearing = false;
                await SendOfflineDocuments();
            }

            if (showTodaysPage)
            {
                try
                {
                    var driverJourneys = await journeyService.GetMobileJourneyByUserId(Session.UserID);
                    // The service result is cast to List, and deleted journeys are dropped. A
                    // failed cast or call is caught below like any other error.
                    journeysAssignedToDriver = ((List<MobileJourneyHeader>)driverJourneys).Where(j => !j.Deleted).ToList();
                    if (journeysAssignedToDriver.Any())
                    {
                        await PushOnNavigation(new TodaysJourneysPage(journeysAssignedToDriver));
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while fetching journeys or navigating is swallowed here, and the
                    // menu stays on screen.
                    Contract.Ensures(ex != null);
                }
                finally
                {
                    // Cleared on success and on failure, so today's journeys are offered at most
                    // once each time the app sets the flag.
                    app.ShowTodaysJourneyPage = false;
                }
            }


            await SetProcessingAsync(false);
        }

        #region EVENT HANDLERS
        /// <summary>
        /// With no stored journey, opens StartJourneyPage, or TodaysJourneysPage when the driver
        /// has assigned journeys. With a stored journey, asks for an arrival or departure time for
        /// the current stop and records it. A return-to-branch arrival or any departure is saved
        /// directly without leaving the menu.
        /// </summary>
        private async void OnStartJourneyClicked(object sender, EventArgs e)
        {
            try
            {
                // A fresh source per click, so a time or cancellation left over from an earlier
                // picker session cannot satisfy this await.
                completionSource = new TaskCompletionSource<DateTime?>();

                bool hasJourneys = await localDB.HasJourneys();

                var currentStop = DeliveryApp.Instance.JourneyAwareContext?.CurrentJourneyStop;
                var currentJourney = DeliveryApp.Instance.JourneyAwareContext?.GetCurrentJourney();

                VelroDexContentPage nextPage;
                if (hasJourneys)
                {
                    nextPage = new ArriveDepartPage(DeliveryApp.Instance.JourneyAwareContext);
                    timePicker.IsEnabled = true;

                    // A stop already marked Arrived is asking for its departure; any other status
                    // asks for its arrival.
                    string arriveDepart = currentStop.Status == MobileJourneyStopStatus.Arrived ? "departure" : "arrival";

                    timePicker.AlertTitle = $"Confirm {arriveDepart} time";
                    timePicker.Time = DateTime.Now.TimeOfDay;                    
                    // The limit is reset on every click and set only when the reference time is
                    // today. For example, an arrival at 09:15 today blocks departures before
                    // 09:15; an arrival yesterday sets no limit.
                    timePicker.LowerLimit = null;
                    if (currentStop.HasArrived)
                    {
                        if (currentStop.ActualArrivalTime.Value.Date == DateTime.Today)
                        {
                            timePicker.LowerLimit = currentStop.ActualArrivalTime.Value.TimeOfDay;
                            timePicker.LowerLimitWarningText = "Your departure time must be later than your arrival time which was ";
                        }
                    }
                    else
                    {
                        // The previous stop is found by number. For current stop 3, stop 2's
                        // departure becomes the lower bound for the arrival time, if it has one
                        // and it was today.
                        var previousStop = currentJourney.JourneyStops
                            .FirstOrDefault(j => j.StopNumber == currentStop.StopNumber - 1);
                        if(previousStop != null)
                        {
                            if (previousStop.ActualDepartureTime.HasValue)
                            {
                                if(previousStop.ActualDepartureTime.Value.Date == DateTime.Today)
                                {
                                    timePicker.LowerLimit = previousStop.ActualDepartureTime.Value.TimeOfDay;
                                    timePicker.LowerLimitWarningText = "Your arrival time must be later than your last departure time which was ";
                                }
                            }
                        }
                    }

                    ProcessingText = "Time Entry...";
                    timePicker.OpenPickerDialog();
                    // Waits for the picker. On cancel this throws, and control jumps to the
                    // TaskCanceledException catch and then the finally.
                    DateTime? time = await completionSource.Task;
                    ProcessingText = "Loading...";

                    // Only Planned and Arrived are handled here. Any other status skips to the
                    // push below, with the ArriveDepartPage time left unset.
                    switch (currentStop.Status)
                    {
                        case MobileJourneyStopStatus.Planned:
                            {
                                // Arriving back at the branch ends the journey here. The arrival
                                // time is saved with documents sent, a success toast is shown,
                                // details are disabled, and the method returns without opening
                                // ArriveDepartPage.
                                if (currentStop.IsReturnToBranchStop)
                                {
                                    currentStop.ActualArrivalTime = time;
                                    int journeyNumber = DeliveryApp.Instance.JourneyAwareContext.GetCurrentJourney().JourneyNumber;
                                    await DeliveryApp.Instance.JourneyAwareContext.UpdateStop(journeyNumber.ToString(), currentStop, sendDocuments: true);

                                    await Alert.DisplayToastMessage(RETURN_TO_BRANCH_MSG, false, ToastType.Success);

                                    journeyDetailsButton.IsEnabled = false;
                                    
                                    try
                                    {
                                        await SetProcessingAsync(false);
                                        // Shrinks the button to 90% and back over 100 ms each as a
                                        // visual pulse. If the animation throws
                                        // InvalidOperationException, the scale is set straight
                                        // back to 1.
                                        await startJourneyButton.ScaleTo(0.9, 100);
                                        await startJourneyButton.ScaleTo(1, 100);
                                    }
                                    catch (InvalidOperationException ioex)
                                    {                                        
                                        startJourneyButton.Scale = 1;
                                    }
                                    // Refreshes the context so the button states match the ended
                                    // journey.
                                    DeliveryApp.Instance.JourneyAwareContext.Update();
                                    return;
                                }

                                // For a normal planned stop, the picked time is handed to
                                // ArriveDepartPage, which is pushed after the switch.
                                if (nextPage is ArriveDepartPage arriveDepartPage)
                                    arriveDepartPage.ArrivalDepartureTime = time;

                                break;
                            }
                        case MobileJourneyStopStatus.Arrived:
                            {
                                // A departure is saved straight away with documents sent, and the
                                // menu stays in place instead of opening ArriveDepartPage.
                                currentStop.ActualDepartureTime = time;

                                int journeyNumber = DeliveryApp.Instance.JourneyAwareContext.GetCurrentJourney().JourneyNumber;
                                await DeliveryApp.Instance.JourneyAwareContext.UpdateStop(journeyNumber.ToString(), currentStop, sendDocuments: true);
                                // Read after UpdateStop. A non-null stop gives the "En route"
                                // toast with its display number; null gives the journey-completed
                                // toast.
                                var nextStop = DeliveryApp.Instance.JourneyAwareContext.CurrentJourneyStop;
                                await Alert.DisplayToastMessage(nextStop != null ?
                                                                $"{TAB_SPACE}En route to stop {nextStop.DisplayStopNumber}{TAB_SPACE}" :
                                                                $"{DeliveryApp.Instance.JourneyNaming} {journeyNumber} has been completed ");

                                try
                                {
                                    await SetProcessingAsync(false);
                                    await startJourneyButton.ScaleTo(0.9, 100);
                                    await startJourneyButton.ScaleTo(1, 100);
                                }
                                catch (InvalidOperationException ioex)
                                {                                    
                                    startJourneyButton.Scale = 1;
                                }

                                return;
                            }
                    }
                }
                else
                {
                    // No stored journey: the default next page is StartJourneyPage.
                    nextPage = new StartJourneyPage();

                    // Only when journey-aware mode and the standalone planner are both on does the
                    // driver's journey list replace the start page, and only if it contains a
                    // non-deleted journey.
                    if (app.AllowJourneyAware && app.IsStandaloneJourneyPlannerFunctionality)
                    {
                        var driverJourneys = await journeyService.GetMobileJourneyByUserId(Session.UserID);
                        journeysAssignedToDriver = ((List<MobileJourneyHeader>)driverJourneys).Where(j => !j.Deleted).ToList();
                        if (journeysAssignedToDriver.Any())
                        {
                            nextPage = new TodaysJourneysPage(journeysAssignedToDriver);
                        }
                    }
                }

                await PushOnNavigation(nextPage);
            }
            catch (TaskCanceledException tce)
            {
                // Catching exception when user cancel time picker controll
                return;
            }
            finally
            {
                // Runs on every exit, including the early returns and a cancelled picker: it
                // restores the button text, details state and processing text, then hides the
                // processing overlay.
                startJourneyButton.Text = DeliveryApp.Instance.JourneyAwareContext.StartJourney;
                journeyDetailsButton.IsEnabled = DeliveryApp.Instance.JourneyAwareContext.HasJourney;
                ProcessingText = "Loading...";
                await SetProcessingAsync(false);
            }
        }        

        /// <summary>
        /// Opens the current/completed journey tabs; the page title is taken from the first tab.
        /// The finally clears the processing state whether or not the push succeeds.
        /// </summary>
        private async void OnJourneyDetailsClicked(object sender, EventArgs e)
        {
            try
            { 
            var nextPage = new CurrentCompletedTabbedPage(DeliveryApp.Instance.JourneyAwareContext);
            nextPage.Title = nextPage.Children.First().Title;
            await PushOnNavigation(nextPage);
            }
            finally
            {
                await SetProcessingAsync(false);
            }
            
        }

        /// <summary>
        /// Turns on processing before pushing the status page; this handler does not turn it off.
        /// </summary>
        private async void OnStatusButtonClicked(object sender, EventArgs e)
        {

            await SetProcessingAsync(true);
            await PushOnNavigation(new ChangeStatusLayoutPage());
        }

        /// <summary>
        /// On a navigation failure, processing is turned off before the error is shown, so the
        /// overlay does not cover the alert.
        /// </summary>
        private async void OnImageClicked(object sender, EventArgs args)

        {
            await SetProcessingAsync(true); 
            try
            {
               
                await PushOnNavigation(new ImageLoadLayoutPage());
            }
            catch (Exception e)
            {
                await SetProcessingAsync(false);
                await Alert.DisplayExceptionMessage("Error", e, "OK");
            }
        }

        /// <summary>
        /// The attribute lists the permissions this handler needs. GetDeniedPermissions looks them
        /// up through nameof on this method, which keeps the lookup tied to the attribute if the
        /// method is renamed.
        /// </summary>
        [Permission(PermissionsEnum.Storage)]
        public async void OnSignatureClicked(object sender, EventArgs args)
        {
            await SetProcessingAsync(true);
            try
            {
                var permissions = new List<string>();
                permissions = await VelroDexApplication.GetDeniedPermissions(this.GetType(), nameof(OnSignatureClicked)); ;
                // Denied permissions are only reported in an alert posted to the main thread.
                // Navigation to the signature page continues either way.
                if (permissions.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(async () => await Alert.DisplayPermissionsMessage(permissions, "OK"));
                }
                await PushOnNavigation(new SignatureCaptureLayoutPage());
            }
            catch (Exception e)
            {
                await SetProcessingAsync(false);
                await Alert.DisplayExceptionMessage("Error", e, "OK");
            }
        }

        /// <summary>
        /// Finds the master/detail page differently per platform. When connected, it sends the
        /// queued documents and updates the send button; when offline, it shows LogonScreen in the
        /// detail area instead.
        /// </summary>
        private async void OnSendButtonClicked(object sender, EventArgs args)
        {
            MasterDetailMenuPage masterDetail;

            if (Device.RuntimePlatform == Device.iOS)
            {
                // The master/detail is the main page of the app.
                masterDetail = (MasterDetailMenuPage)Xamarin.Forms.Application.Current.MainPage;
                await SetProcessingAsync(true);

                if (Session.IsConnected)
                {
                    sendButton.IsEnabled = await SendDocuments();
                }
                else
                {
                    var logonScreen = new LogonScreen();
                    await masterDetail.PushDetail(logonScreen, false);
                }
            }
            else
            {
                // The master/detail is the current page of the Navigation page
                var navigationPage = Xamarin.Forms.Application.Current.MainPage as NavigationPage;
                masterDetail = navigationPage.CurrentPage as MasterDetailMenuPage;
                await SetProcessingAsync(true);
                if (Session.IsConnected)
                {
                    await SendDocuments();
                    sendButton.IsEnabled = await HasUnsentDocuments();
                }
                else
                {
                    var logonScreen = new LogonScreen();
                    await masterDetail.PushDetail(logonScreen, false);                    
                }                
            }
        }
        #endregion

        /// <summary>
        /// Blocks on the local database query through Result. A null result counts as no unsent
        /// journey stops.
        /// </summary>
        bool UnsentJourneys
        {
            get
            {
                var unsent = localDB.GetUnsentJourneyStops(DeliveryApp.Instance.LocalDatabaseName).Result;
                if (unsent == null)
                    return false;

                return unsent.Any();
            }
        }

        /// <summary>
        /// Sends now only when this page is the app's working page; otherwise sets the flag so
        /// OnAppearing sends later.
        /// </summary>
        private async void OnSessionChanged(object sender, EventArgs e)
        {
            if (app.WorkingPage == this)
            {
                await SendOfflineDocuments();
            }
            else
            {
                sendOfflineDocumentsOnAppearing = true;
            }
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            await SetStatusInfo();
        }

        /// <summary>
        /// When connected, enables the start button and, if anything is queued and the web service
        /// answers, sends it, refreshes the context and recomputes the send button. When offline,
        /// the start button follows HasJourney. Every exception is swallowed, so callers never see
        /// a send failure.
        /// </summary>
        private async Task SendOfflineDocuments()
        {
            try
            {
                if (Session.IsConnected)
                {
                    startJourneyButton.IsEnabled = true;
                    // The connection test runs only after local data confirms there is something
                    // to send.
                    if (await HasUnsentDocuments())
                    {
                        try
                        {
                            if (await ConfirmWebServiceConnection())
                            {
                                await SendDocuments();

                                DeliveryApp.Instance.JourneyAwareContext.Update();

                                sendButton.IsEnabled = await HasUnsentDocuments();
                            }
                        }
                        catch (Exception ex)
                        {
                            Contract.Ensures(ex != null);
                        }
                    }
                }
                else
                {
                    startJourneyButton.IsEnabled = DeliveryApp.Instance.JourneyAwareContext.HasJourney;
                }
            }
            catch (Exception ex)
            {
                Contract.Ensures(ex != null);
            }
        }

        /// <summary>
        /// Splits the outer stack's current size evenly among the buttons in stack0, stack1 and
        /// stack2, using row and column counts chosen by orientation and journey-aware mode.
        /// </summary>
        private void UpdateButtonsOrientation(StackOrientation orientation)
        {
            outerStack.Orientation = orientation;

            // The expression evaluates to: journey-aware horizontal 2, vertical 3 * 2 = 6;
            // otherwise horizontal 2, vertical 2 * 2 = 4. For example, a journey-aware vertical
            // stack 600 high gives buttons 100 high.
            int lines = DeliveryApp.Instance.AllowJourneyAware ?
                                                    orientation == StackOrientation.Horizontal ? 2 : 3 * 2 // When horizontal: 2 lines needed to add 6 items 
                                                                                                           //When vertical: 3 lines for 6 items
                                                    :
                                                    orientation == StackOrientation.Horizontal ? 2 : 2 * 2; // When horizontal: 2 lines needed to add 4 items 
                                                                                                            // When vertical: 2 lines needed to add 4 items 
            var dblButtonHeight = outerStack.Height / lines;
            // Journey-aware horizontal uses 3 columns, other horizontal layouts use 2, and
            // vertical uses 1. For example, a horizontal journey-aware stack 900 wide gives
            // buttons 300 wide.
            int columns = DeliveryApp.Instance.AllowJourneyAware ?
                                                    orientation == StackOrientation.Horizontal ? 3 : 1 // When horizontal: 3 items per row 
                                                                                                       //When vertical: 1 item per row
                                                    :
                                                    orientation == StackOrientation.Horizontal ? 2 : 1; // When horizontal: 2 items per row 
                                                                                                        // When vertical: 1 item per row 
            var dblButtonWidth = outerStack.Width / columns;

            // Every child of each row stack gets the same size request, whether or not the child
            // is visible.
            AdjustChildrenHeight(stack0, dblButtonHeight);
            AdjustChildrenHeight(stack1, dblButtonHeight);
            AdjustChildrenHeight(stack2, dblButtonHeight);

            AdjustChildrenWidth(stack0, dblButtonWidth);
            AdjustChildrenWidth(stack1, dblButtonWidth);
            AdjustChildrenWidth(stack2, dblButtonWidth);
        }

        /// <summary>
        /// Rotating the device re-runs the button sizing with the new orientation from the event
        /// args.
        /// </summary>
        protected override void OnOrientationChanged(object sender, OrientationChangedEventArgs args)
        {
            base.OnOrientationChanged(sender, args);

            UpdateButtonsOrientation(args.Orientation);
        }

        /// <summary>
        /// Sets the start button's enabled state and text, the details button's state, and the
        /// visibility of the journey row.
        /// </summary>
        private void ValidateStartOrEditJourney()
        {
            // When connected, start is allowed with a stored journey or any network access. A null
            // Session counts as offline.
            if (Session?.IsConnected ?? false)
            {
                startJourneyButton.IsEnabled = (DeliveryApp.Instance.JourneyAwareContext?.HasJourney ?? false) ||
                                               Connectivity.NetworkAccess != NetworkAccess.None;
            }
            else
            {
                // When offline, start needs a stored journey and a current stop that is not a
                // return-to-branch stop already arrived at. A null current stop disables the
                // button.
                var nextStop = DeliveryApp.Instance.JourneyAwareContext?.CurrentJourneyStop;
                var canStop = nextStop != null && (!(nextStop.IsReturnToBranchStop && nextStop.HasArrived)); 
                
                startJourneyButton.IsEnabled = (DeliveryApp.Instance.JourneyAwareContext?.HasJourney ?? false) && canStop;
            }

            startJourneyButton.Text = DeliveryApp.Instance.JourneyAwareContext?.StartJourney;
            journeyDetailsButton.IsEnabled = DeliveryApp.Instance.JourneyAwareContext?.HasJourney ?? false;

            // The journey row and both journey buttons are hidden unless journey-aware mode is on.
            stack0.IsVisible = DeliveryApp.Instance.AllowJourneyAware;
            startJourneyButton.IsVisible = DeliveryApp.Instance.AllowJourneyAware;
            journeyDetailsButton.IsVisible = DeliveryApp.Instance.AllowJourneyAware;
        }

        private async Task SetStatusInfo()
        {
            string status = string.Empty;
        }

        /// <summary>
        /// Tests the app's configured web service URL with its timeout; the result decides whether
        /// queued documents are sent.
        /// </summary>
        private async Task<bool> ConfirmWebServiceConnection()
        {
            return await this.Session.TestWebServiceConnection(app.WebServiceUrl, app.Wstimeout);
        }

        /// <summary>
        /// Runs on a thread pool thread with its own database instance and blocks on the async
        /// queries there. It returns true if any of four queues has an item: images outside
        /// journeys, orders, order locations, or unsent journey stops. A null query result counts
        /// as empty.
        /// </summary>
        private async Task<bool> HasUnsentDocuments()
        {
            return await Task.Run(() =>
            {
                var db = new VelroDexDeliveryLocalDB();

                string localDBName = Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName;

                // Nothing is queued only when all four checks are false; any single item makes the
                // send button active.
                var hasImages = db.GetAllImagesNotInJourneys(localDBName)?.Any() ?? false;
                var hasStatuses = db.GetAllOrders(localDBName).Result?.Any() ?? false;
                var hasPo = db.GetAllOrderLocations(localDBName)?.Any() ?? false;
                var hasStops = db.GetUnsentJourneyStops(localDBName).Result?.Any() ?? false;

                return hasImages || hasStatuses || hasPo || hasStops;
            });
        }

        /// <summary>
        /// Sends every queued item through SendAll, passing this page, and returns whether anything
        /// is still unsent afterwards. The whole body runs inside Task.Run.
        /// </summary>
        private Task<bool> SendDocuments()
        {
            return Task.Run(async () =>
            {
                var errorInfo = await SendImageStatusLocation.SendAll(this);

                // Processing is turned on again after SendAll, so the overlay covers building the
                // error page.
                await SetProcessingAsync(true);
                var errorsPage = new SendDocsMessageLayoutPage(errorInfo?.Item1, errorInfo?.Item2);

                // When the send reported errors, the error page is pushed on the main thread. The
                // source blocks this task until the push and the processing reset finish, or
                // rethrows the navigation failure.
                if (errorsPage.HasErrors)
                {
                    var taskCompletionSource = new TaskCompletionSource<bool>();
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            await PushOnNavigation(errorsPage);
                            await SetProcessingAsync(false);
                            taskCompletionSource.SetResult(true);
                        }
                        catch (Exception ex)
                        {
                            taskCompletionSource.SetException(ex);
                        }
                    });
                    await taskCompletionSource.Task;
                }

                // Re-checks the queues after sending, so the result reflects items that failed and
                // are still stored.
                bool result = await HasUnsentDocuments();
                await SetProcessingAsync(false);

                return result;
            });
        }

        /// <summary>
        /// Sets the same height request on every child of the container; the width helper below
        /// does the same for width.
        /// </summary>
        private void AdjustChildrenHeight(StackLayout container, double height)
        {
            foreach (var child in container.Children)
            {
                child.HeightRequest = height;
            }
        }

        private void AdjustChildrenWidth(StackLayout container, double width)
        {
            foreach (var child in container.Children)
            {
                child.WidthRequest = width;
            }
        }

        /// <summary>
        /// Reads the file version of the assembly that holds the app's type, on a thread pool
        /// thread.
        /// </summary>
        public Task<string> GetVersion()
        {
            return Task.Run(() =>
            {
                var assembly = app.GetType().GetTypeInfo().Assembly;
                return AssemblyHelper.GetFileVersion(assembly);
            });
        }

        /// <summary>
        /// The setter stores the value and then shows or hides the progress overlay through
        /// LoadingProgressBar.
        /// </summary>
        [Obsolete("Use ShowProgressBarAsync instead")]
        public bool ShowProgressBar {
            get
            {
                return (bool)GetValue(ShowProgressBarProperty);
            }
            set
            {
                SetValue(ShowProgressBarProperty, value);
                LoadingProgressBar(value);
            }
        }

        /// <summary>
        /// Registered with ContentPage as the declaring type, a default of false and one-way
        /// binding; Init rebinds it two-way.
        /// </summary>
        public static BindableProperty ShowProgressBarProperty =
        BindableProperty.Create("ShowProgressBar", typeof(bool), typeof(ContentPage), false, BindingMode.OneWay);

        /// <summary>
        /// val is a fraction of 1. For example, val 0.375 with docCurrent 3 and docTotal 8 animates
        /// the bar over 250 ms to 37.5% and shows "37.50 %" and "3 / 8 ". Everything runs on the
        /// main thread.
        /// </summary>
        [Obsolete("Use UpdateProgressBarAsync instead")]
        public void UpdateProgressBar(double val, int docCurrent, int docTotal)
        {            
            Device.BeginInvokeOnMainThread(async () =>
            {
                await progressBar.ProgressTo(val, 250, Easing.Linear);
                var tmp = val * 100;
                progressBarPercentage.Text = String.Format("{0:0.00} %", tmp);
                progressBarCount.Text = String.Format("{0} / {1} ", docCurrent, docTotal);
            });
        }

        /// <summary>
        /// On the main thread, swaps the overlay between the progress layout and the plain shadow
        /// layout, and shows or hides the progress bar parts together with the busy content.
        /// </summary>
        [Obsolete("Use LoadingProgressBarAsync instead")]
        void LoadingProgressBar(bool value)
        {
            Device.BeginInvokeOnMainThread(() =>
            {                
                // true shows the progress layout at scale 0.8 and opacity 0; false shows
                // shadowLayout at full scale and opacity and hides the overlay. The bar restarts
                // at 0.02 either way.
                overlayView.Content = value ? progressLayout : shadowLayout;
                progressBar.Progress = 0.02;
                overlayView.Content.Scale = value ? 0.8 : 1;
                overlayView.Content.Opacity = value ? 0 : 1;
                overlayView.IsVisible = value;
                progressBar.IsVisible = value;
                progressBar.IsEnabled = value;
                progressBarTitle.IsVisible = value;
                progressBarPercentage.IsVisible = value;
                progressBarCount.IsVisible = value;

                ShowBusyContent(value);
            });
        }

        /// <summary>
        /// Builds the progress overlay: a title, the bar, and a one-row grid with the percentage in
        /// the left column and the count in the right. LoadingProgressBar and UpdateProgressBar
        /// need these controls to exist.
        /// </summary>
        [Obsolete("Do not use this method.")]
        protected override void Init()
        {
            base.Init();
            this.progressLayout = new ShadowLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 1,
                Padding = VelroDexContentPage.OVERLAY_CONTENT_PADDING,
                VerticalOptions = LayoutOptions.Center
            };

            this.progressBarTitle = new Label();
            this.progressBarPercentage = new Label();
            this.progressBarCount = new Label();

            this.progressBar = new ProgressBar
            {
                Progress = 0,
                IsVisible = false,
                IsEnabled = false,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            this.progressBarTitle = new Label
            {
                FontSize = 18,
                IsVisible = false,
                Text = " Sending...",
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.White
            };

            this.progressBarPercentage = new Label
            {
                FontSize = 16,
                IsVisible = false,                
                Text = "",
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.White
            };

            this.progressBarCount = new Label
            {
                FontSize = 16,
                IsVisible = false,
                Text = "",
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.End
            };

            this.progressBarGrid = new Grid
            {
                IsVisible = true
            };
            // One auto-height row and two equal star columns, so the percentage and the count each
            // take half the width.
            this.progressBarGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            this.progressBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            this.progressBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });            
            this.progressBarGrid.Children.Add(this.progressBarPercentage, 0, 0);
            this.progressBarGrid.Children.Add(this.progressBarCount, 1, 0);

            this.progressLayout.Children.Add(this.progressBarTitle);
            this.progressLayout.Children.Add(this.progressBar);
            this.progressLayout.Children.Add(this.progressBarGrid);

            // Binds ShowProgressBar two-way to a property of the same name on the binding context.
            SetBinding(ShowProgressBarProperty, ShowProgressBarProperty.PropertyName, BindingMode.TwoWay);
        }

        private ShadowLayout progressLayout;
        private Label progressBarTitle;
        private Label progressBarPercentage;
        private Label progressBarCount;
        private ProgressBar progressBar;
        private Grid progressBarGrid;

        /// <summary>
        /// Returns the page title, read on a thread pool thread.
        /// </summary>
        public Task<string> GetPageName()
        {
            return Task.Run(() =>
            {
                return this.Title;
            });
        }

    }
}
