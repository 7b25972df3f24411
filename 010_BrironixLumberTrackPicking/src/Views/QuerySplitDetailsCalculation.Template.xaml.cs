/*
 * Builds the list cell for one split detail in code. The cell is a PickingListCell holding a grid
 * of five caption/value label pairs: width and length in row 0, count and max in row 1, and grade
 * alone in row 0's first column of row 2. LoadDataTemplate creates the controls and registers
 * their names on the cell. It places each pair in an inner grid from CreateDetailGrid and styles
 * each label through SetupLabel. Styles, colours and the font-size converter all come from
 * FindResource, which searches parentValues first, then the application resources, and throws if
 * the key is in neither.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class QuerySplitDetailsCalculation : HHStatusBarContentPage
    {
        private sealed partial class SplitDetailsCellTemplate
        {
            /// <summary>
            /// Resource holders searched in array order by FindResource; when null, only
            /// application resources are consulted.
            /// </summary>
            internal object[] parentValues;
            internal object root;

            #region Loaders

            /// <summary>
            /// Every call builds a fresh cell with its own labels, name scope and triggers, so no
            /// control is shared between rows of the list.
            /// </summary>
            internal object LoadDataTemplate()
            {
                #region cell and labels
                PickingListCell viewCell0 = new PickingListCell();
                Grid grid0 = new Grid();

                Label widthLabel = new Label();
                Label widthValue = new Label();
                Label lengthLabel = new Label();
                Label lengthValue = new Label();
                Label countLabel = new Label();
                Label countValue = new Label();
                Label maxLabel = new Label();
                Label maxValue = new Label();
                Label gradeLabel = new Label();
                Label gradeValue = new Label();
                #endregion

                #region names
                NameScope nameScope = new NameScope();
                // The scope hangs on this cell instance, so the same names registered by many
                // cells do not collide.
                NameScope.SetNameScope(viewCell0, nameScope);
                RegisterName(nameScope, "ViewCell1", viewCell0);
                RegisterName(nameScope, "widthLabel", widthLabel);
                RegisterName(nameScope, "widthValue", widthValue);
                RegisterName(nameScope, "lengthLabel", lengthLabel);
                RegisterName(nameScope, "lengthValue", lengthValue);
                RegisterName(nameScope, "countLabel", countLabel);
                RegisterName(nameScope, "countValue", countValue);
                RegisterName(nameScope, "maxLabel", maxLabel);
                RegisterName(nameScope, "maxValue", maxValue);
                RegisterName(nameScope, "gradeLabel", gradeLabel);
                RegisterName(nameScope, "gradeValue", gradeValue);
                #endregion

                #region grid0 and triggers
                // Three auto-height rows and two equal star columns; each child inner grid picks
                // its slot through Grid.SetRow and Grid.SetColumn in CreateDetailGrid.
                grid0.RowSpacing = 0;
                grid0.VerticalOptions = LayoutOptions.FillAndExpand;
                grid0.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid0.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid0.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid0.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid0.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                //SELECTED CELL STYLING
                DataTrigger dataTrigger = new DataTrigger(typeof(Grid))
                {
                    Binding = new Binding("IsSelected", source: viewCell0),
                    Value = "True"
                };
                Setter setter = new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = FindResource("CCellSelectedBackground")
                };
                dataTrigger.Setters.Add(setter);
                // While the cell's IsSelected is true, the whole grid takes the
                // CCellSelectedBackground colour; SetupLabel adds a matching text-colour trigger
                // to every label.
                grid0.Triggers.Add(dataTrigger);
                #endregion

                #region width
                // Row 0, column 0, so width sits top-left and length goes beside it in column 1.
                Grid grid1 = CreateDetailGrid(0, 0);

                // Unlike the other captions, which are fixed text, this caption comes from the
                // bound item's LabelName.
                widthLabel.SetBinding(Label.TextProperty, new Binding("LabelName", BindingMode.TwoWay));
                SetupLabel(widthLabel, viewCell0, 0, LayoutOptions.FillAndExpand);
                widthLabel.FontAttributes = FontAttributes.Bold;
                grid1.Children.Add(widthLabel);

                widthValue.SetBinding(Label.TextProperty, new Binding("WidthValue"));
                SetupLabel(widthValue, viewCell0, 1, LayoutOptions.FillAndExpand);
                grid1.Children.Add(widthValue);

                grid0.Children.Add(grid1);
                #endregion

                #region length
                Grid grid2 = CreateDetailGrid(0, 1);

                lengthLabel.Text = "Length:";
                SetupLabel(lengthLabel, viewCell0, 0, LayoutOptions.FillAndExpand);
                lengthLabel.FontAttributes = FontAttributes.Bold;
                grid2.Children.Add(lengthLabel);

                lengthValue.SetBinding(Label.TextProperty, new Binding("pcsLength"));
                SetupLabel(lengthValue, viewCell0, 1, LayoutOptions.FillAndExpand);
                grid2.Children.Add(lengthValue);

                grid0.Children.Add(grid2);
                #endregion

                #region count
                Grid grid3 = CreateDetailGrid(1, 0);

                countLabel.Text = "Count:";
                SetupLabel(countLabel, viewCell0, 0, LayoutOptions.FillAndExpand);
                countLabel.FontAttributes = FontAttributes.Bold;
                grid3.Children.Add(countLabel);

                countValue.SetBinding(Label.TextProperty, new Binding("updateQty"));
                SetupLabel(countValue, viewCell0, 1, LayoutOptions.FillAndExpand);
                grid3.Children.Add(countValue);

                grid0.Children.Add(grid3);
                #endregion

                #region max
                Grid grid4 = CreateDetailGrid(1, 1);

                maxLabel.Text = "Max:";
                SetupLabel(maxLabel, viewCell0, 0, LayoutOptions.FillAndExpand);
                maxLabel.FontAttributes = FontAttributes.Bold;
                grid4.Children.Add(maxLabel);

                maxValue.SetBinding(Label.TextProperty, new Binding("MaxValue"));
                SetupLabel(maxValue, viewCell0, 1, LayoutOptions.FillAndExpand);
                grid4.Children.Add(maxValue);

                grid0.Children.Add(grid4);
                #endregion

                #region grade
                Grid grid5 = CreateDetailGrid(2, 0);

                gradeLabel.Text = "Grade:";
                SetupLabel(gradeLabel, viewCell0, 0, LayoutOptions.FillAndExpand);
                gradeLabel.FontAttributes = FontAttributes.Bold;
                grid5.Children.Add(gradeLabel);

                gradeValue.SetBinding(Label.TextProperty, new Binding("grade"));
                // The grade value uses StartAndExpand instead of FillAndExpand, unlike every other
                // label, so it keeps its natural width at the start of its column.
                SetupLabel(gradeValue, viewCell0, 1, LayoutOptions.StartAndExpand);
                grid5.Children.Add(gradeValue);

                grid0.Children.Add(grid5);
                #endregion

                // The outer grid becomes the cell's only view; the cell, not the grid, is
                // returned.
                viewCell0.View = grid0;
                return viewCell0;
            }

            /// <summary>
            /// Registers the element under the name and also copies the name into StyleId, but only
            /// when StyleId is still null, so an existing StyleId is kept.
            /// </summary>
            private static void RegisterName(INameScope nameScope, string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }

            /// <summary>
            /// Single-row grid with the caption in a star column 0 and the value in an auto column
            /// 1; StartAndExpand keeps the pair against the left edge of its outer cell.
            /// </summary>
            private static Grid CreateDetailGrid(int row, int column)
            {
                Grid grid = new Grid();
                Grid.SetRow(grid, row);
                Grid.SetColumn(grid, column);
                grid.HorizontalOptions = LayoutOptions.StartAndExpand;
                grid.RowSpacing = 0;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                return grid;
            }

            /// <summary>
            /// Every label goes in row 0 of its inner grid; column 0 is the caption and column 1
            /// the value, as passed by LoadDataTemplate.
            /// </summary>
            private void SetupLabel(Label label, PickingListCell cell, int column, LayoutOptions horizontalOptions)
            {
                // FindResource throws if the key is missing, so a missing lblLargeStyle stops the
                // whole cell from being built.
                label.Style = (Style)FindResource("lblLargeStyle");
                label.HorizontalOptions = horizontalOptions;
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, column);

                // The binding source is the string literal itself; SelfPath hands that source to
                // TextFontSizeScreenConverter with parameter "false", and the converter's result
                // becomes the label's FontSize.
                label.SetBinding(Label.FontSizeProperty, new Binding(
                    Binding.SelfPath,
                    converter: (IValueConverter)FindResource("TextFontSizeScreenConverter"),
                    converterParameter: "false",
                    source: "this.FontSize"));

                // Each label needs its own trigger, because triggers are attached per element; it
                // recolours the text with CepicorLabel while the owning cell is selected.
                DataTrigger dataTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected", source: cell),
                    Value = "True"
                };
                Setter setter = new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = FindResource("CepicorLabel")
                };
                dataTrigger.Setters.Add(setter);
                label.Triggers.Add(dataTrigger);
            }

            /// <summary>
            /// The first match wins. For example, a key found both in a parent's resources and in
            /// the application's returns the parent's value.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        // Entries that are null or not a VisualElement give null from the cast and
                        // are skipped.
                        VisualElement element = parent as VisualElement;
                        if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
                        {
                            return value;
                        }
                    }
                }

                // Application resources are the fallback, reached only when no parent holds the
                // key or parentValues is null.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }

                // Thrown during LoadDataTemplate, this aborts creation of the cell rather than
                // leaving a style, colour or converter unset.
                throw new KeyNotFoundException(string.Format("StaticResource not found for key {0}", key));
            }

            #endregion Loaders
        }
    }
}
