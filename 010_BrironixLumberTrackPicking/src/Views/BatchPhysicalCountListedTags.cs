/*
 * Builds, in code, the row template for a list of tags on a picking page. LoadDataTemplate wraps a
 * two-column content grid in an outer single-cell grid inside a PickingListCell. CreateTagLabel
 * fills each column with a label bound to the row's item. The grid and both labels hold
 * DataTriggers bound to that same cell's IsSelected, which swap in the selected background and
 * text colours. Every style, colour and converter is resolved through FindTemplateResource, which
 * checks page resources before application resources.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchPhysicalCountListedTags : HHStatusBarContentPage
    {
        // Builds one row of the listed tags: tag number and sub-location, highlighted while selected.
        private object LoadDataTemplate()
        {
            // This cell instance is passed to the triggers below, so each row reacts only to its
            // own selection state.
            var viewCell1 = new PickingListCell { StyleId = "ViewCell1" };

            var cellGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                RowSpacing = 0
            };
            // One auto-height row and one star column let the content grid span the full cell
            // width.
            cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var contentGrid = new Grid { Padding = new Thickness(10) };
            Grid.SetRow(contentGrid, 0);
            Grid.SetColumn(contentGrid, 0);
            // Two equal star columns split the row in half: the tag number goes in column 0 and
            // the sub-location in column 1.
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var gridSelectedTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("IsSelected", source: viewCell1),
                Value = "True"
            };
            gridSelectedTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = FindTemplateResource("CCellSelectedBackground")
            });
            contentGrid.Triggers.Add(gridSelectedTrigger);

            var tagNum = CreateTagLabel(viewCell1, "tagNum", 0, "TagNumber");
            contentGrid.Children.Add(tagNum);

            var subLocVal = CreateTagLabel(viewCell1, "SubLocVal", 1, "SubLoc");
            contentGrid.Children.Add(subLocVal);

            cellGrid.Children.Add(contentGrid);
            viewCell1.View = cellGrid;
            return viewCell1;
        }

        /// <summary>
        /// The name becomes the label's StyleId, column picks its half of the row, and textPath is
        /// the item property it displays.
        /// </summary>
        private Label CreateTagLabel(PickingListCell cell, string name, int column, string textPath)
        {
            var label = new Label { StyleId = name };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);

            label.SetBinding(Label.FontSizeProperty, new Binding(
                ".",
                converter: (IValueConverter)FindTemplateResource("TextFontSizeScreenConverter"),
                converterParameter: "false",
                source: "this.FontSize"));
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleTagged"));
            // The font-size binding above is a local value, so it takes precedence over any
            // FontSize setter in this style.
            label.Style = (Style)FindTemplateResource("lblLargeStyle");
            label.SetBinding(Label.TextProperty, new Binding(textPath));

            var labelSelectedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsSelected", source: cell),
                Value = "True"
            };
            labelSelectedTrigger.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = FindTemplateResource("TextSelectedBackground")
            });
            label.Triggers.Add(labelSelectedTrigger);

            return label;
        }

        private object FindTemplateResource(string key)
        {
            object value;
            // Page resources are checked first, so a page entry overrides an application entry
            // with the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // A key found in neither dictionary makes this indexer throw rather than return null.
            return Application.Current.Resources[key];
        }
    }
}
