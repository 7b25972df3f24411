/*
 * Builds the orders page in code: toolbar actions, a search row with a numeric scan entry and
 * button, and a teal six-label header over a list bound to ShipmentOrders.
 */
using System.Linq;

using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.UI.Converters;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class CarrierMobileOrders : HHStatusBarContentPage
	{
		private ToolbarItem createQuickTransfer, filterIcon, refreshIcon;
		private HHScanEntry shipNumValue;
		private HHIconButton searchButton;
		private Label shipLab, carrierLab, orderLab, custPoLab, custNameLab, loadTimeValue;
		/// <summary>
		/// Its cells come from CarrierInfoTemplateLoader, which is given this list, its enclosing
		/// grids and the page.
		/// </summary>
		private PickingList CarrierInfoList;

		/// <summary>
		/// The outer rows and columns are sized by the font-size converter applied to "1", so the
		/// search row and orders sit framed in the centre column.
		/// </summary>
		private void InitializeComponent()
		{
			var textFontSizeConverter = new TextFontSizeScreenConverter();
			var resources = new ResourceDictionary();
			resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
			resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
			resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());
			resources.Add("TextFontSizeScreenConverter", textFontSizeConverter);
			resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());
			Resources = resources;

			SetBinding(Page.TitleProperty, new Binding("Title"));

			createQuickTransfer = new ToolbarItem { Text = "[fa-edit] Create Quick Transfer", Order = ToolbarItemOrder.Secondary };
			ToolbarItems.Add(createQuickTransfer);
			filterIcon = new ToolbarItem { Text = "[fa-filter] Advanced Search", Order = ToolbarItemOrder.Secondary };
			ToolbarItems.Add(filterIcon);
			refreshIcon = new ToolbarItem { Text = "[fa-refresh] Refresh", Order = ToolbarItemOrder.Secondary };
			ToolbarItems.Add(refreshIcon);

			var rootGrid = new Grid { Padding = new Thickness(0) };
			AbsoluteLayout.SetLayoutBounds(rootGrid, new Rectangle(0, 0, 0, 0));
			AbsoluteLayout.SetLayoutFlags(rootGrid, AbsoluteLayoutFlags.All);

			var topRow = new RowDefinition();
			topRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "false", source: "1"));
			rootGrid.RowDefinitions.Add(topRow);
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			var bottomRow = new RowDefinition();
			bottomRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "false", source: "1"));
			rootGrid.RowDefinitions.Add(bottomRow);

			var leftColumn = new ColumnDefinition();
			leftColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "false", source: "1"));
			rootGrid.ColumnDefinitions.Add(leftColumn);
			rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			var rightColumn = new ColumnDefinition();
			rightColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "false", source: "1"));
			rootGrid.ColumnDefinitions.Add(rightColumn);

			var searchGrid = new Grid { VerticalOptions = LayoutOptions.Start };
			Grid.SetRow(searchGrid, 1);
			Grid.SetColumn(searchGrid, 1);
			searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });

			shipNumValue = new HHScanEntry();
			shipNumValue.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
			Grid.SetRow(shipNumValue, 0);
			Grid.SetColumn(shipNumValue, 0);
			shipNumValue.SetValue(HHScanEntry.FontSizeProperty, "Small");
			shipNumValue.VerticalOptions = LayoutOptions.Center;
			shipNumValue.Keyboard = Keyboard.Numeric;
			shipNumValue.SetValue(HHScanEntry.PlaceholderProperty, "Shp/Order #:");
			searchGrid.Children.Add(shipNumValue);

			searchButton = new HHIconButton();
			searchButton.Text = (string)Application.Current.Resources["fa-search"];
			searchButton.SetBinding(Button.FontSizeProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "true", source: "15"));
			searchButton.BackgroundColor = (Color)Application.Current.Resources["CepicorTeal"];
			searchButton.SetBinding(Button.BorderColorProperty, new Binding("BackgroundColor", source: "."));
			Grid.SetRow(searchButton, 0);
			Grid.SetColumn(searchButton, 1);
			searchButton.SetDynamicResource(VisualElement.StyleProperty, "btnMenuStyle");
			searchGrid.Children.Add(searchButton);
			rootGrid.Children.Add(searchGrid);

			var ordersGrid = new Grid { RowSpacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };
			Grid.SetRow(ordersGrid, 2);
			Grid.SetColumn(ordersGrid, 1);
			ordersGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			ordersGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			ordersGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var headerGrid = new Grid { RowSpacing = 0 };
			Grid.SetRow(headerGrid, 0);
			Grid.SetColumn(headerGrid, 0);
			headerGrid.BackgroundColor = (Color)Application.Current.Resources["CepicorTeal"];
			headerGrid.Padding = new Thickness(0);
			headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var headerStyle = (Style)Application.Current.Resources["lblLargeStyle"];

			shipLab = new Label { Text = "Shp #:" };
			shipLab.Style = headerStyle;
			shipLab.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(shipLab, 0);
			Grid.SetColumn(shipLab, 0);
			shipLab.LineBreakMode = LineBreakMode.NoWrap;
			shipLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "false", source: "this.FontSize"));
			shipLab.FontAttributes = FontAttributes.Bold;
			shipLab.TextColor = Color.White;
			headerGrid.Children.Add(shipLab);

			carrierLab = new Label { Text = "Carrier:" };
			carrierLab.Style = headerStyle;
			carrierLab.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(carrierLab, 0);
			Grid.SetColumn(carrierLab, 1);
			carrierLab.LineBreakMode = LineBreakMode.NoWrap;
			carrierLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "false", source: "this.FontSize"));
			carrierLab.FontAttributes = FontAttributes.Bold;
			carrierLab.TextColor = Color.White;
			headerGrid.Children.Add(carrierLab);

			orderLab = new Label { Text = "Order #:" };
			orderLab.Style = headerStyle;
			orderLab.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(orderLab, 0);
			Grid.SetColumn(orderLab, 2);
			orderLab.LineBreakMode = LineBreakMode.NoWrap;
			orderLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "false", source: "this.FontSize"));
			orderLab.FontAttributes = FontAttributes.Bold;
			orderLab.TextColor = Color.White;
			headerGrid.Children.Add(orderLab);

			custPoLab = new Label { Text = "CustPO #:" };
			custPoLab.Style = headerStyle;
			custPoLab.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(custPoLab, 1);
			Grid.SetColumn(custPoLab, 0);
			custPoLab.LineBreakMode = LineBreakMode.NoWrap;
			custPoLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "false", source: "this.FontSize"));
			custPoLab.FontAttributes = FontAttributes.Bold;
			custPoLab.TextColor = Color.White;
			headerGrid.Children.Add(custPoLab);

			custNameLab = new Label { Text = "CustName:" };
			custNameLab.Style = headerStyle;
			custNameLab.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(custNameLab, 1);
			Grid.SetColumn(custNameLab, 1);
			custNameLab.LineBreakMode = LineBreakMode.NoWrap;
			custNameLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "false", source: "this.FontSize"));
			custNameLab.FontAttributes = FontAttributes.Bold;
			custNameLab.TextColor = Color.White;
			headerGrid.Children.Add(custNameLab);

			loadTimeValue = new Label { Text = "LoadTime:" };
			loadTimeValue.Style = headerStyle;
			loadTimeValue.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(loadTimeValue, 1);
			Grid.SetColumn(loadTimeValue, 2);
			loadTimeValue.LineBreakMode = LineBreakMode.NoWrap;
			loadTimeValue.SetBinding(Label.FontSizeProperty, new Binding(".", converter: textFontSizeConverter, converterParameter: "false", source: "this.FontSize"));
			loadTimeValue.FontAttributes = FontAttributes.Bold;
			loadTimeValue.TextColor = Color.White;
			headerGrid.Children.Add(loadTimeValue);

			ordersGrid.Children.Add(headerGrid);

			CarrierInfoList = new PickingList();
			CarrierInfoList.VerticalOptions = LayoutOptions.FillAndExpand;
			CarrierInfoList.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(CarrierInfoList, 1);
			Grid.SetColumn(CarrierInfoList, 0);
			CarrierInfoList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("ShipmentOrders", BindingMode.TwoWay));

			var carrierInfoTemplate = new DataTemplate();
			var templateLoader = new CarrierInfoTemplateLoader();
			templateLoader.parentValues = new object[] { carrierInfoTemplate, CarrierInfoList, ordersGrid, rootGrid, this };
			templateLoader.root = this;
			((IDataTemplate)carrierInfoTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
			CarrierInfoList.SetValue(ItemsView<Cell>.ItemTemplateProperty, carrierInfoTemplate);
			ordersGrid.Children.Add(CarrierInfoList);
			rootGrid.Children.Add(ordersGrid);

			Content = rootGrid;
		}
	}
}
