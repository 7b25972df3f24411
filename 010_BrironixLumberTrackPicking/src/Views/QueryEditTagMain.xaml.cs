/*
 * Builds a tag query and edit page in code, with toolbar actions and a grid of labels and entries
 * bound to the tag fields of the binding context. Row, column and font sizes come through a
 * screen-size converter.
 */
namespace Brironix.LumberTrack.Picking.Views
{
	using System;
	using System.Linq;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using Brironix.LumberTrack.Common.UI.Controls;
	using Brironix.LumberTrack.Common.UI;
	using Brironix.LumberTrack.Common.UI.Converters;
	

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QueryEditTagMain : HHStatusBarContentPage
	{
		ToolbarItem saveIcon, invIcon, categIcon;
		Label tagLabel, tagValue, tagTypeLabel, tagTypeValue, prodTypeLabel, prodTypeValue, ProductLabel, productQtyLabel, piecesLabel, piecesValue, ShrinkageLabel;
		HHIconEntry productValue, productQtyValue, shrinkageValue;
		HHIconButton editDetailsButton;

		public QueryEditTagMain()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// The page Resources are filled before any FindStaticResource call, so those lookups can
		/// see the converters registered here.
		/// </summary>
		private void InitializeComponent() {
			var textFontSizeScreenConverter = new TextFontSizeScreenConverter();
			Resources = new ResourceDictionary();
			Resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
			Resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
			Resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());
			Resources.Add("TextFontSizeScreenConverter", textFontSizeScreenConverter);
			Resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());

			Func<string, Binding> screenSizeBinding = source => new Binding(".", BindingMode.Default, textFontSizeScreenConverter, "false", null, source);
			var labelStyle = (Style)FindStaticResource("lblLargeStyle");
			double largeFontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));

			saveIcon = new ToolbarItem { Text = "[fa-save] Save", Order = ToolbarItemOrder.Secondary };
			ToolbarItems.Add(saveIcon);
			invIcon = new ToolbarItem { Text = "[fa-file-o] Inventory", Order = ToolbarItemOrder.Secondary };
			ToolbarItems.Add(invIcon);
			categIcon = new ToolbarItem { Text = "[fa-list-ul] Categories", Order = ToolbarItemOrder.Secondary };
			ToolbarItems.Add(categIcon);

			var rootGrid = new Grid { Padding = new Thickness(0), RowSpacing = 0 };
			AbsoluteLayout.SetLayoutBounds(rootGrid, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(rootGrid, AbsoluteLayoutFlags.All);
			var topRow = new RowDefinition();
			topRow.SetBinding(RowDefinition.HeightProperty, screenSizeBinding("1"));
			rootGrid.RowDefinitions.Add(topRow);
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			var bottomRow = new RowDefinition();
			bottomRow.SetBinding(RowDefinition.HeightProperty, screenSizeBinding("1"));
			rootGrid.RowDefinitions.Add(bottomRow);
			var leftColumn = new ColumnDefinition();
			leftColumn.SetBinding(ColumnDefinition.WidthProperty, screenSizeBinding("1"));
			rootGrid.ColumnDefinitions.Add(leftColumn);
			rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			var rightColumn = new ColumnDefinition();
			rightColumn.SetBinding(ColumnDefinition.WidthProperty, screenSizeBinding("1"));
			rootGrid.ColumnDefinitions.Add(rightColumn);

			var contentStack = new StackLayout { Padding = new Thickness(0), VerticalOptions = LayoutOptions.FillAndExpand };
			var scrollView = new ScrollView();
			var scrollGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, RowSpacing = 0 };
			scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			scrollGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var detailsGrid = new Grid();
			detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			for (int i = 0; i < 7; i++)
			{
				detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}
			detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.6, GridUnitType.Star) });
			detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var headerGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
			headerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "CCellSelectedBackground");
			headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.3, GridUnitType.Star) });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			tagLabel = new Label
			{
				Text = "Tag:",
				Style = labelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontSize = largeFontSize,
				FontAttributes = FontAttributes.Bold
			};
			headerGrid.Children.Add(tagLabel, 0, 0);

			tagValue = new Label
			{
				Style = labelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontSize = largeFontSize
			};
			tagValue.SetBinding(Label.TextProperty, new Binding("TagNumber", BindingMode.TwoWay));
			headerGrid.Children.Add(tagValue, 1, 0);
			detailsGrid.Children.Add(headerGrid, 0, 2, 0, 1);

			tagTypeLabel = new Label
			{
				Text = "Tag Type:",
				Style = labelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontAttributes = FontAttributes.Bold
			};
			tagTypeLabel.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
			detailsGrid.Children.Add(tagTypeLabel, 0, 1);

			tagTypeValue = new Label { Style = labelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
			tagTypeValue.SetBinding(Label.TextProperty, new Binding("TagType", BindingMode.TwoWay));
			tagTypeValue.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
			detailsGrid.Children.Add(tagTypeValue, 1, 1);

			prodTypeLabel = new Label
			{
				Text = "Product Type:",
				Style = labelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontAttributes = FontAttributes.Bold
			};
			prodTypeLabel.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
			detailsGrid.Children.Add(prodTypeLabel, 0, 2);

			prodTypeValue = new Label { Style = labelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
			prodTypeValue.SetBinding(Label.TextProperty, new Binding("ProductType", BindingMode.TwoWay));
			prodTypeValue.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
			detailsGrid.Children.Add(prodTypeValue, 1, 2);

			ProductLabel = new Label
			{
				Text = "Product:",
				Style = labelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				FontAttributes = FontAttributes.Bold
			};
			ProductLabel.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
			detailsGrid.Children.Add(ProductLabel, 0, 3);

			productValue = new HHIconEntry { Keyboard = Keyboard.Text };
			productValue.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
			productValue.SetBinding(HHIconEntry.TextProperty, new Binding("Product", BindingMode.TwoWay));
			productValue.SetValue(HHIconEntry.PlaceholderProperty, "Value");
			detailsGrid.Children.Add(productValue, 1, 3);

			productQtyLabel = new Label
			{
				Text = "Quantity:",
				Style = labelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				FontAttributes = FontAttributes.Bold
			};
			productQtyLabel.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
			productQtyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleProductQty"));
			detailsGrid.Children.Add(productQtyLabel, 0, 4);

			productQtyValue = new HHIconEntry { Keyboard = Keyboard.Text };
			productQtyValue.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
			productQtyValue.SetBinding(HHIconEntry.TextProperty, new Binding("PctQuantity", BindingMode.TwoWay));
			productQtyValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleProductQty"));
			productQtyValue.SetValue(HHIconEntry.PlaceholderProperty, "Value");
			detailsGrid.Children.Add(productQtyValue, 1, 4);

			piecesLabel = new Label
			{
				Text = "Pieces:",
				Style = labelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				FontAttributes = FontAttributes.Bold
			};
			piecesLabel.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
			detailsGrid.Children.Add(piecesLabel, 0, 5);

			piecesValue = new Label { Style = labelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
			piecesValue.SetBinding(Label.TextProperty, new Binding("Pieces", BindingMode.TwoWay));
			piecesValue.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
			detailsGrid.Children.Add(piecesValue, 1, 5);

			ShrinkageLabel = new Label
			{
				Text = "Shrinkage:",
				Style = labelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				FontAttributes = FontAttributes.Bold
			};
			ShrinkageLabel.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
			detailsGrid.Children.Add(ShrinkageLabel, 0, 6);

			shrinkageValue = new HHIconEntry { Keyboard = Keyboard.Text };
			shrinkageValue.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
			shrinkageValue.SetBinding(HHIconEntry.TextProperty, new Binding("Shrinkage", BindingMode.TwoWay));
			shrinkageValue.SetValue(HHIconEntry.PlaceholderProperty, "Value");
			detailsGrid.Children.Add(shrinkageValue, 1, 6);

			editDetailsButton = new HHIconButton
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Start
			};
			editDetailsButton.SetValue(Button.TextProperty, "Edit Details");
			editDetailsButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditDetailsVisible", BindingMode.TwoWay));
			editDetailsButton.SetBinding(Button.FontSizeProperty, screenSizeBinding("NamedSize.Large"));
			editDetailsButton.Style = (Style)FindStaticResource("ButtonPrimaryEnabled");
			detailsGrid.Children.Add(editDetailsButton, 0, 2, 7, 8);

			scrollGrid.Children.Add(detailsGrid, 0, 0);
			scrollView.Content = scrollGrid;
			contentStack.Children.Add(scrollView);
			rootGrid.Children.Add(contentStack, 1, 1);
			Content = rootGrid;
		}

		/// <summary>
		/// Checks the page's own resources first, then the application's, and returns null when
		/// neither holds the key.
		/// </summary>
		private object FindStaticResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
			{
				return value;
			}
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}
	}
}
