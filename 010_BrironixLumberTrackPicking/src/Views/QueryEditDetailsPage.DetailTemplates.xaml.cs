/*
 * Builds the detail list's row cells in code. A DataTemplate wraps a factory that lays out a
 * one-row grid of star-sized columns, each holding a bound label made by a shared helper. The grid
 * and its labels watch the cell's IsSelected property through DataTriggers, so a selected row
 * changes its background and text colour. Styles, colours and the font-size converter come from a
 * lookup that tries the page's resources before the application's. LoadVolumeTypeTemplate builds a
 * similar cell without the width column or the grid's background trigger.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Views
{
    using Model = Brironix.LumberTrack.Picking.Model;
    
    using Brironix.LumberTrack.Common;
    using Brironix.LumberTrack.Common.UI.Behaviors;
    using Brironix.LumberTrack.Common.UI.Controls;
    using Brironix.LumberTrack.Common.UI.Converters;

    public partial class QueryEditDetailsPage : HHStatusBarContentPage
    {
        /// <summary>
        /// Row template showing width, length, grade and pieces of a detail line.
        /// </summary>
        private DataTemplate CreateDetailTemplate()
        {
            // Passing the method group makes the template call CreateDetailCell once per row, so
            // each row gets its own cell, grid and triggers.
            return new DataTemplate(CreateDetailCell);
        }

        private PickingListCell CreateDetailCell()
        {
            var cell = new PickingListCell { StyleId = "ViewCell1" };

            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Star widths are relative: 0.7+0.7+1+0.8 = 3.2, so the grade column takes 1/3.2,
            // about 31% of the row width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });

            var selectedTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("IsSelected", source: cell),
                Value = "True"
            };
            selectedTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = FindStaticResource("CCellSelectedBackground")
            });
            grid.Triggers.Add(selectedTrigger);

            grid.Children.Add(CreateValueLabel(cell, "widthValue", "WidthQty", 0));
            grid.Children.Add(CreateValueLabel(cell, "lengthValue", "pcsLength", 1));
            grid.Children.Add(CreateValueLabel(cell, "gradeValue", "grade", 2));
            grid.Children.Add(CreateValueLabel(cell, "piecesValue", "FinalQty", 3));

            cell.View = grid;
            return cell;
        }

        /// <summary>
        /// Columns 0.8, 1 and 0.8 total 2.6. Only the labels' own triggers react to selection here,
        /// so the background stays unchanged.
        /// </summary>
        private PickingListCell LoadVolumeTypeTemplate()
        {
            var cell = new PickingListCell { StyleId = "ViewCell1" };
            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });
            grid.Children.Add(CreateValueLabel(cell, "lengthValue", "pcsLength", 0));
            grid.Children.Add(CreateValueLabel(cell, "gradeValue", "grade", 1));
            grid.Children.Add(CreateValueLabel(cell, "piecesValue", "FinalQty", 2));
            cell.View = grid;
            return cell;
        }

        private Label CreateValueLabel(PickingListCell cell, string name, string path, int column)
        {
            var label = new Label { StyleId = name };
            // With no source given, the path resolves against the BindingContext the label
            // inherits from the row item assigned to the cell.
            label.SetBinding(Label.TextProperty, path);
            // The cast throws InvalidCastException if the key holds something other than a Style.
            label.Style = (Style)FindStaticResource("lblLargeStyle");
            label.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            // The converter receives the literal string "this.FontSize" as its value and "false"
            // as its parameter. Its result, not the style, sets the font size.
            label.SetBinding(Label.FontSizeProperty, new Binding(
                ".",
                converter: (IValueConverter)FindStaticResource("TextFontSizeScreenConverter"),
                converterParameter: "false",
                source: "this.FontSize"));

            var selectedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsSelected", source: cell),
                Value = "True"
            };
            selectedTrigger.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = FindStaticResource("TextSelectedBackground")
            });
            label.Triggers.Add(selectedTrigger);

            return label;
        }

        private object FindStaticResource(string key)
        {
            object value;
            // Page resources are searched first, so a page key shadows an application key with the
            // same name. A null dictionary is skipped.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A missing key fails while the list builds a row, not at page construction.
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
