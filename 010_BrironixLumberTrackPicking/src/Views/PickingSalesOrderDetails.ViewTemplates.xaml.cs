/*
 * Builds the data template for a picking summary row: a selectable cell holding a grid with two
 * equal columns, item description and quantity, each bound to the row's data. Styles, colours and
 * the font-size converter are fetched by key from the parentValues chain, falling back to
 * application resources. parentValues must therefore be filled before LoadDataTemplate runs.
 * Selection highlighting comes from data triggers bound to the cell's IsSelected.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class PickingSalesOrderDetails : HHStatusBarContentPage
    {
        private sealed partial class NormalViewTemplate
        {
            public NormalViewTemplate()
            {
            }

            internal object[] parentValues;

            internal PickingSalesOrderDetails root;
        }

        // Summary row (item description and staged/ordered quantity), as laid out in src/LumberTrack.Mobile/Picking/Views/PickingSalesOrderDetails.xaml.
        private sealed class SummaryViewTemplate
        {
            /// <summary>
            /// Searched front to back by Resource, so an earlier entry's key wins over a later one
            /// with the same key.
            /// </summary>
            internal object[] parentValues;
            internal PickingSalesOrderDetails root;

            internal object LoadDataTemplate()
            {
                var cell = new PickingListCell { StyleId = "ViewCell1" };
                var outer = new Grid { RowSpacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, VerticalOptions = LayoutOptions.FillAndExpand };
                // Both the outer grid's background and each label's text colour react to the same
                // cell's selection.
                outer.Triggers.Add(Selected(cell, typeof(Grid), VisualElement.BackgroundColorProperty, "CCellSelectedBackground"));
                var inner = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0 };
                // Two star columns split the width evenly, so description and quantity each get
                // half the row.
                inner.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                inner.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                inner.Children.Add(Value(cell, "ItemDesc", "itemDesc"), 0, 0);
                inner.Children.Add(Value(cell, "OrdPickSumValue", "quantity"), 1, 0);
                outer.Children.Add(inner);
                cell.View = outer;
                return cell;
            }

            private Label Value(PickingListCell cell, string name, string path)
            {
                var label = new Label { StyleId = name, HorizontalOptions = LayoutOptions.FillAndExpand, LineBreakMode = LineBreakMode.WordWrap, Style = (Style)Resource("lblLargeStyle"), FontAttributes = FontAttributes.Bold };
                // Bound by path against the cell's binding context, so each row shows its own
                // item's values.
                label.SetBinding(Label.TextProperty, path);
                // The font size goes through the converter resource with the parameter "false".
                label.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resource("TextFontSizeScreenConverter"), converterParameter: "false", source: "this.FontSize"));
                label.Triggers.Add(Selected(cell, typeof(Label), Label.TextColorProperty, "TextSelectedBackground"));
                return label;
            }

            private DataTrigger Selected(PickingListCell cell, System.Type type, BindableProperty property, string key)
            {
                // When the cell's IsSelected matches the value, the setter applies the looked-up
                // resource to the property. When it stops matching, the property reverts.
                var trigger = new DataTrigger(type) { Binding = new Binding("IsSelected", source: cell), Value = "True" };
                trigger.Setters.Add(new Setter { Property = property, Value = Resource(key) });
                return trigger;
            }

            private object Resource(string key)
            {
                foreach (var parent in parentValues)
                    if (parent is ResourceDictionary r && r.TryGetValue(key, out var value) || parent is VisualElement v && v.Resources.TryGetValue(key, out value))
                        return value;
                // Reached only when no parent entry holds the key.
                return Application.Current.Resources[key];
            }
        }
    }
}
