/*
 * Builds the sales order picking page entirely in code. The page resources get the converters and
 * two row templates first, because the template selector and the layout below use them. The layout
 * has a search row with a sub-location scan entry, a tag scan entry and a Go button. Below it sit
 * a header of column titles, a hidden shipment-summary grid that shares the header's cell, and a
 * list whose row template the selector picks.
 */
using System;

using System.Linq;

using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Common.UI.Utils;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class PickingSalesOrderDetails : HHStatusBarContentPage
    {
        private Grid GridSearch;
        private Label subLocLab;
        private HHScanEntry SubLocValue;
        private HHScanEntry entrySearchValue;
        private HHButton searchButton;
        private Grid GridHeader;
        private Label prodTypeLab;
        private Label productLab;
        private Label descLab;
        private Label inventintLab;
        private Label inventintunitLab;
        private Label inventdecLab;
        private Label inventdecunitLab;
        /// <summary>
        /// Created hidden in the same details-grid cell as GridHeader, so it covers the header once
        /// it is made visible.
        /// </summary>
        private Grid GridShpLab;
        private Label ShipLabel;
        private Label ShipValue;
        private Label FullyShippedLabel;
        private Label SummaryLabelValue;
        private PickingList SalesOrderDetailsList;

        public PickingSalesOrderDetails()
        {
            this.InitializeComponent();
            
        }

        private void InitializeComponent()
        {
            var fontSizeConverter = new TextFontSizeScreenConverter();

            var resources = new ResourceDictionary();
            this.Resources = resources;
            resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
            resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
            resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());
            resources.Add("TextFontSizeScreenConverter", fontSizeConverter);
            resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());

            var normalView = new DataTemplate();
            var normalViewLoader = new NormalViewTemplate();
            normalViewLoader.parentValues = new object[] { normalView, resources, this };
            normalViewLoader.root = this;
            ((IDataTemplate)normalView).LoadTemplate = normalViewLoader.LoadDataTemplate;
            resources.Add("normalView", normalView);

            var summaryView = new DataTemplate();
            var summaryViewLoader = new SummaryViewTemplate();
            summaryViewLoader.parentValues = new object[] { summaryView, resources, this };
            summaryViewLoader.root = this;
            ((IDataTemplate)summaryView).LoadTemplate = summaryViewLoader.LoadDataTemplate;
            resources.Add("summaryView", summaryView);

            var templateSelector = new StagingOrderDetailsDataTemplateSelector();
            templateSelector.NormalView = normalView;
            templateSelector.SummaryView = summaryView;
            resources.Add("stagingOrderDetailsDataTemplateSelector", templateSelector);

            var largeLabelStyle = (Style)Application.Current.Resources["lblLargeStyle"];

            // Page layout
            var rootGrid = new Grid();
            AbsoluteLayout.SetLayoutBounds(rootGrid, new Rectangle(0d, 0d, 0d, 0d));
            AbsoluteLayout.SetLayoutFlags(rootGrid, AbsoluteLayoutFlags.All);
            rootGrid.Padding = new Thickness(0d);

            var topRow = new RowDefinition();
            topRow.SetBinding(RowDefinition.HeightProperty, CreateScreenSizeBinding("1", fontSizeConverter));
            rootGrid.RowDefinitions.Add(topRow);
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var bottomRow = new RowDefinition();
            bottomRow.SetBinding(RowDefinition.HeightProperty, CreateScreenSizeBinding("1", fontSizeConverter));
            rootGrid.RowDefinitions.Add(bottomRow);

            var leftColumn = new ColumnDefinition();
            leftColumn.SetBinding(ColumnDefinition.WidthProperty, CreateScreenSizeBinding("1", fontSizeConverter));
            rootGrid.ColumnDefinitions.Add(leftColumn);
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            var rightColumn = new ColumnDefinition();
            rightColumn.SetBinding(ColumnDefinition.WidthProperty, CreateScreenSizeBinding("1", fontSizeConverter));
            rootGrid.ColumnDefinitions.Add(rightColumn);

            // Search area
            GridSearch = new Grid();
            Grid.SetRow(GridSearch, 1);
            Grid.SetColumn(GridSearch, 1);
            GridSearch.Padding = new Thickness(0d);
            GridSearch.HorizontalOptions = LayoutOptions.FillAndExpand;
            GridSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            GridSearch.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridSearch.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var subLocationGrid = new Grid();
            Grid.SetRow(subLocationGrid, 0);
            Grid.SetColumn(subLocationGrid, 0);
            subLocationGrid.Padding = new Thickness(0d);
            subLocationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) });
            subLocationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            subLocationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            subLocLab = CreateLargeLabel("Sub Loc:", largeLabelStyle, fontSizeConverter);
            subLocLab.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(subLocLab, 0);
            Grid.SetColumn(subLocLab, 0);
            subLocationGrid.Children.Add(subLocLab);

            SubLocValue = new HHScanEntry();
            SubLocValue.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0d));
            SubLocValue.SetValue(HHScanEntry.FontSizeProperty, "Small");
            Grid.SetRow(SubLocValue, 0);
            Grid.SetColumn(SubLocValue, 1);
            SubLocValue.SetValue(HHScanEntry.PlaceholderProperty, "Value:");
            SubLocValue.HorizontalOptions = LayoutOptions.FillAndExpand;
            subLocationGrid.Children.Add(SubLocValue);

            GridSearch.Children.Add(subLocationGrid);

            var searchStack = new StackLayout();
            searchStack.HorizontalOptions = LayoutOptions.FillAndExpand;
            searchStack.Padding = new Thickness(0d);
            searchStack.Orientation = StackOrientation.Horizontal;
            Grid.SetRow(searchStack, 1);
            Grid.SetColumn(searchStack, 0);

            var searchEntryGrid = new Grid();
            searchEntryGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            searchEntryGrid.Padding = new Thickness(0d);
            searchEntryGrid.InputTransparent = false;
            searchEntryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            searchEntryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var searchEntryStack = new StackLayout();
            searchEntryStack.HorizontalOptions = LayoutOptions.FillAndExpand;
            searchEntryStack.Padding = new Thickness(0d);
            Grid.SetColumn(searchEntryStack, 0);
            Grid.SetRow(searchEntryStack, 0);

            entrySearchValue = new HHScanEntry();
            entrySearchValue.SetValue(HHScanEntry.PlaceholderProperty, "Scan a Tag #");
            entrySearchValue.SetValue(HHScanEntry.FontSizeProperty, "Small");
            searchEntryStack.Children.Add(entrySearchValue);

            searchEntryGrid.Children.Add(searchEntryStack);
            searchStack.Children.Add(searchEntryGrid);

            searchButton = new HHButton();
            searchButton.Text = "Go";
            searchButton.Style = (Style)Application.Current.Resources["ButtonSecondaryEnabled"];
            searchButton.FontSize = Device.GetNamedSize(NamedSize.Small, searchButton);

            // The button is hidden while the search entry is empty
            var emptySearchTrigger = new DataTrigger(typeof(Button));
            emptySearchTrigger.Binding = new Binding("Text.Length", source: entrySearchValue);
            emptySearchTrigger.Value = "0";
            emptySearchTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            searchButton.Triggers.Add(emptySearchTrigger);
            searchStack.Children.Add(searchButton);

            GridSearch.Children.Add(searchStack);
            rootGrid.Children.Add(GridSearch);

            // Details area
            var detailsGrid = new Grid();
            Grid.SetRow(detailsGrid, 2);
            Grid.SetColumn(detailsGrid, 1);
            detailsGrid.RowSpacing = 0d;
            detailsGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            detailsGrid.Padding = new Thickness(0d);
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            GridHeader = new Grid();
            GridHeader.RowSpacing = 0d;
            Grid.SetRow(GridHeader, 0);
            Grid.SetColumn(GridHeader, 0);
            GridHeader.BackgroundColor = (Color)Application.Current.Resources["CepicorTeal"];
            GridHeader.Padding = new Thickness(0d);
            GridHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            GridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) });
            GridHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            prodTypeLab = CreateHeaderLabel("Type:", 0, largeLabelStyle, fontSizeConverter);
            GridHeader.Children.Add(prodTypeLab);
            productLab = CreateHeaderLabel("Product:", 1, largeLabelStyle, fontSizeConverter);
            GridHeader.Children.Add(productLab);
            descLab = CreateHeaderLabel("Description:", 2, largeLabelStyle, fontSizeConverter);
            GridHeader.Children.Add(descLab);

            var inventoryHeaderGrid = new Grid();
            Grid.SetRow(inventoryHeaderGrid, 1);
            Grid.SetColumn(inventoryHeaderGrid, 0);
            Grid.SetColumnSpan(inventoryHeaderGrid, 3);
            inventoryHeaderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            inventoryHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            inventoryHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            inventoryHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            inventoryHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            inventintLab = CreateHeaderLabel("Int:", 0, largeLabelStyle, fontSizeConverter);
            inventoryHeaderGrid.Children.Add(inventintLab);
            inventintunitLab = CreateHeaderLabel("IntUnit:", 1, largeLabelStyle, fontSizeConverter);
            inventoryHeaderGrid.Children.Add(inventintunitLab);
            inventdecLab = CreateHeaderLabel("Dec:", 2, largeLabelStyle, fontSizeConverter);
            inventoryHeaderGrid.Children.Add(inventdecLab);
            inventdecunitLab = CreateHeaderLabel("DecUnit:", 3, largeLabelStyle, fontSizeConverter);
            inventoryHeaderGrid.Children.Add(inventdecunitLab);

            GridHeader.Children.Add(inventoryHeaderGrid);
            detailsGrid.Children.Add(GridHeader);

            GridShpLab = new Grid();
            Grid.SetRow(GridShpLab, 0);
            Grid.SetColumn(GridShpLab, 0);
            GridShpLab.RowSpacing = 0d;
            GridShpLab.VerticalOptions = LayoutOptions.FillAndExpand;
            GridShpLab.Padding = new Thickness(0d);
            GridShpLab.IsVisible = false;
            GridShpLab.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridShpLab.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridShpLab.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            GridShpLab.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            GridShpLab.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            ShipLabel = CreateLargeLabel(null, largeLabelStyle, fontSizeConverter);
            Grid.SetRow(ShipLabel, 0);
            Grid.SetColumn(ShipLabel, 1);
            ShipLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            GridShpLab.Children.Add(ShipLabel);

            ShipValue = CreateLargeLabel(null, largeLabelStyle, fontSizeConverter);
            Grid.SetRow(ShipValue, 0);
            Grid.SetColumn(ShipValue, 0);
            ShipValue.HorizontalOptions = LayoutOptions.EndAndExpand;
            GridShpLab.Children.Add(ShipValue);

            FullyShippedLabel = CreateLargeLabel("FULLY STAGED", largeLabelStyle, fontSizeConverter);
            Grid.SetRow(FullyShippedLabel, 1);
            Grid.SetColumn(FullyShippedLabel, 0);
            Grid.SetColumnSpan(FullyShippedLabel, 2);
            FullyShippedLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            FullyShippedLabel.VerticalOptions = LayoutOptions.StartAndExpand;
            FullyShippedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFullyShipped"));
            GridShpLab.Children.Add(FullyShippedLabel);

            SummaryLabelValue = CreateLargeLabel(null, largeLabelStyle, fontSizeConverter);
            SummaryLabelValue.SetBinding(Label.TextProperty, new Binding("SummaryLabel", BindingMode.OneWay));
            Grid.SetRow(SummaryLabelValue, 2);
            Grid.SetColumn(SummaryLabelValue, 0);
            Grid.SetColumnSpan(SummaryLabelValue, 2);
            SummaryLabelValue.HorizontalOptions = LayoutOptions.CenterAndExpand;
            SummaryLabelValue.VerticalOptions = LayoutOptions.StartAndExpand;
            SummaryLabelValue.LineBreakMode = LineBreakMode.WordWrap;
            SummaryLabelValue.IsVisible = true;
            GridShpLab.Children.Add(SummaryLabelValue);

            detailsGrid.Children.Add(GridShpLab);

            var listStack = new StackLayout();
            Grid.SetRow(listStack, 1);
            Grid.SetColumn(listStack, 0);
            listStack.HorizontalOptions = LayoutOptions.FillAndExpand;
            listStack.VerticalOptions = LayoutOptions.FillAndExpand;

            SalesOrderDetailsList = new PickingList();
            SalesOrderDetailsList.ItemTemplate = templateSelector;
            listStack.Children.Add(SalesOrderDetailsList);

            detailsGrid.Children.Add(listStack);
            rootGrid.Children.Add(detailsGrid);

            this.Content = rootGrid;
        }

        /// <summary>
        /// The "." path hands the source object itself to the converter, with "false" as the
        /// parameter; for the outer rows and columns the value passed is the string "1".
        /// </summary>
        private static Binding CreateScreenSizeBinding(object source, IValueConverter converter)
        {
            return new Binding(".", converter: converter, converterParameter: "false", source: source);
        }

        private static Label CreateLargeLabel(string text, Style style, IValueConverter fontSizeConverter)
        {
            var label = new Label();
            if (text != null)
            {
                label.Text = text;
            }
            label.Style = style;
            label.LineBreakMode = LineBreakMode.NoWrap;
            // The converter gets the literal string "this.FontSize" as its value, not a property
            // path.
            label.SetBinding(Label.FontSizeProperty, CreateScreenSizeBinding("this.FontSize", fontSizeConverter));
            label.FontAttributes = FontAttributes.Bold;
            return label;
        }

        private static Label CreateHeaderLabel(string text, int column, Style style, IValueConverter fontSizeConverter)
        {
            var label = CreateLargeLabel(text, style, fontSizeConverter);
            label.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            label.TextColor = Color.White;
            return label;
        }
    }
}
