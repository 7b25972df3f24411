/*
 * Builds, in code, the row template for the carrier orders list. Each row is a PickingListCell
 * holding a two-row, three-column grid of six labels, each bound to a field of the row's item.
 * Triggers watch the cell's IsSelected and swap the grid background and label text colors while it
 * holds. Styles, colors and the converter come from the page's resources, then the application's.
 * The nested loader hands the template out through its root page reference, which must be set
 * before use.
 */
using System.Collections.Generic;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views {
	[XamlFilePath("Views\\CarrierMobileOrders.xaml")]
	public partial class CarrierMobileOrders : global::Brironix.LumberTrack.Common.UI.Controls.HHStatusBarContentPage {

		private object LoadDataTemplate() {
			// Each call makes a new cell and name scope, so the same names can be registered again
			// in every row without clashing.
			var viewCell = new PickingListCell();
			var nameScope = new NameScope();
			NameScope.SetNameScope(viewCell, nameScope);
			RegisterName(nameScope, "ViewCell1", viewCell);

			var grid = new Grid();
			grid.RowSpacing = 0d;
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// Three equal star columns split the width evenly; for example, 300 units gives 100
			// per column.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			// The trigger's setter applies only while IsSelected matches "True" and is undone when
			// it stops matching.
			var selectedTrigger = new DataTrigger(typeof(Grid)) {
				Binding = new Binding("IsSelected", source: viewCell),
				Value = "True"
			};
			selectedTrigger.Setters.Add(new Setter {
				Property = VisualElement.BackgroundColorProperty,
				Value = FindStaticResource("CCellSelectedBackground")
			});
			grid.Triggers.Add(selectedTrigger);

			// Rows and columns are zero-based: row 0 holds shpnum, vendor and ordnum; row 1 holds
			// custpo, custname and readyTime.
			grid.Children.Add(CreateCellLabel(viewCell, nameScope, "shipValue", "shpnum", 0, 0));
			grid.Children.Add(CreateCellLabel(viewCell, nameScope, "carrierValue", "vendor", 0, 1));
			grid.Children.Add(CreateCellLabel(viewCell, nameScope, "orderValue", "ordnum", 0, 2));
			grid.Children.Add(CreateCellLabel(viewCell, nameScope, "custPoValue", "custpo", 1, 0));
			grid.Children.Add(CreateCellLabel(viewCell, nameScope, "custNameValue", "custname", 1, 1));
			grid.Children.Add(CreateCellLabel(viewCell, nameScope, "loadTimeValue", "readyTime", 1, 2));

			viewCell.View = grid;
			return viewCell;
		}

		/// <summary>
		/// Binds a label to a path on the row's item, places it in the given cell, styles it and
		/// adds its selected color trigger; FindStaticResource throws if a key is absent.
		/// </summary>
		private Label CreateCellLabel(PickingListCell viewCell, NameScope nameScope, string name, string path, int row, int column) {
			var label = new Label();
			RegisterName(nameScope, name, label);
			label.SetBinding(Label.TextProperty, new Binding(path));
			// The cast throws InvalidCastException if the resource is not a Style.
			label.Style = (Style)FindStaticResource("lblLargeStyle");
			label.HorizontalOptions = LayoutOptions.FillAndExpand;
			Grid.SetRow(label, row);
			Grid.SetColumn(label, column);
			label.SetBinding(Label.FontSizeProperty, new Binding(".",
				converter: (IValueConverter)FindStaticResource("TextFontSizeScreenConverter"),
				converterParameter: "false",
				source: "this.FontSize"));

			var selectedTrigger = new DataTrigger(typeof(Label)) {
				Binding = new Binding("IsSelected", source: viewCell),
				Value = "True"
			};
			selectedTrigger.Setters.Add(new Setter {
				Property = Label.TextColorProperty,
				Value = FindStaticResource("TextSelectedBackground")
			});
			label.Triggers.Add(selectedTrigger);
			return label;
		}

		// Loads the list template's cells for the page built in InitializeComponent.
		class CarrierInfoTemplateLoader {
			public object[] parentValues;
			public CarrierMobileOrders root;
			public object LoadDataTemplate() => root.LoadDataTemplate();
		}

		private static void RegisterName(NameScope nameScope, string name, Element element) {
			((INameScope)nameScope).RegisterName(name, element);
			// A StyleId already set is left alone.
			if (element.StyleId == null) {
				element.StyleId = name;
			}
		}

		private object FindStaticResource(string key) {
			object value;
			// Page resources are checked first, so they take precedence over an application
			// resource with the same key.
			if (Resources != null && Resources.TryGetValue(key, out value)) {
				return value;
			}
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
				return value;
			}
			throw new KeyNotFoundException(key);
		}
	}
}
