/*
 * Builds a journey summary screen in code: a two-column grid of caption labels and bound value
 * labels inside a scroll view, above a row of Back, Map and Next buttons. Value labels get their
 * text from bindings, so what they show comes from the page's binding context. AutoSizeRows pushes
 * its flag to the grid's labels and makes them redraw.
 */
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using System;
using Xamarin.Forms;

namespace Brironix.VelroDex.Delivery.UI {
    public partial class JourneyHeaderPage : VelroDexContentPageWithStatusBar {
        public event EventHandler BackPressed;

        public event EventHandler NextPressed;

        public event EventHandler MapPressed;

        public bool AutoSizeRows {
            get {
                return autoSizeRows;
            }
            set {
                autoSizeRows = value;
                // Only labels added directly to the grid are reached, so the labels nested inside
                // a measure row's horizontal layout keep their setting.
                foreach (var b in this.journeyHeader.Children) {
                    if (b is VelroDexLabel) {
                        ((VelroDexLabel)b).AutoSizeMinimum = autoSizeRows;
                        ((VelroDexLabel)b).Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// The grid gets 15 auto-height rows, matching row indices 0 to 14 used below.
        /// </summary>
        private void InitializeComponent() {
            journeyHeader = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            for (int row = 0; row < 15; row++) {
                journeyHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            journeyHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            journeyHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            AddTextRow(0, "Number:", "JourneyNumber");
            AddTextRow(1, "Reference:", "Reference");
            AddTextRow(2, "Stops:", "CountStops");
            AddTextRow(3, "Planned start time:", "PlannedStartDateTime");
            AddTextRow(4, "Planned finish time:", "PlannedFinishDateTime");
            AddTextRow(5, "Notes:", "Notes");
            AddMeasureRow(6, "Total weight:", "TotalWeight", "WeightPer.PerCode");
            AddMeasureRow(7, "Total volume:", "TotalVolume", "VolumePer.PerCode");
            AddMeasureRow(8, "Vehicle max weight:", "VehicleMaxWeight", "WeightPer.PerCode");
            AddMeasureRow(9, "Vehicle max volume:", "VehicleMaxVolume", "VolumePer.PerCode");
            AddMeasureRow(10, "Max width:", "MaximumWidth", "LengthPer.PerCode");
            AddMeasureRow(11, "Max length:", "MaximumLength", "LengthPer.PerCode");
            AddTextRow(12, "Vehicle:", "VehicleName");
            AddTextRow(13, "Vehicle type:", "VehicleTypeName");
            AddTextRow(14, "Driver:", "DriverName");

            var scrollView = new ScrollView();
            Grid.SetColumn(scrollView, 0);
            Grid.SetRow(scrollView, 0);
            scrollView.Content = journeyHeader;

            var buttonGrid = new Grid { VerticalOptions = LayoutOptions.End };
            Grid.SetRow(buttonGrid, 1);
            Grid.SetColumn(buttonGrid, 0);
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            backButton = new VelroDexButton { Text = "Back", Kind = VelroDexButton.ButtonKind.Secondary };
            mapButton = new VelroDexButton { Text = "Map", Kind = VelroDexButton.ButtonKind.Primary };
            nextButton = new VelroDexButton { Text = "Next", Kind = VelroDexButton.ButtonKind.Primary };
            buttonGrid.Children.Add(backButton, 0, 0);
            buttonGrid.Children.Add(mapButton, 1, 0);
            buttonGrid.Children.Add(nextButton, 2, 0);

            var pageGrid = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10)
            };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            pageGrid.Children.Add(scrollView);
            pageGrid.Children.Add(buttonGrid);

            var pageLayout = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(pageLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pageLayout, AbsoluteLayoutFlags.All);
            pageLayout.Children.Add(pageGrid);

            Content = pageLayout;
        }

        private void AddTextRow(int row, string caption, string path) {
            journeyHeader.Children.Add(CreateCaptionLabel(caption), 0, row);
            journeyHeader.Children.Add(CreateValueLabel(path, null), 1, row);
        }

        /// <summary>
        /// A measure row shows the value and then its unit. For example, 1234.5 becomes
        /// "1,234.5000" (in an English culture), followed by " kg" if the unit path gives "kg".
        /// </summary>
        private void AddMeasureRow(int row, string caption, string valuePath, string unitPath) {
            journeyHeader.Children.Add(CreateCaptionLabel(caption), 0, row);

            var valueLayout = new StackLayout {
                Padding = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            valueLayout.Children.Add(CreateValueLabel(valuePath, "{0:N4}"));
            valueLayout.Children.Add(CreateValueLabel(unitPath, " {0}"));
            journeyHeader.Children.Add(valueLayout, 1, row);
        }

        private static VelroDexLabel CreateCaptionLabel(string caption) {
            var label = new VelroDexLabel { Text = caption };
            ApplyLabelFont(label);
            return label;
        }

        private static VelroDexLabel CreateValueLabel(string path, string stringFormat) {
            var label = new VelroDexLabel();
            label.SetBinding(Label.TextProperty, new Binding(path) { StringFormat = stringFormat });
            label.FontAttributes = FontAttributes.Bold;
            ApplyLabelFont(label);
            return label;
        }

        private static void ApplyLabelFont(VelroDexLabel label) {
            label.SetValue(VelroDexLabel.AutoAdjustFontSizeSupportProperty, AutoAdjustFontSizeTypes.Enabled);
            label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(VelroDexLabel));
        }
    }
}
