/*
 * Builds the piece-detail list row in code: a selectable PickingListCell holding a two-column grid
 * of length and final-quantity labels. CreateDetailItemTemplate lays out the row and calls
 * CreateDetailLabel once per column, and both fetch styles, colors and a converter through
 * LookupTemplateResource. Selection highlighting comes from triggers bound to the cell's
 * IsSelected.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class QueryEditDetailsPage : HHStatusBarContentPage
    {
        // Row template: piece length and final quantity, highlighted while the cell is selected.
        private DataTemplate CreateDetailItemTemplate()
        {
            // The factory runs once per row, so each row gets its own cell, name scope and
            // triggers, and the same names are registered only once in each scope.
            return new DataTemplate(() =>
            {
                var viewCell1 = new PickingListCell { StyleId = "ViewCell1" };
                var nameScope = new NameScope();
                NameScope.SetNameScope(viewCell1, nameScope);
                ((INameScope)nameScope).RegisterName("ViewCell1", viewCell1);

                // One auto-height row and two equal star columns, so each label takes half the row
                // width.
                var grid = new Grid { RowSpacing = 0 };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // Bound to the cell rather than the row data, so the background follows list
                // selection; the string "True" is compared against the IsSelected value.
                var gridSelectedTrigger = new DataTrigger(typeof(Grid))
                {
                    Binding = new Binding("IsSelected", source: viewCell1),
                    Value = "True"
                };
                gridSelectedTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = LookupTemplateResource("CCellSelectedBackground")
                });
                grid.Triggers.Add(gridSelectedTrigger);

                grid.Children.Add(CreateDetailLabel(viewCell1, nameScope, "lengthValue", "pcsLength", 0));
                grid.Children.Add(CreateDetailLabel(viewCell1, nameScope, "piecesValue", "FinalQty", 1));

                viewCell1.View = grid;
                return viewCell1;
            });
        }

        /// <summary>
        /// textPath resolves against the row's binding context, and column places the label in the
        /// grid's single row.
        /// </summary>
        private Label CreateDetailLabel(PickingListCell viewCell1, INameScope nameScope, string name, string textPath, int column)
        {
            var label = new Label { StyleId = name };
            nameScope.RegisterName(name, label);

            label.SetBinding(Label.TextProperty, new Binding(textPath));
            label.Style = (Style)LookupTemplateResource("lblLargeStyle");
            label.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            // The "." path hands the binding source itself to the converter resource, with
            // parameter "false".
            label.SetBinding(Label.FontSizeProperty, new Binding(
                ".",
                converter: (IValueConverter)LookupTemplateResource("TextFontSizeScreenConverter"),
                converterParameter: "false",
                source: "this.FontSize"));

            // Same selection rule as the grid, but it recolors the text instead of the background.
            var selectedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsSelected", source: viewCell1),
                Value = "True"
            };
            selectedTrigger.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = LookupTemplateResource("TextSelectedBackground")
            });
            label.Triggers.Add(selectedTrigger);

            return label;
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page key overrides an app
        /// key with the same name; a key missing from both returns null, which the callers use
        /// as-is.
        /// </summary>
        private object LookupTemplateResource(string key)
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
