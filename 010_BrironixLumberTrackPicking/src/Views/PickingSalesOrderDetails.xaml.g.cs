using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

#pragma warning disable 1591

namespace Brironix.LumberTrack.Picking.Views {

    public partial class PickingSalesOrderDetails : HHStatusBarContentPage {

        private sealed partial class NormalViewTemplate
        {
            internal object LoadDataTemplate()
            {
                PickingListCell cell = new PickingListCell();
                Grid outerGrid = new Grid();
                Grid inventoryGrid = new Grid();

                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                RegisterName(nameScope, "ViewCell1", cell);

                outerGrid.RowSpacing = 0;
                outerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                outerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.3, GridUnitType.Star) });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.6, GridUnitType.Star) });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                DataTrigger rowSelectedTrigger = new DataTrigger(typeof(Grid));
                rowSelectedTrigger.Binding = new Binding("IsSelected", source: cell);
                rowSelectedTrigger.Value = "True";
                rowSelectedTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = FindStaticResource("CCellSelectedBackground")
                });
                outerGrid.Triggers.Add(rowSelectedTrigger);

                Label productTypeLabel = CreateValueLabel(cell, "protype", 0);
                RegisterName(nameScope, "pctTypeValue", productTypeLabel);
                outerGrid.Children.Add(productTypeLabel);

                Label productLabel = CreateValueLabel(cell, "product", 1);
                RegisterName(nameScope, "pctValue", productLabel);
                outerGrid.Children.Add(productLabel);

                Label descriptionLabel = CreateValueLabel(cell, "description", 2);
                descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
                RegisterName(nameScope, "descriptionValue", descriptionLabel);
                outerGrid.Children.Add(descriptionLabel);

                Grid.SetRow(inventoryGrid, 1);
                Grid.SetColumn(inventoryGrid, 0);
                Grid.SetColumnSpan(inventoryGrid, 3);
                inventoryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                inventoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                inventoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                inventoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                inventoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                Label inventoryIntLabel = CreateValueLabel(cell, "inventintTxt", 0);
                RegisterName(nameScope, "inventintValue", inventoryIntLabel);
                inventoryGrid.Children.Add(inventoryIntLabel);

                Label inventoryIntUnitLabel = CreateValueLabel(cell, "inventintunit", 1);
                RegisterName(nameScope, "inventintunitValue", inventoryIntUnitLabel);
                inventoryGrid.Children.Add(inventoryIntUnitLabel);

                Label inventoryDecLabel = CreateValueLabel(cell, "inventdecTxt", 2);
                RegisterName(nameScope, "inventdecValue", inventoryDecLabel);
                inventoryGrid.Children.Add(inventoryDecLabel);

                Label inventoryDecUnitLabel = CreateValueLabel(cell, "inventdecunit", 3);
                RegisterName(nameScope, "inventdecunitValue", inventoryDecUnitLabel);
                inventoryGrid.Children.Add(inventoryDecUnitLabel);

                outerGrid.Children.Add(inventoryGrid);
                cell.View = outerGrid;
                return cell;
            }

            private Label CreateValueLabel(PickingListCell cell, string path, int column)
            {
                Label label = new Label();
                label.SetBinding(Label.TextProperty, new Binding(path));
                label.Style = (Style)FindStaticResource("lblLargeStyle");
                label.HorizontalOptions = LayoutOptions.FillAndExpand;
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, column);
                label.SetBinding(Label.FontSizeProperty, new Binding(
                    ".",
                    converter: (IValueConverter)FindStaticResource("TextFontSizeScreenConverter"),
                    converterParameter: "false",
                    source: "this.FontSize"));

                DataTrigger selectedTrigger = new DataTrigger(typeof(Label));
                selectedTrigger.Binding = new Binding("IsSelected", source: cell);
                selectedTrigger.Value = "True";
                selectedTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = FindStaticResource("TextSelectedBackground")
                });
                label.Triggers.Add(selectedTrigger);
                return label;
            }

            private static void RegisterName(NameScope nameScope, string name, Element element)
            {
                ((INameScope)nameScope).RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            private object FindStaticResource(string key)
            {
                object value;
                foreach (object parent in parentValues)
                {
                    ResourceDictionary resources = null;
                    if (parent is VisualElement)
                        resources = ((VisualElement)parent).Resources;
                    else if (parent is Application)
                        resources = ((Application)parent).Resources;
                    else if (parent is ResourceDictionary)
                        resources = (ResourceDictionary)parent;

                    if (resources != null && resources.TryGetValue(key, out value))
                        return value;
                }

                if (Application.Current != null && Application.Current.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out value))
                    return value;

                throw new XamlParseException("StaticResource not found for key " + key);
            }
        }
    }
}
#pragma warning restore 1591
