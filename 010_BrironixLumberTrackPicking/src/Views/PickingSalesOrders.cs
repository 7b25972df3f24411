/*
 * Builds, in code, the row template for a list of picking sales orders: each row is a
 * PickingListCell holding a two-by-two Grid of four bound labels. LoadDataTemplate creates the
 * cell and its name scope, and CreateValueLabel builds each label and registers its name in that
 * same scope. Both the grid and every label carry a data trigger bound to the cell's IsSelected,
 * so selecting a row changes its background and its text color. Every style, color and converter
 * is fetched through FindResource, which searches parentValues before the application resources.
 */
using System.Collections.Generic;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Brironix.LumberTrack.Picking.Views {
    public partial class PickingSalesOrders : global::Brironix.LumberTrack.Common.UI.Controls.HHStatusBarContentPage {
        private sealed partial class dz {
            /// <summary>
            /// Elements that FindResource searches in array order; when null, only the application
            /// resources are consulted.
            /// </summary>
            internal object[] parentValues;
            internal object LoadDataTemplate() {
                var cell = new PickingListCell();
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                ((INameScope)nameScope).RegisterName("ViewCell1", cell);
                if (cell.StyleId == null)
                    cell.StyleId = "ViewCell1";

                var grid = new Grid();
                grid.RowSpacing = 0d;
                // Two auto-height rows and two equal star-width columns form the 2x2 layout.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // While the cell is selected, this trigger applies the selected background to the
                // whole grid.
                var selectedTrigger = new DataTrigger(typeof(Grid)) {
                    Binding = new Binding("IsSelected", source: cell),
                    Value = "True"
                };
                selectedTrigger.Setters.Add(new Setter {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = FindResource("CCellSelectedBackground")
                });
                grid.Triggers.Add(selectedTrigger);

                // Arguments are name, binding path, row and column: order and shipment number fill
                // the top row, customer and due date the bottom row.
                grid.Children.Add(CreateValueLabel("orderValue", "ordnum", 0, 0, cell, nameScope));
                grid.Children.Add(CreateValueLabel("shpValue", "shpNum", 0, 1, cell, nameScope));
                grid.Children.Add(CreateValueLabel("custValue", "cust", 1, 0, cell, nameScope));
                grid.Children.Add(CreateValueLabel("orderDateValue", "duedate", 1, 1, cell, nameScope));

                cell.View = grid;
                return cell;
            }

            private Label CreateValueLabel(string name, string path, int row, int column, PickingListCell cell, INameScope nameScope) {
                var label = new Label();
                nameScope.RegisterName(name, label);
                if (label.StyleId == null)
                    label.StyleId = name;

                // The path is resolved against the row's binding context, so each label shows one
                // field of the order item.
                label.SetBinding(Label.TextProperty, path);
                label.Style = (Style)FindResource("lblLargeStyle");
                label.HorizontalOptions = LayoutOptions.FillAndExpand;
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                // The source is the literal string "this.FontSize" with path ".", so the converter
                // receives that string together with the parameter "false".
                label.SetBinding(Label.FontSizeProperty, new Binding(".",
                    converter: (IValueConverter)FindResource("TextFontSizeScreenConverter"),
                    converterParameter: "false",
                    source: "this.FontSize"));

                // Mirrors the grid trigger, switching the text color while the cell is selected.
                var selectedTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("IsSelected", source: cell),
                    Value = "True"
                };
                selectedTrigger.Setters.Add(new Setter {
                    Property = Label.TextColorProperty,
                    Value = FindResource("TextSelectedBackground")
                });
                label.Triggers.Add(selectedTrigger);
                return label;
            }

            /// <summary>
            /// Returns the first match, skipping parents that are not VisualElements or have no
            /// Resources, then falls back to Application.Current.
            /// </summary>
            private object FindResource(string key) {
                object value;
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        var element = parent as VisualElement;
                        if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
                            return value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                // A missing key therefore fails the whole template build rather than leaving a
                // default value.
                throw new KeyNotFoundException("Resource not found: " + key);
            }
        }
    }
}
