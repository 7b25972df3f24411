/*
 * Builds the split-tag query page entirely in code. A middle grid cell shows the tag number,
 * either a tag-type picker or the read-only tag type, and a numeric disburse entry. Below that,
 * one of two alternative split panels is shown, and every control is bound by property name to a
 * QuerySplitTagViewModel. Unless a caller set a BindingContext first, the view model is resolved
 * when the page appears, so bindings resolve then rather than during construction. Outer margins
 * and many font sizes come from a screen-size converter fed literal values, and the two split
 * switches share one view-model flag and one toggle handler.
 */
using Autofac;

using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Picking.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QuerySplitTag : HHStatusBarContentPage
	{
		/// <summary>
		/// Typed view model, null until OnAppearing runs and re-read from BindingContext on every
		/// appearance.
		/// </summary>
		QuerySplitTagViewModel viewModel;

		ToolbarItem saveIcon;
		Label tagLabel;
		Label tagValue;
		Label cboLabel;
		StackLayout pickerLayout;
		HHPicker cboTagTypes;
		Label TagTypeValue;
		Label DisburseLabel;
		HHIconEntry disburseValue;
		Grid SplitNoDetailsGrid;
		Label originalPcsLabel;
		Label originalPcsValue;
		HHSwitch split;
		Label splitLabel;
		Grid SplitDetailedGrid;
		HHIconButton detailsLinkButton;
		HHSwitch split2;
		Label splitLabel2;

		public QuerySplitTag ()
		{
			// Creates the page resources and the whole control tree before the background and page
			// name are applied to the finished page.
			InitializeComponent ();
			HHImage.SetBackgroundImage(this, "background-blue.jpg", Brironix.LumberTrack.Picking.App.s_BlobService);
			// The page name is the global UI prefix followed by the literal class name, e.g.
			// prefix + "QuerySplitTag".
			AstPageName = Globals.HHAstPageNameUI + nameof(QuerySplitTag);
		}

		protected override void OnAppearing()
		{
			// Keeps a BindingContext supplied by whoever showed the page, and only resolves a
			// fresh view model from the factory when none exists, so a page that appears again
			// keeps its existing view model and state.
			if (this.BindingContext == null)
			{
				this.BindingContext = ViewModelFactory.Resolve<QuerySplitTagViewModel>();
			}

			// The cast throws if a BindingContext of another type was set; OnPageAppearing then
			// runs on each appearance, before the base page's own appearing logic.
			viewModel = (QuerySplitTagViewModel)this.BindingContext;
			viewModel.OnPageAppearing();

			base.OnAppearing();
		}

		/// <summary>
		/// Stands in for a XAML loader: fills Resources, builds every control field of this class
		/// and ends by setting Content, so none of those fields are usable before this method
		/// returns.
		/// </summary>
		void InitializeComponent ()
		{
			var fontSizeConverter = new TextFontSizeScreenConverter();

			// Assigning a new dictionary drops any earlier page resources; afterwards the page
			// dictionary holds only these five converters, so the style and colour lookups below
			// fall through to application resources.
			Resources = new ResourceDictionary();
			Resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
			Resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
			Resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());
			Resources.Add("TextFontSizeScreenConverter", fontSizeConverter);
			Resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());

			// Null when neither dictionary has the key, and the as-cast also yields null for a
			// non-Style value, leaving labels with only the explicit properties set on them.
			var largeLabelStyle = FindStaticResource("lblLargeStyle") as Style;
			var largeFontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));

			saveIcon = new ToolbarItem
			{
				Text = "",
				Order = ToolbarItemOrder.Primary,
				Icon = "save.png"
			};
			ToolbarItems.Add(saveIcon);

			var mainGrid = new Grid
			{
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				RowSpacing = 0,
				ColumnSpacing = 0
			};
			AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);

			// A 4×3 layout: outer rows and columns take their size from the converter fed "1";
			// content sits in the star-sized middle column, in row 1 (tag header) and row 2 (split
			// panels), each sized to its content.
			var topRow = new RowDefinition();
			topRow.SetBinding(RowDefinition.HeightProperty, ScreenSizeBinding(fontSizeConverter, "1", "false"));
			mainGrid.RowDefinitions.Add(topRow);
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			var bottomRow = new RowDefinition();
			bottomRow.SetBinding(RowDefinition.HeightProperty, ScreenSizeBinding(fontSizeConverter, "1", "false"));
			mainGrid.RowDefinitions.Add(bottomRow);

			var leftColumn = new ColumnDefinition();
			leftColumn.SetBinding(ColumnDefinition.WidthProperty, ScreenSizeBinding(fontSizeConverter, "1", "false"));
			mainGrid.ColumnDefinitions.Add(leftColumn);
			mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			var rightColumn = new ColumnDefinition();
			rightColumn.SetBinding(ColumnDefinition.WidthProperty, ScreenSizeBinding(fontSizeConverter, "1", "false"));
			mainGrid.ColumnDefinitions.Add(rightColumn);

			// Tag header
			var tagGrid = new Grid
			{
				VerticalOptions = LayoutOptions.EndAndExpand,
				Padding = new Thickness(0, 5, 0, 0),
				Margin = new Thickness(0),
				RowSpacing = 0
			};
			Grid.SetRow(tagGrid, 1);
			Grid.SetColumn(tagGrid, 1);
			tagGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			tagGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			tagGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// The label column gets 0.4 of 1.4 star units, about 29% of the width, and the value
			// column the remaining 71%.
			tagGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.4, GridUnitType.Star) });
			tagGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			tagLabel = new Label
			{
				Text = "Tag:",
				Style = largeLabelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontSize = largeFontSize,
				FontAttributes = FontAttributes.Bold
			};
			Grid.SetRow(tagLabel, 0);
			Grid.SetColumn(tagLabel, 0);
			tagGrid.Children.Add(tagLabel);

			tagValue = new Label
			{
				Style = largeLabelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontSize = largeFontSize,
				FontAttributes = FontAttributes.Bold
			};
			// Shows the view model's TagNumber; the bold large font matches the "Tag:" caption
			// beside it.
			tagValue.SetBinding(Label.TextProperty, new Binding("TagNumber", BindingMode.TwoWay));
			Grid.SetRow(tagValue, 0);
			Grid.SetColumn(tagValue, 1);
			tagGrid.Children.Add(tagValue);

			cboLabel = new Label
			{
				Text = "Tag Type:",
				Style = largeLabelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontAttributes = FontAttributes.Bold
			};
			Grid.SetRow(cboLabel, 1);
			Grid.SetColumn(cboLabel, 0);
			cboLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleTagTypeLabel"));
			// The converter receives the literal text "this.FontSize" with parameter "false";
			// neither the label's current size nor any view-model value enters this binding.
			cboLabel.SetBinding(Label.FontSizeProperty, ScreenSizeBinding(fontSizeConverter, "this.FontSize", "false"));
			tagGrid.Children.Add(cboLabel);

			pickerLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(5, 2, 2, 5)
			};
			// The picker and the TagTypeValue label share row 1, column 1; their view-model
			// visibility flags decide which one shows, and both overlap if both flags are true.
			Grid.SetRow(pickerLayout, 1);
			Grid.SetColumn(pickerLayout, 1);
			pickerLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleCboTagType"));
			cboTagTypes = new HHPicker();
			pickerLayout.Children.Add(cboTagTypes);
			tagGrid.Children.Add(pickerLayout);

			TagTypeValue = new Label
			{
				Style = largeLabelStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			TagTypeValue.SetBinding(Label.TextProperty, new Binding("TagType"));
			Grid.SetRow(TagTypeValue, 1);
			Grid.SetColumn(TagTypeValue, 1);
			TagTypeValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleTagTypeValue"));
			TagTypeValue.SetBinding(Label.FontSizeProperty, ScreenSizeBinding(fontSizeConverter, "this.FontSize", "false"));
			tagGrid.Children.Add(TagTypeValue);

			var disburseGrid = new Grid
			{
				Padding = new Thickness(0),
				Margin = new Thickness(0)
			};
			// Spans both header columns but repeats the same 0.4:1 split, so the entry's left edge
			// lines up with the tag and tag-type values above.
			Grid.SetRow(disburseGrid, 2);
			Grid.SetColumn(disburseGrid, 0);
			Grid.SetColumnSpan(disburseGrid, 2);
			disburseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			disburseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.4, GridUnitType.Star) });
			disburseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			DisburseLabel = new Label
			{
				Style = largeLabelStyle,
				FontAttributes = FontAttributes.Bold,
				VerticalOptions = LayoutOptions.Center
			};
			DisburseLabel.SetBinding(Label.TextProperty, new Binding("DisburseText"));
			Grid.SetRow(DisburseLabel, 0);
			Grid.SetColumn(DisburseLabel, 0);
			DisburseLabel.SetBinding(Label.FontSizeProperty, ScreenSizeBinding(fontSizeConverter, "this.FontSize", "false"));
			disburseGrid.Children.Add(DisburseLabel);

			disburseValue = new HHIconEntry
			{
				Padding = new Thickness(0),
				Keyboard = Keyboard.Numeric
			};
			Grid.SetRow(disburseValue, 0);
			Grid.SetColumn(disburseValue, 1);
			// Two-way, so typed text is written back to SplitValue; the numeric keyboard only
			// changes the on-screen keys and does not validate the text.
			disburseValue.SetBinding(HHIconEntry.TextProperty, new Binding("SplitValue", BindingMode.TwoWay));
			// The view model can lock the entry through IsEnabledSplitValue while still showing
			// its value.
			disburseValue.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabledSplitValue"));
			disburseValue.SetValue(HHIconEntry.PlaceholderProperty, "Value");
			disburseGrid.Children.Add(disburseValue);

			tagGrid.Children.Add(disburseGrid);
			mainGrid.Children.Add(tagGrid);

			// Split details
			var splitLayout = new StackLayout
			{
				Padding = new Thickness(0),
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			// The split panels go in the row below the header; the stack holds two alternative
			// grids whose view-model visibility flags pick the simple or the detailed layout.
			Grid.SetRow(splitLayout, 2);
			Grid.SetColumn(splitLayout, 1);

			SplitNoDetailsGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				RowSpacing = 0
			};
			SplitNoDetailsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleNoDetailsGrid"));
			SplitNoDetailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			SplitNoDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var noDetailsContent = new Grid();
			Grid.SetRow(noDetailsContent, 0);
			Grid.SetColumn(noDetailsContent, 0);
			noDetailsContent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			noDetailsContent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// The 0.5:1 split gives the caption column one third of the width.
			noDetailsContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.5, GridUnitType.Star) });
			noDetailsContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			originalPcsLabel = new Label
			{
				Text = "Original:",
				Style = largeLabelStyle,
				FontAttributes = FontAttributes.Bold,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(originalPcsLabel, 0);
			Grid.SetColumn(originalPcsLabel, 0);
			originalPcsLabel.SetBinding(Label.FontSizeProperty, ScreenSizeBinding(fontSizeConverter, "this.FontSize", "false"));
			noDetailsContent.Children.Add(originalPcsLabel);

			originalPcsValue = new Label
			{
				Style = largeLabelStyle,
				VerticalOptions = LayoutOptions.Center
			};
			originalPcsValue.SetBinding(Label.TextProperty, new Binding("OriginalPcs", BindingMode.TwoWay));
			Grid.SetRow(originalPcsValue, 0);
			Grid.SetColumn(originalPcsValue, 1);
			originalPcsValue.SetBinding(Label.FontSizeProperty, ScreenSizeBinding(fontSizeConverter, "this.FontSize", "false"));
			noDetailsContent.Children.Add(originalPcsValue);

			split = new HHSwitch
			{
				TextOff = "No",
				TextOn = "Yes"
			};
			Grid.SetRow(split, 1);
			Grid.SetColumn(split, 0);
			// Switch.IsToggled binds two-way by default, so flipping this switch writes
			// IsPostDisburse; Toggled is also raised when the binding changes the value, so
			// Split_Toggled can run without a tap.
			split.SetBinding(Switch.IsToggledProperty, new Binding("IsPostDisburse"));
			split.Toggled += Split_Toggled;
			noDetailsContent.Children.Add(split);

			splitLabel = new Label
			{
				Text = "Split To Inventory",
				Style = largeLabelStyle,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(splitLabel, 1);
			Grid.SetColumn(splitLabel, 1);
			splitLabel.SetBinding(Label.FontSizeProperty, ScreenSizeBinding(fontSizeConverter, "this.FontSize", "false"));
			noDetailsContent.Children.Add(splitLabel);

			SplitNoDetailsGrid.Children.Add(noDetailsContent);
			splitLayout.Children.Add(SplitNoDetailsGrid);

			SplitDetailedGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				RowSpacing = 0
			};
			SplitDetailedGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleDetailsGrid"));
			SplitDetailedGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			SplitDetailedGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var detailedContent = new Grid();
			Grid.SetRow(detailedContent, 0);
			Grid.SetColumn(detailedContent, 0);
			detailedContent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			detailedContent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// Three equal columns: the link row spans all three, while the switch row puts the
			// switch in the first and its caption across the other two.
			detailedContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			detailedContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			detailedContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var detailsLinkGrid = new Grid();
			Grid.SetRow(detailsLinkGrid, 0);
			Grid.SetColumn(detailsLinkGrid, 0);
			Grid.SetColumnSpan(detailsLinkGrid, 3);
			detailsLinkGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			// Same 0.4:1 split as the header, so the button lines up with the value column above.
			detailsLinkGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.4, GridUnitType.Star) });
			detailsLinkGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			detailsLinkButton = new HHIconButton
			{
				Text = "See Tag Details ...      "
			};
			detailsLinkButton.SetBinding(Button.FontSizeProperty, ScreenSizeBinding(fontSizeConverter, "15", "true"));
			// The lookup can return null or a non-Color value; the type test then leaves the
			// button's default background.
			var linkColor = FindStaticResource("epiColor-blue1");
			if (linkColor is Color)
				detailsLinkButton.BackgroundColor = (Color)linkColor;
			// A self-binding makes the border colour follow the button's own BackgroundColor
			// whenever that changes.
			detailsLinkButton.SetBinding(Button.BorderColorProperty, new Binding("BackgroundColor", source: detailsLinkButton));
			Grid.SetRow(detailsLinkButton, 0);
			Grid.SetColumn(detailsLinkButton, 1);
			// Resolved by key from the resource hierarchy and reapplied if that resource entry is
			// later replaced.
			detailsLinkButton.SetDynamicResource(VisualElement.StyleProperty, "btnMenuStyle");
			detailsLinkGrid.Children.Add(detailsLinkButton);
			detailedContent.Children.Add(detailsLinkGrid);

			split2 = new HHSwitch
			{
				VerticalOptions = LayoutOptions.End,
				TextOff = "No",
				TextOn = "Yes"
			};
			Grid.SetRow(split2, 1);
			Grid.SetColumn(split2, 0);
			// Bound to the same IsPostDisburse and wired to the same handler as the first switch,
			// so whichever panel is visible edits one shared setting.
			split2.SetBinding(Switch.IsToggledProperty, new Binding("IsPostDisburse"));
			split2.Toggled += Split_Toggled;
			detailedContent.Children.Add(split2);

			splitLabel2 = new Label
			{
				Text = "Split To Inventory",
				Style = largeLabelStyle,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(splitLabel2, 1);
			Grid.SetColumn(splitLabel2, 1);
			Grid.SetColumnSpan(splitLabel2, 2);
			splitLabel2.SetBinding(Label.FontSizeProperty, ScreenSizeBinding(fontSizeConverter, "this.FontSize", "false"));
			detailedContent.Children.Add(splitLabel2);

			SplitDetailedGrid.Children.Add(detailedContent);
			splitLayout.Children.Add(SplitDetailedGrid);

			mainGrid.Children.Add(splitLayout);

			// The ScrollView lets the page scroll when the auto-sized rows grow taller than the
			// screen.
			Content = new ScrollView { Content = mainGrid };
		}

		/// <summary>
		/// Binds to "." on the given source object, so the converter receives that literal (for
		/// example "1" or "15") as its value plus the text parameter; the result depends only on
		/// those inputs and the converter.
		/// </summary>
		static Binding ScreenSizeBinding (IValueConverter converter, object source, string parameter)
		{
			return new Binding(".", converter: converter, converterParameter: parameter, source: source);
		}

		object FindStaticResource (string key)
		{
			// Checks the page's own dictionary first, then the application's, and returns null
			// when the key is found in neither.
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
