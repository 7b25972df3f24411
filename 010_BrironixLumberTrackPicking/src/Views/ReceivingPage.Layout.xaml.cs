/*
 * Builds the receiving screen's controls in code and binds them to a PurchaseOrderReceiptsVM. The
 * constructor lays out the page, makes the view model its binding context, subscribes to the view
 * model's message and helper change events, then focuses the scan entry. The list shows the view
 * model's Receipts, and the helper's "CloseScreen" change pops the page.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Core;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Picking.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class ReceivingPage : Common.UI.Controls.HHStatusBarContentPage
    {
        private ToolbarItem filterIcon;
        private StackLayout receiptOrdVal;
        private HHScanEntry ReceiptOrdNumValue;
        private HHIconButton searchButton;
        private Label receiptLab;
        private Label vendorLab;
        private Label pOLab;
        private PickingList receivingList;

        private PurchaseOrderReceiptsVM ViewModel { get; set; }

        /// <SUMMARY>
        /// Initializer
        /// </SUMMARY>
        public ReceivingPage()
        {
            // Must run first: it creates ReceiptOrdNumValue and filterIcon, which the following
            // lines use.
            InitializeComponent();

            this.ViewModel = new PurchaseOrderReceiptsVM();
            this.BindingContext = ViewModel;
            this.ViewModel.DisplayMessage.PropertyChanged += DisplayMessage_PropertyChanged;
            this.ViewModel.ViewModelHelper.PropertyChanged += ViewModelHelper_PropertyChanged;
            this.ReceiptOrdNumValue.RequestFocus();

            // Replaces the fixed label set in InitializeComponent with the icon plus translated
            // text.
            filterIcon.Text = Icons.FilterIcon + " " + this.Translate("AdvancedSearch"); 
        }

        /// <summary>
        /// Outer margin rows and columns take their size from TextFontSizeScreenConverter, so the
        /// search bar and list sit in the centre cell (row 1–2, column 1).
        /// </summary>
        private void InitializeComponent()
        {
            var alternateCellColorListView = new AlternateCellColorListViewConverter();
            var alternateCellColorContent = new AlternateCellColorListViewContentConverter();
            var alternateCellColorContentNegate = new AlternateCellNegateColorListViewContentConverter();
            var textFontSizeScreenConverter = new TextFontSizeScreenConverter();
            var paddingSizeScreenConverter = new PaddingSizeScreenConverter();

            var pageResources = new ResourceDictionary();
            pageResources.Add("AlternateCellColorListView", alternateCellColorListView);
            pageResources.Add("AlternateCellColorContent", alternateCellColorContent);
            pageResources.Add("AlternateCellColorContentNegate", alternateCellColorContentNegate);
            pageResources.Add("TextFontSizeScreenConverter", textFontSizeScreenConverter);
            pageResources.Add("PaddingSizeScreenConverter", paddingSizeScreenConverter);
            this.Resources = pageResources;

            filterIcon = new ToolbarItem();
            filterIcon.Text = "[fa-filter] Advanced Search";
            filterIcon.Order = ToolbarItemOrder.Secondary;
            this.ToolbarItems.Add(filterIcon);

            var mainGrid = new Grid();
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 0, 0));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            mainGrid.Padding = new Thickness(0);

            var topRow = new RowDefinition();
            topRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "1"));
            mainGrid.RowDefinitions.Add(topRow);
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var bottomRow = new RowDefinition();
            bottomRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "1"));
            mainGrid.RowDefinitions.Add(bottomRow);

            var leftColumn = new ColumnDefinition();
            leftColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "1"));
            mainGrid.ColumnDefinitions.Add(leftColumn);
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var rightColumn = new ColumnDefinition();
            rightColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "1"));
            mainGrid.ColumnDefinitions.Add(rightColumn);

            // Search bar
            var searchGrid = new Grid();
            Grid.SetRow(searchGrid, 1);
            Grid.SetColumn(searchGrid, 1);
            searchGrid.VerticalOptions = LayoutOptions.Start;
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });

            receiptOrdVal = new StackLayout();
            receiptOrdVal.Padding = new Thickness(0);
            Grid.SetRow(receiptOrdVal, 0);
            Grid.SetColumn(receiptOrdVal, 0);

            ReceiptOrdNumValue = new HHScanEntry();
            ReceiptOrdNumValue.SetValue(HHScanEntry.FontSizeProperty, "Small");
            ReceiptOrdNumValue.VerticalOptions = LayoutOptions.Center;
            ReceiptOrdNumValue.Keyboard = Keyboard.Numeric;
            ReceiptOrdNumValue.SetValue(HHScanEntry.PlaceholderProperty, "PO/Receipt #:");
            receiptOrdVal.Children.Add(ReceiptOrdNumValue);
            searchGrid.Children.Add(receiptOrdVal);

            searchButton = new HHIconButton();
            searchButton.Text = (string)Application.Current.Resources["fa-search"];
            searchButton.SetBinding(Button.FontSizeProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "true", source: "15"));
            searchButton.BackgroundColor = (Color)Application.Current.Resources["CepicorTeal"];
            searchButton.SetBinding(Button.BorderColorProperty, new Binding("BackgroundColor", source: "."));
            Grid.SetRow(searchButton, 0);
            Grid.SetColumn(searchButton, 1);
            searchButton.SetDynamicResource(VisualElement.StyleProperty, "btnMenuStyle");
            searchGrid.Children.Add(searchButton);
            mainGrid.Children.Add(searchGrid);

            // Receipt list
            var listGrid = new Grid();
            Grid.SetRow(listGrid, 2);
            Grid.SetColumn(listGrid, 1);
            listGrid.RowSpacing = 0;
            listGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            listGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var headerGrid = new Grid();
            headerGrid.RowSpacing = 0;
            Grid.SetRow(headerGrid, 0);
            Grid.SetColumn(headerGrid, 0);
            headerGrid.BackgroundColor = (Color)Application.Current.Resources["CepicorTeal"];
            headerGrid.Padding = new Thickness(0);
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            receiptLab = new Label();
            receiptLab.Text = "Receipt#:";
            receiptLab.Style = (Style)Application.Current.Resources["lblLargeStyle"];
            receiptLab.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(receiptLab, 0);
            Grid.SetColumn(receiptLab, 0);
            receiptLab.LineBreakMode = LineBreakMode.NoWrap;
            receiptLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "this.FontSize"));
            receiptLab.FontAttributes = FontAttributes.Bold;
            receiptLab.TextColor = Color.White;
            headerGrid.Children.Add(receiptLab);

            vendorLab = new Label();
            vendorLab.Text = "Vendor";
            vendorLab.Style = (Style)Application.Current.Resources["lblLargeStyle"];
            vendorLab.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(vendorLab, 0);
            Grid.SetColumn(vendorLab, 1);
            vendorLab.LineBreakMode = LineBreakMode.NoWrap;
            vendorLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "this.FontSize"));
            vendorLab.FontAttributes = FontAttributes.Bold;
            vendorLab.TextColor = Color.White;
            headerGrid.Children.Add(vendorLab);

            pOLab = new Label();
            pOLab.Text = "PO#";
            pOLab.Style = (Style)Application.Current.Resources["lblLargeStyle"];
            pOLab.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(pOLab, 0);
            Grid.SetColumn(pOLab, 2);
            pOLab.LineBreakMode = LineBreakMode.NoWrap;
            pOLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "this.FontSize"));
            pOLab.FontAttributes = FontAttributes.Bold;
            pOLab.TextColor = Color.White;
            headerGrid.Children.Add(pOLab);
            listGrid.Children.Add(headerGrid);

            receivingList = new PickingList();
            receivingList.VerticalOptions = LayoutOptions.FillAndExpand;
            receivingList.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(receivingList, 1);
            Grid.SetColumn(receivingList, 0);
            receivingList.SetBinding(ListView.ItemsSourceProperty, new Binding("Receipts", BindingMode.TwoWay));

            var receiptTemplateLoader = new ReceiptTemplateLoader();
            var receiptTemplate = new DataTemplate(receiptTemplateLoader.LoadDataTemplate);
            receiptTemplateLoader.parentValues = new object[] { receiptTemplate, receivingList, listGrid, mainGrid, this };
            receiptTemplateLoader.root = this;
            receivingList.ItemTemplate = receiptTemplate;
            listGrid.Children.Add(receivingList);
            mainGrid.Children.Add(listGrid);

            this.Content = mainGrid;
        }

        #region Page and UI Events

        /// <SUMMARY>
        /// Process page navigation. Handles page level events.
        /// Execured when page is unloaded and is no longer being displayed.
        /// </SUMMARY>
        protected override void OnDisappearing()
        {
            (this.BindingContext as PurchaseOrderReceiptsVM)?.OnDisappearing();
        }
        #endregion Page and UI Events

        #region ViewModel Events
        private void ViewModelHelper_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only "CloseScreen" is acted on; other property names are ignored.
            if (e.PropertyName == "CloseScreen")
                Navigation.PopAsync(true);
        }

        private void DisplayMessage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on DisplayMessage triggers OnMessageSet, whichever property
            // changed.
            this.OnMessageSet();
        }
        #endregion ViewModel Events

        
    }
}
