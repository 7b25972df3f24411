/*
 * Records a delivery location for an order number, either creating it from the device's current
 * position or editing one that was already stored. The parameterless constructor wires up the
 * entry, the buttons and the location-monitor events. The context constructor chains to it, then
 * switches to update mode and pins the stored coordinates. OnAppearing re-subscribes the monitor
 * handlers and starts the monitor, and OnDisappearing stops it. On Set, update mode changes the
 * local database, while create mode sends the location to a remote service and falls back to a
 * local store on network or timeout errors; the app's shared DocumentType and DocumentNumber
 * follow the entry text throughout.
 */
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Delivery.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Brironix.VelroDex.Delivery.UI
{
  public partial class SetLocationLayoutPage : VelrodexDeliveryOrderPage
  {
    private ISession session;
    private ILocationServicesMonitor locationServicesMonitor;
	private IBarCode dependencyBarcode;

    /// <summary>
    /// Radius in meters of the region shown around a pinned or current position.
    /// </summary>
    private const double MAP_RADIUS = 100;
    
    /// <summary>
    /// Captured from the entry in OnAppearing while in update mode, and compared on Set to choose
    /// between renumbering and rewriting coordinates.
    /// </summary>
    private int originalOrderNumber;

    protected override string DocumentID
    {
      get { return OrderNumberStatus.Text; }
      }

    protected override DocumentType DocumentTypeID
    {
      get { return DocumentType.Order; }
      }
    public SetLocationLayoutPage(object context) : this()
    {
      // The parameterless constructor has already run, so the controls and monitor subscriptions
      // exist before update mode is switched on here.
      BindingContext = context;
      // In update mode both permission checks pass without asking the monitor, and location and
      // signal-loss events are ignored, so the pinned stored position stays on screen.
      IsUpdate = true;
      frameEntry.IsVisible = false;
      Title = "Edit Location";
      ScanButton.IsEnabled = false;
      MapStackLayout.IsEnabled = false;

      //Get Update Location
      if(BindingContext != null)
      {
        double latitude;
        // Column01Val is read as latitude and Column02Val as longitude; a null column parses "0"
        // and unparsable text leaves 0, so a null latitude with "12.5" longitude pins (0, 12.5).
        string latitudeString = ((dynamic)BindingContext).Column01Val?.ToString();

        string longitudeString = ((dynamic)BindingContext).Column02Val?.ToString();
        double longitude;
        double.TryParse(latitudeString ?? "0", out latitude);
        double.TryParse((longitudeString is null ? "0" : longitudeString), out longitude);

        Position myPosition = new Position(latitude, longitude);

        var mapPin = new Pin
        {
          Type = PinType.Place,
          Position = myPosition,
          Label = "Delivery location"
        };

        // Clearing first leaves exactly one pin on the map.
        myMap.Pins.Clear();
        myMap.Pins.Add(mapPin);

        myMap.MoveToRegion(MapSpan.FromCenterAndRadius(myPosition, Distance.FromMeters(MAP_RADIUS)));
      }
    }

    /// <summary>
    /// The field initializer runs before the constructor body, so app is already set when the
    /// session is read; the cast fails if the current application is not a DeliveryApp.
    /// </summary>
    private DeliveryApp app = (DeliveryApp)Xamarin.Forms.Application.Current;

    /// <summary>
    /// Constructor
    /// </summary>
    public SetLocationLayoutPage()
    {
      InitializeComponent();
      CancelButton.IsEnabled = true;
      Processing = false;
      Title = "Set Location";

      session = app.GetSession();

      OrderNumberStatus.TextChanged += OnOrderNumberStatusTextChanged;
      OrderNumberStatus.Completed += OnOrderNumberStatusCompleted;
      OrderNumberStatus.Placeholder = app.EnableStandaloneJourneyPlannerFunctionality ? $"{app.AdvancedOptions.ExternalDocumentNaming} number" : "Order Number";

      ScanButton.Clicked += OnScanButtonClicked;
      SetButton.Clicked += OnSetButtonClicked;
      CancelButton.Clicked += OnCancelButtonClicked;

      myMap.IsShowingUser = false;

      dependencyBarcode = DependencyService.Get<IBarCode>();

      // The entry is prefilled only when clearing after send is off, the stored number is positive
      // and the stored type is Order. Because TextChanged was subscribed above, a non-empty value
      // here also runs the text-changed handler.
      OrderNumberStatus.Text = (!app.ClearTransactionNumAfterSend && app.DocumentNumber > 0 && app.DocumentType == Convert.ToInt32(DocumentType.Order)) ? app.DocumentNumber.ToString() : string.Empty;

      locationServicesMonitor = DependencyService.Get<ILocationServicesMonitor>();
      // OnAppearing detaches and re-adds these same handlers, so they stay subscribed once rather
      // than twice.
      locationServicesMonitor.LocationChanged += OnLocationChanged;
      locationServicesMonitor.LocationServicesDisabled += OnLocationServicesDisabled;
      locationServicesMonitor.GpsSignalLost += OnGpsSignalLost;
      locationServicesMonitor.AuthorizationDenied += OnAuthorizationDenied;
      locationServicesMonitor.GpsNotDetected += OnGpsNotDetected;
      OrderNumberStatus.InstantSoftKeyboard = false;
      orderNumberEntry = OrderNumberStatus;
    }

    private void OnOrderNumberStatusCompleted(object sender, EventArgs e)
    {
      // Empty text is skipped, so committing a blank entry leaves the shared document state alone.
      if (!string.IsNullOrEmpty(OrderNumberStatus.Text))
      {
        ParseEnteredText(OrderNumberStatus.Text, out bool merged, out int orderNumb);
        SaveDocumentTypeAndNumber(merged, orderNumb);

        if (Device.RuntimePlatform == Device.Android)
        {
          OrderNumberStatus.SelectAllText();
        }
      }
    }

    private void OnOrderNumberStatusTextChanged(object sender, TextChangedEventArgs e)
    {
      // Runs on every keystroke; a merged result is stored only while clearing after send is off,
      // and otherwise just DocumentNumber is reset to -1, with DocumentType left unchanged.
      ParseEnteredText(e.NewTextValue, out bool merged, out int orderNumb);

      if (merged && !app.ClearTransactionNumAfterSend)
      {
        app.DocumentType = Convert.ToInt32(DocumentType.Order);
        app.DocumentNumber = orderNumb;
      }
      else
      {
        app.ExecuteIfClearTransactionIsAllowed(() =>
        {
          app.DocumentNumber = -1;
        });
      }
    }

    private async Task<bool> CheckForServicesStatus()
    {
      bool hasLocationServices;
      // Android asks for permission before the services setting, and other platforms do the
      // reverse; the second check runs only if the first passed, so at most one alert appears.
      if (Device.RuntimePlatform == Device.Android)
      {
        hasLocationServices = await CheckPermissions();
        if (hasLocationServices)
        {
          hasLocationServices = await CheckLocationServices();
        }

        return hasLocationServices;
      }

      hasLocationServices = await CheckLocationServices();
      if (hasLocationServices)
      {
        hasLocationServices = await CheckPermissions();
      }

      return hasLocationServices;
    }

    private async Task<bool> CheckLocationServices()
    {
      // The alert and the false result occur only outside update mode.
      if (!IsUpdate && !locationServicesMonitor.AreLocationServicesEnabled)
      {
        await Alert.DisplayCustomAlert("Please enable Location Services in this device", "OK");
        return false;
      }

      return true;
    }

    private async Task<bool> CheckPermissions()
    {
      if (!IsUpdate && !locationServicesMonitor.HasLocationPermission)
      {
        await Alert.DisplayCustomAlert($"VelroDex Delivery requires permission to access device’s location services", "OK");
        return false;
      }
      return true;
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();

      if (Device.RuntimePlatform == Device.iOS)
      {
        OrderNumberStatus.SelectAllOnFocus(true);
      }
      // Detaching before re-adding keeps each handler subscribed once across repeated appearances.
      DetachMonitorHandlers();
      locationServicesMonitor.LocationChanged += OnLocationChanged;
      locationServicesMonitor.LocationServicesDisabled += OnLocationServicesDisabled;
      locationServicesMonitor.GpsSignalLost += OnGpsSignalLost;
      locationServicesMonitor.AuthorizationDenied += OnAuthorizationDenied;
      locationServicesMonitor.GpsNotDetected += OnGpsNotDetected;
      locationServicesMonitor.Start();

      if (IsUpdate)
      {
        // The merged flag is discarded; only the number is kept as the baseline for Set.
        ParseEnteredText(OrderNumberStatus.Text, out bool merged, out originalOrderNumber);
      }
    }

    protected override void OnDisappearing()
    {
      // The monitor is stopped before its handlers are detached.
      locationServicesMonitor.Stop();
      DetachMonitorHandlers();
      base.OnDisappearing();
    }

    private void DetachMonitorHandlers()
    {
      locationServicesMonitor.LocationChanged -= OnLocationChanged;
      locationServicesMonitor.LocationServicesDisabled -= OnLocationServicesDisabled;
      locationServicesMonitor.GpsSignalLost -= OnGpsSignalLost;
      locationServicesMonitor.AuthorizationDenied -= OnAuthorizationDenied;
      locationServicesMonitor.GpsNotDetected -= OnGpsNotDetected;
    }

    private async void OnSetButtonClicked(object sender, System.EventArgs args)
    {
      // A failed check resets the processing state before returning.
      if (!await CheckForServicesStatus())
      {
        await SetProcessingAsync(false);
        return;
      }

      ParseEnteredText(OrderNumberStatus.Text, out bool merged, out int orderNumber);
      if (merged)
      {
        app.DocumentNumber = orderNumber;
        app.DocumentType = Convert.ToInt32(DocumentType.Order);

        // Without a position fix, a fixed fallback coordinate is stored.
        ICoordinate coordinates = locationServicesMonitor.GetLocation() ?? Coordinate.BrironixCoordinate;

        if (IsUpdate)
        {
          var savedDB = new VelroDexDeliveryLocalDB();
          bool isUpdated = false;
          // When the number was changed, only the order number is rewritten in this branch and the
          // coordinates are not passed. The baseline is then moved forward, so a second Set with
          // the same number updates the coordinates.
          if (orderNumber != originalOrderNumber)
          {
            isUpdated = await savedDB.UpdateOrderNumberAtOrderLocation(Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName, originalOrderNumber, orderNumber, Convert.ToInt32(DocumentType.Order));
            originalOrderNumber = orderNumber;
          }
          else
          {
            // The update counts as done when at least one row was affected.
            isUpdated = await savedDB.UpdateOrderLocation(new OrderLocation(orderNumber, coordinates.Latitude, coordinates.Longitude)) > 0;
          }

          if (isUpdated && !app.ClearTransactionNumAfterSend)
          {
            //Set document type and number to blank
            app.ExecuteIfClearTransactionIsAllowed(() =>
            {
              app.DocumentType = -1;
            });
            app.ExecuteIfClearTransactionIsAllowed(() =>
            {
              app.DocumentNumber = -1;
            });
          }

          // The page is popped whether or not the update succeeded.
          await PopOnNavigation(true);
        }
        else
        {
          IOrderConfirmation savedDB = session.GetService<IOrderConfirmation>();

          OrderLocation locationDelivery = new OrderLocation
          {
            OrderNumber = orderNumber,
            Latitude = coordinates.Latitude,
            Longitude = coordinates.Longitude

          };

          try
          {
              string responseString = await savedDB.AddLocationDelivery(app.ApplicationCode, session.AuthenticationToken, session.UserID, locationDelivery);
              // Any non-empty reply other than "OK", compared after trimming and upper-casing ("
              // ok " matches), becomes an InvalidOperationException handled below. A null or empty
              // reply neither throws nor clears the state, yet the page still pops.
              if (!string.IsNullOrEmpty(responseString) && responseString.Trim().ToUpper() != "OK")
              {
                  throw new InvalidOperationException(responseString);
              }

              if (responseString?.Trim().ToUpper() == "OK")
              {
                  //Set document type and number to blank
                  app.ExecuteIfClearTransactionIsAllowed(() => { app.DocumentType = -1; });
                  app.ExecuteIfClearTransactionIsAllowed(() => { app.DocumentNumber = -1; });
              }

              await SetProcessingAsync(false);
              await PopOnNavigation(true);
          }
          catch (Exception exc) when(exc is System.Net.WebException || exc is TimeoutException)
          {
              // Network and timeout failures save the same location through
              // OrderConfirmationLocalDB; an InvalidOperationException from that local save is
              // only shown as an alert.
              await Alert.DisplayCustomAlert(RESEND_IMAGE_STATUS_LOCATION_TITLE, RESEND_IMAGE_STATUS_LOCATION, "OK");
              IOrderConfirmation dbSavedResponse = new OrderConfirmationLocalDB(app.LocalDatabaseName);
                      
              try
              {
                  string responseString = await dbSavedResponse.AddLocationDelivery(app.ApplicationCode, session.AuthenticationToken, session.UserID, locationDelivery);
              }
              catch(InvalidOperationException ex)
              {
                  await Alert.DisplayCustomAlert(ex.Message, "OK");
              }

              await SetProcessingAsync(true);
              // The logoff and the reinitialisation of local services run off the UI thread while
              // the processing state is shown.
              await Task.Run(() =>
              {
                  session.Logoff(false, true);
                  session.InitializeLocalServices();
              });
              await SetProcessingAsync(false);
              await PopOnNavigation(true);
          }
          catch (InvalidOperationException exc)
          {
              // A rejected reply keeps the page open and selects the entry so the number can be
              // corrected.
              await Alert.DisplayCustomAlert(exc.Message, "OK");
              OrderNumberStatus.SelectAllText();
              OrderNumberStatus.RequestSoftKeyboard();
          }
          finally
          {
              // Runs on every path, including after a pop, so the processing state is always
              // cleared.
              await SetProcessingAsync(false);
          }
        }
      }
      else
      {
       // A non-merged entry resets processing and asks for a valid number without touching the
       // shared state.
       await SetProcessingAsync(false);
       await Alert.DisplayCustomAlert("Invalid document number","Please enter a valid document number", "OK");
       OrderNumberStatus.SelectAllText();
       OrderNumberStatus.RequestSoftKeyboard();
      }
    }

    private async void OnScanButtonClicked(object sender, System.EventArgs args)
    {
          // After a scan fills the entry, the callback parses and saves it the same way the
          // Completed handler does.
          await this.ScanAsync<BaseEntry>(OrderNumberStatus, dependencyBarcode, () =>
          {
              ParseEnteredText(OrderNumberStatus.Text, out bool merged, out int orderNumb);
              SaveDocumentTypeAndNumber(merged, orderNumb);

              OrderNumberStatus.SelectAllText();
          });
      }

    private async void OnCancelButtonClicked(object sender, EventArgs args)
    {
      await PopOnNavigation(true);
    }

    private void OnLocationChanged(object sender, EventArgs e)
    {
      // Only in create mode does each position update recentre the map on the current fix and
      // remove the pins.
      if (!IsUpdate)
      {
        ICoordinate coord = locationServicesMonitor.GetLocation() ?? Coordinate.BrironixCoordinate;

        Position position = new Position(coord.Latitude, coord.Longitude);
        myMap.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMeters(MAP_RADIUS)));

        myMap.Pins.Clear();
      }
    }

    private async void OnGpsSignalLost(object sender, EventArgs e)
    {
      if (!IsUpdate)
      {
        await Alert.DisplayToastMessage("GPS signal lost");
      }
    }

    private async void OnGpsNotDetected(object sender, EventArgs e)
    {
      // Unlike the signal-lost toast, this one also shows in update mode.
      await Alert.DisplayToastMessage("Location services are not available");
    }

    private async void OnLocationServicesDisabled(object sender, EventArgs e)
    {
      // Reruns the check, which alerts only outside update mode; the result is ignored.
      await CheckLocationServices();
    }

    private async void OnAuthorizationDenied(object sender, EventArgs e)
    {
      // Reruns the permission check, which alerts only outside update mode; its result is also
      // ignored.
      await CheckPermissions();
    }
  }

}
