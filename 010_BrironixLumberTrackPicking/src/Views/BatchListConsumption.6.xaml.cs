/*
 * Builds the row layout of a page's list in code and installs it as the list's item template once
 * the XAML has been loaded. The constructor calls LoadDataTemplate, whose factory creates a new
 * PickingListCell and a new control tree each time the list asks for a cell. Each label binds its
 * text to a property of the row's data item. Each label also has a trigger on the cell's own
 * IsSelected, so a selected row changes its background and text colours. The font-size converter
 * comes from the page's Resources, and the colours and styles come from Styles.Class; all of these
 * are looked up while a cell is being built, not while the page is constructed.
 */
#pragma warning disable RECS0003


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brironix.LumberTrack.Picking.Resources;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.ViewModels;
using Brironix.LumberTrack.Common.PickingModels;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BatchListConsumption : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
	{
        /// <summary>
        /// Order matters here: InitializeComponent creates the elements declared in XAML, including
        /// listView. Assigning ItemTemplate before it runs would use a field that is still null.
        /// </summary>
        public BatchListConsumption()
		{
			InitializeComponent();
            // The template object is created once per page. Its factory then runs once per cell,
            // so no label or grid is shared between rows.
            this.listView.ItemTemplate = this.LoadDataTemplate();
        }

        /// <summary>
        /// Returns a DataTemplate that builds one cell. The cell is a three-row grid: row 0 holds
        /// the order caption and number, row 1 holds two equal halves for status and location, and
        /// row 2 holds the started date on the left and the total tags to the right. Every
        /// caption/value pair follows the same pattern: the value label is bold and the caption is
        /// not.
        /// </summary>
        protected DataTemplate LoadDataTemplate()
        {
            // The lambda is not run here; the list calls it whenever it needs a new cell. A
            // missing Resources key therefore throws KeyNotFoundException at that moment, not when
            // the page is constructed.
            return new DataTemplate(() =>
            {
                // viewCell is both the cell that is returned and the binding source of every
                // selection trigger below. Highlighting therefore follows the cell's IsSelected
                // property, not any property of the data item.
                var viewCell = new PickingListCell();

                // Outer container for the whole row. InputTransparent true keeps this grid from
                // taking touch input itself. The horizontal padding of 5 on each side insets all
                // three rows equally.
                Grid parentGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Padding = new Thickness(5, 0, 5, 0),
                    InputTransparent = true
                };

                //Row definations
                parentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
                // All three rows are Auto, so each is as tall as its content, and the 0 passed
                // with Auto has no effect. The single star column spans the full cell width.
                parentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
                parentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });

                //Column defination
                parentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // While the cell's IsSelected matches "True", the setter paints the whole row with
                // CCellSelectedBackground. When the condition stops matching, the trigger restores
                // the previous background. Every label below repeats this pattern for its text
                // colour.
                parentGrid.Triggers.Add(new DataTrigger(typeof(Grid))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            // The cast requires the Styles.Class entry to be a Color; an entry of
                            // any other type throws InvalidCastException when a cell is built.
                            Property = Grid.BackgroundColorProperty,
                            Value = (Color)Styles.Class["CCellSelectedBackground"]
                            }
                        }
                });

                //First Grid
                Grid firstGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    ColumnSpacing = 0,
                    Padding = new Thickness(0, 0, 0, 0),
                    InputTransparent = false
                };

                //Row definations
                firstGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });

                //column definations
                firstGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });
                // Both columns are Auto, so the caption and the order number sit side by side at
                // their natural widths. Any remaining width in the row stays empty to their right.
                firstGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });


                Label orderLab = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)Styles.Class["lblLargeStyle"]
                };

                // Text comes from OrderLab on the cell's BindingContext, which the list sets to
                // the row's data item and which the label inherits through the grids. "{0}" shows
                // the value in its default string form.
                orderLab.SetBinding(Label.TextProperty, new Binding("OrderLab", stringFormat: "{0}"));

                // The path "." with a source of the literal string "this.FontSize" passes that
                // string itself, not a property value, to TextFontSizeScreenConverter, together
                // with the parameter "false". Whatever the converter returns becomes the font
                // size. Every label repeats this binding, so a change to the converter resizes
                // text across the whole row.
                orderLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resources["TextFontSizeScreenConverter"], converterParameter: "false", source: "this.FontSize"));

                // Switches the caption's text colour to CepicorLabel while the row is selected,
                // following the same IsSelected condition as the row background.
                orderLab.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            Property = Label.TextColorProperty,
                            Value = (Color)Styles.Class["CepicorLabel"]
                            }
                        }
                });

                //First Grid
                firstGrid.Children.Add(orderLab, 0, 0);


                // Value label for the order number. Unlike its caption, it is set bold further
                // down.
                Label orderVal = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)Styles.Class["lblLargeStyle"]
                };

                // Shows WONumber from the row's data item.
                orderVal.SetBinding(Label.TextProperty, new Binding("WONumber", stringFormat: "{0}"));


                orderVal.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resources["TextFontSizeScreenConverter"], converterParameter: "false", source: "this.FontSize"));

                orderVal.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);

                orderVal.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            Property = Label.TextColorProperty,
                            Value = (Color)Styles.Class["CepicorLabel"]
                            }
                        }
                });

                //First Grid
                firstGrid.Children.Add(orderVal, 1, 0);


                //Second Grid
                Grid secondGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    ColumnSpacing = 0,
                    Padding = new Thickness(0, 0, 0, 0),
                    InputTransparent = false
                };

                //Row definations
                secondGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });

                //column definations
                secondGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });
                // Status pair: the caption column is Auto and the value column is star, so the
                // value takes whatever is left of this half of the row.
                secondGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


                Label ordStatLab = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)Styles.Class["lblLargeStyle"]
                };

                // Status caption text, from StLab.
                ordStatLab.SetBinding(Label.TextProperty, new Binding("StLab", stringFormat: "{0}"));


                ordStatLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resources["TextFontSizeScreenConverter"], converterParameter: "false", source: "this.FontSize"));

                ordStatLab.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            Property = Label.TextColorProperty,
                            Value = (Color)Styles.Class["CepicorLabel"]
                            }
                        }
                });

                //Second Grid
                secondGrid.Children.Add(ordStatLab, 0, 0);


                Label ordStatVal = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)Styles.Class["lblLargeStyle"]
                };

                // Status value, from StVal; it is bold like the other values.
                ordStatVal.SetBinding(Label.TextProperty, new Binding("StVal", stringFormat: "{0}"));


                ordStatVal.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resources["TextFontSizeScreenConverter"], converterParameter: "false", source: "this.FontSize"));

                ordStatVal.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);

                ordStatVal.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            Property = Label.TextColorProperty,
                            Value = (Color)Styles.Class["CepicorLabel"]
                            }
                        }
                });

                //Second Grid
                secondGrid.Children.Add(ordStatVal, 1, 0);


                //Third Grid
                Grid thirdGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    ColumnSpacing = 0,
                    Padding = new Thickness(0, 0, 0, 0),
                    InputTransparent = false
                };

                //Row definations
                thirdGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });

                //column definations
                thirdGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });
                // The location pair uses the same Auto/star split as the status pair, so the two
                // halves line up the same way.
                thirdGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


                Label LocGridLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)Styles.Class["lblLargeStyle"]
                };

                // Location caption text, from LocLab.
                LocGridLabel.SetBinding(Label.TextProperty, new Binding("LocLab", stringFormat: "{0}"));


                LocGridLabel.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resources["TextFontSizeScreenConverter"], converterParameter: "false", source: "this.FontSize"));

                LocGridLabel.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            Property = Label.TextColorProperty,
                            Value = (Color)Styles.Class["CepicorLabel"]
                            }
                        }
                });

                //Third Grid
                thirdGrid.Children.Add(LocGridLabel, 0, 0);


                Label LocValue = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)Styles.Class["lblLargeStyle"]
                };

                // Location value, from Location.
                LocValue.SetBinding(Label.TextProperty, new Binding("Location", stringFormat: "{0}"));


                LocValue.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resources["TextFontSizeScreenConverter"], converterParameter: "false", source: "this.FontSize"));

                LocValue.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);

                LocValue.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            Property = Label.TextColorProperty,
                            Value = (Color)Styles.Class["CepicorLabel"]
                            }
                        }
                });

                //Third Grid
                thirdGrid.Children.Add(LocValue, 1, 0);


                //Middle Grid holding second and third Grid
                Grid middleGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    ColumnSpacing = 0,
                    Padding = new Thickness(0, 0, 0, 0)
                };

                //Row definations
                middleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });

                //column definations
                middleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Two star columns of weight 1 split middleGrid evenly: with a 300-unit width,
                // each block gets 150 regardless of how long its text is.
                middleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // The status block goes on the left and the location block on the right, both in
                // the single row.
                middleGrid.Children.Add(secondGrid, 0, 0);
                middleGrid.Children.Add(thirdGrid, 1, 0);

                // middleStack holds middleGrid and is what gets placed in row 1 of parentGrid.
                StackLayout middleStack = new StackLayout();
                middleStack.Children.Add(middleGrid);


                // Started caption; it is placed in the horizontal firstStack rather than directly
                // in a grid.
                Label StartedLab = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)Styles.Class["lblLargeStyle"]
                };

                // Started caption text, from StartedLab.
                StartedLab.SetBinding(Label.TextProperty, new Binding("StartedLab", stringFormat: "{0}"));

                StartedLab.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resources["TextFontSizeScreenConverter"], converterParameter: "false", source: "this.FontSize"));

                StartedLab.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            Property = Label.TextColorProperty,
                            Value = (Color)Styles.Class["CepicorLabel"]
                            }
                        }
                });


                Label StartedVal = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)Styles.Class["lblLargeStyle"]
                };

                // Shows StartedDate using "{0}", so the text is whatever the value's default
                // string conversion produces.
                StartedVal.SetBinding(Label.TextProperty, new Binding("StartedDate", stringFormat: "{0}"));


                StartedVal.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resources["TextFontSizeScreenConverter"], converterParameter: "false", source: "this.FontSize"));

                StartedVal.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);

                StartedVal.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            Property = Label.TextColorProperty,
                            Value = (Color)Styles.Class["CepicorLabel"]
                            }
                        }
                });

                Grid.SetColumn(StartedVal, 1);


                Label TotalTagsGridLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)Styles.Class["lblLargeStyle"]
                };

                // Total-tags caption text, from LabelTotalTags.
                TotalTagsGridLabel.SetBinding(Label.TextProperty, new Binding("LabelTotalTags", stringFormat: "{0}"));


                TotalTagsGridLabel.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resources["TextFontSizeScreenConverter"], converterParameter: "false", source: "this.FontSize"));

                TotalTagsGridLabel.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            Property = Label.TextColorProperty,
                            Value = (Color)Styles.Class["CepicorLabel"]
                            }
                        }
                });


                Label TotalTagsValue = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)Styles.Class["lblLargeStyle"]
                };

                // Total-tags count, from TotalTags; it is bold like the other values.
                TotalTagsValue.SetBinding(Label.TextProperty, new Binding("TotalTags", stringFormat: "{0}"));


                TotalTagsValue.SetBinding(Label.FontSizeProperty, new Binding(".", converter: (IValueConverter)Resources["TextFontSizeScreenConverter"], converterParameter: "false", source: "this.FontSize"));

                TotalTagsValue.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);

                TotalTagsValue.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: viewCell),
                    Value = "True",
                    Setters =
                        {
                            new Setter
                            {
                            Property = Label.TextColorProperty,
                            Value = (Color)Styles.Class["CepicorLabel"]
                            }
                        }
                });

                Grid.SetColumn(TotalTagsValue, 1);


                Grid innerGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    ColumnSpacing = 0,
                    Padding = new Thickness(0, 0, 0, 0)
                };

                //Row definations
                innerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });


                //Column defination
                innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });
                // The started pair sits in an Auto column sized to its content, and the tags pair
                // gets the remaining width as the star column.
                innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


                //First Stacklayout
                StackLayout firstStack = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal
                };

                // A horizontal StackLayout places children left to right in the order they are
                // added, so the caption appears before the date.
                firstStack.Children.Add(StartedLab);
                firstStack.Children.Add(StartedVal);

                //StackLayout innerGrid
                innerGrid.Children.Add(firstStack, 0, 0);


                //Second Stacklayout
                StackLayout secondStack = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                // Caption before count, for the same reason. Because secondStack uses
                // CenterAndExpand, the pair is centred within its star column instead of sitting
                // at its left edge.
                secondStack.Children.Add(TotalTagsGridLabel);
                secondStack.Children.Add(TotalTagsValue);

                //StackLayout innerGrid
                innerGrid.Children.Add(secondStack, 1, 0);

                // bottomStack wraps innerGrid for row 2 in the same way that middleStack wraps
                // middleGrid for row 1.
                StackLayout bottomStack = new StackLayout();
                bottomStack.Children.Add(innerGrid);


                //firstGrid added to parentGrid
                parentGrid.Children.Add(firstGrid, 0, 0);

                //middleStack added to parentGrid
                parentGrid.Children.Add(middleStack, 0, 1);

                //bottomStack added to parentGrid
                parentGrid.Children.Add(bottomStack, 0, 2);

                // Assigns the finished tree as the cell's content. The cell itself is returned,
                // not the grid, because a ListView item template must produce a Cell.
                viewCell.View = parentGrid;
                return viewCell;
            });
        }
    }
}
