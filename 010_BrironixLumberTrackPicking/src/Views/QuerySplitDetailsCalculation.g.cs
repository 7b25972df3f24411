namespace Brironix.LumberTrack.Picking.Views {
    using System;
    using System.Collections.Generic;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Brironix.LumberTrack.Common.UI.Controls;
    using Brironix.LumberTrack.Common.UI.Converters;
    
    
    public partial class QuerySplitDetailsCalculation : Brironix.LumberTrack.Common.UI.Controls.HHStatusBarContentPage {
        
        private ToolbarItem saveIcon;
        private Grid GridScanEntries;
        private Label pcsLabel, mbfLabel, feetLabel, origLabel, currLabel, pcsOrigValue, mbfOrigValue, feetOrigValue, pcsCurrValue, mbfCurrValue, feetCurrValue;
        private HHIconEntry scanValue1, scanValue2, scanValue3;
        private PickingList TagDetailsList;

        private void InitializeComponent() {
            TextFontSizeScreenConverter textFontSizeScreenConverter = new TextFontSizeScreenConverter();
            ResourceDictionary resources = new ResourceDictionary();
            resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
            resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
            resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());
            resources.Add("TextFontSizeScreenConverter", textFontSizeScreenConverter);
            resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());
            this.Resources = resources;

            this.SetBinding(Page.TitleProperty, "Title");

            saveIcon = new ToolbarItem();
            saveIcon.Text = "";
            saveIcon.Order = ToolbarItemOrder.Secondary;
            saveIcon.Icon = "save.png";
            this.ToolbarItems.Add(saveIcon);

            GridScanEntries = new Grid();
            AbsoluteLayout.SetLayoutBounds(GridScanEntries, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(GridScanEntries, AbsoluteLayoutFlags.All);
            GridScanEntries.Padding = new Thickness(5.0, 0.0, 5.0, 0.0);
            GridScanEntries.Margin = new Thickness(0.0);
            GridScanEntries.RowSpacing = 0.0;
            GridScanEntries.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridScanEntries.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridScanEntries.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridScanEntries.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            GridScanEntries.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            GridScanEntries.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Grid summaryGrid = new Grid();
            Grid.SetRow(summaryGrid, 0);
            Grid.SetColumn(summaryGrid, 0);
            Grid.SetColumnSpan(summaryGrid, 3);
            summaryGrid.VerticalOptions = LayoutOptions.Fill;
            summaryGrid.BackgroundColor = (Color)FindStaticResource("CepicorTeal");
            summaryGrid.Padding = new Thickness(5.0, 0.0, 5.0, 0.0);
            summaryGrid.Margin = new Thickness(0.0);
            summaryGrid.RowSpacing = 0.0;
            summaryGrid.ColumnSpacing = 10.0;
            summaryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            summaryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            summaryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            Label cornerLabel = new Label();
            Grid.SetRow(cornerLabel, 0);
            Grid.SetColumn(cornerLabel, 0);
            cornerLabel.Text = "";
            summaryGrid.Children.Add(cornerLabel);

            pcsLabel = new Label();
            pcsLabel.Text = "PCS";
            ArrangeSummaryLabel(pcsLabel, 0, 1, textFontSizeScreenConverter);
            pcsLabel.FontAttributes = FontAttributes.Bold;
            summaryGrid.Children.Add(pcsLabel);

            mbfLabel = new Label();
            mbfLabel.SetBinding(Label.TextProperty, "LabelUnits");
            ArrangeSummaryLabel(mbfLabel, 0, 2, textFontSizeScreenConverter);
            mbfLabel.FontAttributes = FontAttributes.Bold;
            summaryGrid.Children.Add(mbfLabel);

            feetLabel = new Label();
            feetLabel.Text = "FEET";
            ArrangeSummaryLabel(feetLabel, 0, 3, textFontSizeScreenConverter);
            feetLabel.FontAttributes = FontAttributes.Bold;
            summaryGrid.Children.Add(feetLabel);

            origLabel = new Label();
            origLabel.Text = "Orig:";
            ArrangeSummaryLabel(origLabel, 1, 0, textFontSizeScreenConverter);
            origLabel.FontAttributes = FontAttributes.Bold;
            summaryGrid.Children.Add(origLabel);

            currLabel = new Label();
            currLabel.Text = "Curr:";
            ArrangeSummaryLabel(currLabel, 2, 0, textFontSizeScreenConverter);
            currLabel.FontAttributes = FontAttributes.Bold;
            summaryGrid.Children.Add(currLabel);

            pcsOrigValue = new Label();
            ArrangeSummaryLabel(pcsOrigValue, 1, 1, textFontSizeScreenConverter);
            pcsOrigValue.SetBinding(Label.TextProperty, new Binding("OriginalCount", BindingMode.OneWay));
            summaryGrid.Children.Add(pcsOrigValue);

            mbfOrigValue = new Label();
            ArrangeSummaryLabel(mbfOrigValue, 1, 2, textFontSizeScreenConverter);
            mbfOrigValue.SetBinding(Label.TextProperty, new Binding("OriginalVol", BindingMode.OneWay));
            summaryGrid.Children.Add(mbfOrigValue);

            feetOrigValue = new Label();
            ArrangeSummaryLabel(feetOrigValue, 1, 3, textFontSizeScreenConverter);
            feetOrigValue.SetBinding(Label.TextProperty, new Binding("OriginaLineal", BindingMode.OneWay));
            summaryGrid.Children.Add(feetOrigValue);

            pcsCurrValue = new Label();
            ArrangeSummaryLabel(pcsCurrValue, 2, 1, textFontSizeScreenConverter);
            pcsCurrValue.SetBinding(Label.TextProperty, new Binding("WrkCount", BindingMode.OneWay));
            summaryGrid.Children.Add(pcsCurrValue);

            mbfCurrValue = new Label();
            ArrangeSummaryLabel(mbfCurrValue, 2, 2, textFontSizeScreenConverter);
            mbfCurrValue.SetBinding(Label.TextProperty, new Binding("WrkVol", BindingMode.OneWay));
            summaryGrid.Children.Add(mbfCurrValue);

            feetCurrValue = new Label();
            ArrangeSummaryLabel(feetCurrValue, 2, 3, textFontSizeScreenConverter);
            feetCurrValue.SetBinding(Label.TextProperty, new Binding("WrkLineal", BindingMode.OneWay));
            summaryGrid.Children.Add(feetCurrValue);

            GridScanEntries.Children.Add(summaryGrid);

            scanValue1 = new HHIconEntry();
            ArrangeScanEntry(scanValue1, 0, "Width", "WidthScanValue");
            GridScanEntries.Children.Add(scanValue1);

            scanValue2 = new HHIconEntry();
            ArrangeScanEntry(scanValue2, 1, "Length", "LengthScanValue");
            GridScanEntries.Children.Add(scanValue2);

            scanValue3 = new HHIconEntry();
            ArrangeScanEntry(scanValue3, 2, "Grade", "GradeScanValue");
            GridScanEntries.Children.Add(scanValue3);

            TagDetailsList = new PickingList();
            Grid.SetRow(TagDetailsList, 2);
            Grid.SetColumn(TagDetailsList, 0);
            Grid.SetColumnSpan(TagDetailsList, 3);
            TagDetailsList.SetBinding(global::Xamarin.Forms.ItemsView<Xamarin.Forms.Cell>.ItemsSourceProperty, new Binding("Details", BindingMode.OneWay));
            TagDetailsList.VerticalOptions = LayoutOptions.FillAndExpand;
            DataTemplate detailsTemplate = new DataTemplate();
            SplitDetailsCellTemplate detailsTemplateLoader = new SplitDetailsCellTemplate();
            detailsTemplateLoader.parentValues = new object[] { detailsTemplate, TagDetailsList, GridScanEntries, this };
            detailsTemplateLoader.root = this;
            ((IDataTemplate)detailsTemplate).LoadTemplate = new Func<object>(detailsTemplateLoader.LoadDataTemplate);
            TagDetailsList.SetValue(global::Xamarin.Forms.ItemsView<Xamarin.Forms.Cell>.ItemTemplateProperty, detailsTemplate);
            GridScanEntries.Children.Add(TagDetailsList);

            INameScope nameScope = NameScope.GetNameScope(this);
            if (nameScope == null) {
                nameScope = new NameScope();
            }
            NameScope.SetNameScope(this, nameScope);
            RegisterElementName(nameScope, "saveIcon", saveIcon);
            RegisterElementName(nameScope, "GridScanEntries", GridScanEntries);
            RegisterElementName(nameScope, "pcsLabel", pcsLabel);
            RegisterElementName(nameScope, "mbfLabel", mbfLabel);
            RegisterElementName(nameScope, "feetLabel", feetLabel);
            RegisterElementName(nameScope, "origLabel", origLabel);
            RegisterElementName(nameScope, "currLabel", currLabel);
            RegisterElementName(nameScope, "pcsOrigValue", pcsOrigValue);
            RegisterElementName(nameScope, "mbfOrigValue", mbfOrigValue);
            RegisterElementName(nameScope, "feetOrigValue", feetOrigValue);
            RegisterElementName(nameScope, "pcsCurrValue", pcsCurrValue);
            RegisterElementName(nameScope, "mbfCurrValue", mbfCurrValue);
            RegisterElementName(nameScope, "feetCurrValue", feetCurrValue);
            RegisterElementName(nameScope, "scanValue1", scanValue1);
            RegisterElementName(nameScope, "scanValue2", scanValue2);
            RegisterElementName(nameScope, "scanValue3", scanValue3);
            RegisterElementName(nameScope, "TagDetailsList", TagDetailsList);

            this.Content = GridScanEntries;
        }

        private void ArrangeSummaryLabel(Label label, int row, int column, IValueConverter fontSizeConverter) {
            label.Style = (Style)FindStaticResource("lblLargeStyle");
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            label.TextColor = Color.White;
            label.SetBinding(Label.FontSizeProperty, new Binding(".", BindingMode.Default, fontSizeConverter, "false", null, "this.FontSize"));
        }

        private void ArrangeScanEntry(HHIconEntry entry, int column, string placeholder, string valuePath) {
            entry.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0.0));
            Grid.SetRow(entry, 1);
            Grid.SetColumn(entry, column);
            entry.SetValue(HHIconEntry.PlaceholderProperty, placeholder);
            entry.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleScanEntriesSection");
            entry.Keyboard = Keyboard.Text;
            entry.SetBinding(HHIconEntry.TextProperty, new Binding(valuePath, BindingMode.OneWay));
        }

        private object FindStaticResource(string key) {
            object value;
            if (this.Resources != null && this.Resources.TryGetValue(key, out value)) {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }

        private static void RegisterElementName(INameScope nameScope, string name, Element element) {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null) {
                element.StyleId = name;
            }
        }
    }
}
