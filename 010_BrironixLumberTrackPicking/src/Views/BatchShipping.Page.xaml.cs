/*
 * Lists batch shipments, lets the user add, purge and send them, and writes each sent shipment's
 * tags to a text file. The constructor builds the layout in code, creates the view model and wires
 * the toolbar buttons, while OnAppearing and a purge replace the view model so the list reloads.
 * ValidateDevice registers the device with the web portal and sets the app's licensed flag.
 * GetInfoForfiles walks the shipments of one status, loads their tags through the shared model and
 * exports them, keeping the last file path in Location.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchShipping : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        #region Fields

        /// <summary>
        /// The toolbar items and list are created in InitializeComponent, so the constructor can
        /// attach handlers to them only after that call.
        /// </summary>
        ToolbarItem sendIcon;
        ToolbarItem addIcon;
        ToolbarItem purge;
        PickingList ShippingList;
        BatchShippingViewModel model;
        Shipments ShipItem;
        Session session;
        ILumberTrackApp currentApp;
        string sendConfig;
        string status;
        string Location;
        /// <summary>
        /// Starts true and is set false only by ValidateDevice, and only when the registration
        /// reply is empty.
        /// </summary>
        bool SuccessValidate = true;
        internal HHHeaderSearchBar searchBar;
        /// <summary>
        /// The lambda reads the searchBar field when it runs, so it focuses the bar built by the
        /// latest DisplaySearchBox call.
        /// </summary>
        internal Action actionFocus;

        #endregion

        // The kept copy's own members (the ones the repeats hold are written against another app).
        public BatchShipping()
        {
            InitializeComponent();
            sendConfig = DependencyService.Get<IDependencyCodesMasterActions>().IsSendFileConfig().Result;
            currentApp = (ILumberTrackApp)Application.Current;
            session = (Session)((App)Application.Current).Session;
            model = new BatchShippingViewModel();
            BindingContext = model;
            DisplaySearchBox();
            // Must follow InitializeComponent, which creates ShippingList and the toolbar items;
            // before it these fields are null.
            ShippingList.ItemTapped += OnItemTapped;
            // The add page gets empty shipment and order strings plus this page's current model.
            addIcon.Clicked += async (sender, e) => await Navigation.PushAsync(new BatchShippingAddShipment(string.Empty, string.Empty, false, model));
            sendIcon.Clicked += (sender, e) => AskforAction();
            purge.Clicked += Purge_Clicked;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Rebuilt on every appearance so shipments added or edited on pushed pages show up.
            model = new BatchShippingViewModel();
            BindingContext = model;
            DisplaySearchBox();
        }

        void DisplaySearchBox()
        {
            // The model's current shipment and order numbers are passed as strings to seed the
            // search bar.
            model.ImplementSearchBar(model.ShipmentNumber.ToString(), model.OrderNumber.ToString());
            searchBar = new HHHeaderSearchBar(model.SearchViewModel, true);
            actionFocus = () => searchBar.Focus();
        }

        async void Purge_Clicked(object sender, EventArgs e)
        {
            if (await MessageBox.Show("Are you certain you want to purge all exported shipping data?", "LumberTrack Batch - Shipping", MessageBoxButtons.YesNo, this))
            {
                await model.Purge(model.ShipmentList);
                await MessageBox.Show(model.MessagePurge, false, true);
                // A new view model is bound after the purge so the list is rebuilt from scratch.
                model = new BatchShippingViewModel();
                BindingContext = model;
            }
        }

        Task ValidateDevice()
        {
            return Task.Run(async () =>
            {
                // Checked only with Wi-Fi on and SENDFILEWEB=YES; an empty reply or any FALSE token leaves the device unlicensed.
                if (session.IsWifiConnected && sendConfig.ToUpper() == "YES")
                {
                    // Licensed is set first and then cleared again when the reply is empty or
                    // holds a FALSE token, so a reply such as "OK,TRUE" keeps it set.
                    currentApp.IsDeviceLicensed = true;
                    var result = await RegisterMACAddress();
                    if (string.IsNullOrEmpty(result))
                    {
                        SuccessValidate = false;
                        currentApp.IsDeviceLicensed = false;
                    }
                    else if (result.Split(',').Contains("FALSE"))
                        currentApp.IsDeviceLicensed = false;
                }
            });
        }

        async Task<string> RegisterMACAddress()
        {
            try
            {
                // Any exception from the portal call becomes an empty string, which ValidateDevice
                // treats as a failed registration.
                return await DependencyService.Get<IDependencyWebServicePortalData>().RegisterMACAddress(currentApp.SettingsType.ToString().ToUpper(), null);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        // One SHP_ file per shipment with the given status that has tags; the shipment is marked sent once its file is written.
        async Task<bool> GetInfoForfiles(string status)
        {
            var exportOK = false;
            // One timestamp is taken for the whole run, so every file from this call shares the
            // same time part.
            var time = DateTime.Now;
            var location = string.Empty;
            foreach (var item in model.ShipmentList.Where(x => x.Status == status).ToList())
            {
                // Shipment 1234 at 09:05:07 gives "SHP_00001234_" plus the order number, a date
                // part and "_090507" followed by the milliseconds.
                var filename = "SHP_" + item.ShipmentNumber.ToString().PadLeft(8, '0') + "_" + item.OrderNumber.ToString()
                    + "_" + time.Year.ToString().Substring(2) + time.Month.ToString().PadLeft(2, '0') + time.Day.ToString().PadLeft(2, '0')
                    + "_" + time.Hour.ToString().PadLeft(2, '0') + time.Minute.ToString().PadLeft(2, '0') + time.Second.ToString().PadLeft(2, '0')
                    + time.Millisecond.ToString().PadLeft(2, '0') + ".txt";
                // GetTags runs after the shared model is pointed at this shipment, so afterwards
                // the model is left on the last shipment processed.
                model.ShipmentNumber = item.ShipmentNumber;
                model.OrderNumber = item.OrderNumber;
                await model.GetTags();
                if (model.Tags.Count > 0)
                {
                    location = string.Empty;
                    // Without storage permission location stays empty, no file is written and the
                    // shipment keeps its status.
                    if (await IsAllowToUse<StoragePermission>(true))
                        location = DependencyService.Get<IDependencyExportFile>().CreateShippingFile(filename, model.Tags);
                    if (!string.IsNullOrEmpty(location))
                    {
                        await model.UpdateSt(item.OrderNumber, item.ShipmentNumber);
                        Location = location;
                        exportOK = true;
                    }
                }
                else
                    exportOK = false;
            }
            return exportOK;
        }

        #region Methods

        /// <summary>
        /// Builds in code a 3×3 grid whose outer rows and columns are sized through the font-size
        /// converter, with the list in the centre cell.
        /// </summary>
        void InitializeComponent()
        {
            var textFontSizeScreenConverter = new TextFontSizeScreenConverter();
            var resources = new ResourceDictionary();
            resources.Add("TextFontSizeScreenConverter", textFontSizeScreenConverter);
            resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());
            resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
            resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
            resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());

            sendIcon = new ToolbarItem();
            addIcon = new ToolbarItem();
            purge = new ToolbarItem();
            ShippingList = new PickingList();

            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("sendIcon", sendIcon);
            if (sendIcon.StyleId == null)
                sendIcon.StyleId = "sendIcon";
            nameScope.RegisterName("addIcon", addIcon);
            if (addIcon.StyleId == null)
                addIcon.StyleId = "addIcon";
            nameScope.RegisterName("purge", purge);
            if (purge.StyleId == null)
                purge.StyleId = "purge";
            nameScope.RegisterName("ShippingList", ShippingList);
            if (ShippingList.StyleId == null)
                ShippingList.StyleId = "ShippingList";

            Resources = resources;
            SetBinding(Page.TitleProperty, new Binding("Title"));

            sendIcon.Text = "[fa-send] Send";
            sendIcon.Order = ToolbarItemOrder.Secondary;
            ToolbarItems.Add(sendIcon);
            addIcon.Text = "[fa-add] Add";
            addIcon.Order = ToolbarItemOrder.Secondary;
            ToolbarItems.Add(addIcon);
            purge.Text = "[fa-minus] Purge";
            purge.Order = ToolbarItemOrder.Secondary;
            ToolbarItems.Add(purge);

            var grid = new Grid();
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            grid.Padding = new Thickness(0d);
            Grid.SetRow(grid, 0);
            Grid.SetColumn(grid, 0);
            grid.VerticalOptions = LayoutOptions.FillAndExpand;
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;

            var topRow = new RowDefinition();
            topRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", BindingMode.Default, textFontSizeScreenConverter, "false", null, "1"));
            grid.RowDefinitions.Add(topRow);
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            var bottomRow = new RowDefinition();
            bottomRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", BindingMode.Default, textFontSizeScreenConverter, "false", null, "1"));
            grid.RowDefinitions.Add(bottomRow);

            var leftColumn = new ColumnDefinition();
            leftColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", BindingMode.Default, textFontSizeScreenConverter, "false", null, "1"));
            grid.ColumnDefinitions.Add(leftColumn);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            var rightColumn = new ColumnDefinition();
            rightColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", BindingMode.Default, textFontSizeScreenConverter, "false", null, "1"));
            grid.ColumnDefinitions.Add(rightColumn);

            Grid.SetRow(ShippingList, 1);
            Grid.SetColumn(ShippingList, 1);
            ShippingList.HorizontalOptions = LayoutOptions.FillAndExpand;
            ShippingList.SetBinding(ListView.ItemsSourceProperty, new Binding("ShipmentList", BindingMode.TwoWay));

            var templateLoader = new ShippingListTemplate { root = this };
            var itemTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { itemTemplate, ShippingList, grid, this };
            ShippingList.ItemTemplate = itemTemplate;

            grid.Children.Add(ShippingList);
            Content = grid;
        }
        #endregion

        // The shipment row of the list, as BatchShipping.xaml lays it out: Ship#, ST, Ord#, TOTAL.
        class ShippingListTemplate
        {
            public object[] parentValues;
            public BatchShipping root;
            /// <summary>
            /// Each pair is a caption and the property of the shipment item that the cell binds to.
            /// </summary>
            public object LoadDataTemplate() =>
                Helpers.LabelPairsCell(("Ship#:", "ShipmentNumber"), ("ST:", "Status"), ("Ord#: ", "OrderNumber"), ("TOTAL:", "TotalTags"));
        }
    }
}
