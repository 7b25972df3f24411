/*
 * Builds the list cell for the codes page in code rather than XAML. Each cell is an HHViewCell
 * with two parts. Its static content is a grid holding an arrow icon and the bound "Code" text.
 * Its dynamic content is a row with an edit button and a delete button. Colors, icons, styles and
 * font sizes come from resources found through FindStaticResource, which checks the page's
 * resources before the application's. Two data triggers on the cell's IsExpanded show one arrow
 * icon and hide the other.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Common.UI.Pages
{
	public partial class CodesMasterForm : HHContentPage
	{
		private object LoadDataTemplate ()
		{
			var cellView = new HHViewCell ();

			// A name scope on the cell lets the cell itself, "TagEdit" and "TagTrash" be looked up
			// by name inside each cell instance.
			var nameScope = new NameScope ();
			NameScope.SetNameScope (cellView, nameScope);
			((INameScope)nameScope).RegisterName ("hhViewCell1", cellView);
			cellView.StyleId = "hhViewCell1";

			// The binding source is the cell itself, not its data item. The converter gets grdGrid
			// as its parameter, so the background color is worked out from the cell and that grid.
			cellView.SetBinding (HHViewCell.BackgroundColorProperty, new Binding (".") { Source = cellView, Converter = FindStaticResource ("AlternateCellColorListView") as IValueConverter, ConverterParameter = grdGrid });

			var lblCode = new HHIconLabel { 
				Text = FindStaticResource ("fa-angle-double-right") as string
			};
			Grid.SetRow (lblCode, 1);
			Grid.SetColumn (lblCode, 1);

			lblCode.SetBinding (Label.TextColorProperty, new Binding (".") { Source = cellView, Converter = FindStaticResource ("AlternateCellColorContent") as IValueConverter, ConverterParameter = grdGrid });

			lblCode.VerticalOptions = LayoutOptions.Center;

			// Hides the collapsed arrow when the cell's IsExpanded matches "True". Otherwise the
			// label keeps its default visibility.
			var triggerHeld1 = new DataTrigger (typeof (HHIconLabel));

			triggerHeld1.Binding = new Binding ("IsExpanded") { Source = cellView };
			triggerHeld1.Value = "True";

			var hiddenSetter = new Setter{ Property = HHIconLabel.IsVisibleProperty, Value = new VisualElement.VisibilityConverter().ConvertFromInvariantString ("False") };

			triggerHeld1.Setters.Add (hiddenSetter);
			lblCode.Triggers.Add (triggerHeld1);

			// Takes the same row and column as lblCode. Together with the triggers, this means
			// only one of the two arrows is visible at a time.
			var lblCodeExpanded = new HHIconLabel { 
				Text = FindStaticResource ("fa-angle-double-down") as string
			};
			Grid.SetRow (lblCodeExpanded, 1);
			Grid.SetColumn (lblCodeExpanded, 1);

			lblCodeExpanded.SetBinding (Label.TextColorProperty, new Binding (".") { Source = cellView, Converter = FindStaticResource ("AlternateCellColorContent") as IValueConverter, ConverterParameter = grdGrid });
			lblCodeExpanded.VerticalOptions = LayoutOptions.Center;
			// Starts hidden so a collapsed cell shows only the right-pointing arrow until
			// IsExpanded turns on.
			lblCodeExpanded.IsVisible = false;

			var triggerHeld = new DataTrigger (typeof(HHIconLabel));

			triggerHeld.Binding = new Binding ("IsExpanded") { Source = cellView };

			triggerHeld.Value = "True";

			var visibleSetter = new Setter{ Property = HHIconLabel.IsVisibleProperty, Value = new VisualElement.VisibilityConverter().ConvertFromInvariantString ("True") };
			triggerHeld.Setters.Add (visibleSetter);
			lblCodeExpanded.Triggers.Add(triggerHeld);

			var lblDesc = new Label { 
				Style = FindStaticResource ("lblLargeStyle") as Style
			};

			lblDesc.SetBinding (Label.TextProperty, "Code");
			lblDesc.VerticalOptions = LayoutOptions.CenterAndExpand;
			lblDesc.LineBreakMode = LineBreakMode.TailTruncation;
			// The converter gets the literal string "this.FontSize" as its value and "false" as
			// its parameter. The cell's data is not involved.
			lblDesc.SetBinding (Label.FontSizeProperty, new Binding (".") { Source = "this.FontSize", Converter = FindStaticResource ("TextFontSizeScreenConverter") as IValueConverter, ConverterParameter = "false" });
			lblDesc.SetBinding (Label.TextColorProperty, new Binding (".") { Source = cellView, Converter = FindStaticResource ("AlternateCellColorContent") as IValueConverter, ConverterParameter = grdGrid });

			Grid.SetRow (lblDesc, 1);
			Grid.SetColumn (lblDesc, 2);

			var codeGrid = new Grid { Padding = new Thickness (0), RowSpacing=0 };

			// The rows are 15, Auto and 10 units tall, so the content row 1 sits between fixed top
			// and bottom spacing. The columns are 5, Auto, * and 5. The arrow in Auto column 1
			// takes only its own width. The text in star column 2 gets what is left and is cut off
			// at its tail.
			codeGrid.RowDefinitions.Add (new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("15")});
			codeGrid.RowDefinitions.Add (new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("Auto")});
			codeGrid.RowDefinitions.Add (new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("10")});

			codeGrid.ColumnDefinitions.Add (new ColumnDefinition{Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("5")});
			codeGrid.ColumnDefinitions.Add (new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("Auto") });
			codeGrid.ColumnDefinitions.Add (new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("*") });
			codeGrid.ColumnDefinitions.Add (new ColumnDefinition{Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("5")});

			codeGrid.Children.Add (lblCode);
			codeGrid.Children.Add (lblCodeExpanded);
			codeGrid.Children.Add (lblDesc);

			// Sets StaticContent to the arrow-and-text grid. DynamicContent is set further down to
			// the button row.
			cellView.SetValue (HHViewCell.StaticContentProperty, codeGrid);

			var btnMenuEdit = new HHIconButton 
			{ 
				Text = FindStaticResource ("fa-pencil") as string,
				Style = FindStaticResource ("btnMenuStyle") as Style
			};

			// The font size comes from the converter given "50" with parameter "true". The delete
			// button uses the same setup.
			btnMenuEdit.SetBinding (Button.FontSizeProperty, new Binding (".") { Source = "50", Converter = FindStaticResource ("TextFontSizeScreenConverter") as IValueConverter, ConverterParameter = "true" });
			Grid.SetRow (btnMenuEdit, 0);
			Grid.SetColumn (btnMenuEdit, 0);

			// The edit icon calls BtnAdd_Clicked.
			btnMenuEdit.Clicked += BtnAdd_Clicked;

			btnMenuEdit.SetBinding (HHIconButton.BackgroundColorProperty, new Binding (".") { Source = cellView, Converter = FindStaticResource ("AlternateCellColorContent") as IValueConverter, ConverterParameter = grdGrid });

			// The border color follows the button's own bound background, so the border matches
			// the fill.
			btnMenuEdit.SetBinding (Button.BorderColorProperty, new Binding ("BackgroundColor") { Source = btnMenuEdit });

			btnMenuEdit.SetBinding (Button.TextColorProperty, new Binding (".") { Source = cellView, Converter = FindStaticResource ("AlternateCellColorContentNegate") as IValueConverter, ConverterParameter = grdGrid });

			btnMenuEdit.HorizontalOptions = LayoutOptions.FillAndExpand;
			btnMenuEdit.StyleId = "TagEdit";
			((INameScope)nameScope).RegisterName ("TagEdit", btnMenuEdit);

			var btnMenuTrash = new HHIconButton {
				Text = FindStaticResource ("fa-trash-o") as string,
				Style = FindStaticResource ("btnMenuStyle") as Style
			};

			btnMenuTrash.SetBinding (Button.FontSizeProperty, new Binding (".") { Source = "50", Converter = FindStaticResource ("TextFontSizeScreenConverter") as IValueConverter, ConverterParameter = "true" });
			Grid.SetRow (btnMenuTrash, 0);
			Grid.SetColumn (btnMenuTrash, 1);

			btnMenuTrash.Clicked += BtnDelete_Clicked;

			btnMenuTrash.SetBinding (Button.BackgroundColorProperty, new Binding (".") { Source = cellView, Converter = FindStaticResource ("AlternateCellColorContent") as IValueConverter, ConverterParameter = grdGrid });

			btnMenuTrash.SetBinding (Button.BorderColorProperty, new Binding ("BackgroundColor") { Source = btnMenuEdit });

			btnMenuTrash.SetBinding (Button.TextColorProperty, new Binding (".") { Source = cellView, Converter = FindStaticResource ("AlternateCellColorContentNegate") as IValueConverter, ConverterParameter = grdGrid });
			btnMenuTrash.HorizontalOptions = LayoutOptions.FillAndExpand;
			btnMenuTrash.StyleId = "TagTrash";
			((INameScope)nameScope).RegisterName ("TagTrash", btnMenuTrash);

			// The two equal star columns split the row evenly. Edit goes in column 0 and delete in
			// column 1.
			var btnMenuGrid = new Grid { Padding = new Thickness (0) };
			btnMenuGrid.RowDefinitions.Add (new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("Auto")});
			btnMenuGrid.ColumnDefinitions.Add (new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("*") });
			btnMenuGrid.ColumnDefinitions.Add (new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("*") });
			btnMenuGrid.Children.Add (btnMenuEdit);
			btnMenuGrid.Children.Add (btnMenuTrash);

			cellView.SetValue (HHViewCell.DynamicContentProperty, btnMenuGrid);

			return cellView;
		}

		/// <summary>
		/// Checks the page's Resources first, then falls back to Application.Current.Resources. A
		/// key found in neither makes the dictionary indexer throw. Callers cast with "as", so a
		/// value of the wrong type turns into null instead of throwing.
		/// </summary>
		private object FindStaticResource (string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue (key, out value))
				return value;
			return Application.Current.Resources [key];
		}
	}
}
