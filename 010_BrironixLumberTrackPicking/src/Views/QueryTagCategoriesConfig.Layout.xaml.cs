/*
 * Builds the page's whole view tree in code: a three-by-three root grid whose centre cell scrolls
 * a search bar (hidden picker, scan entry, Go and Undo buttons) above a tag row and six category
 * sections. Text, visibility and enabled state come from bindings to the page's binding context.
 * Each control is kept in a field and registered by name. The finished grid becomes the page
 * content last.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class QueryTagCategoriesConfig : Common.UI.Controls.HHStatusBarContentPage
    {
        private StackLayout StckSearchBar;
        private Label protypeLabel, tagToUndo, tagLabel, tagValue, cat1Label, cat2Label, cat3Label, cat4Label, cat5Label, cat6Label;
        private HHPicker codeMaster, cboCat1, cboCat2, cboCat3, cboCat4, cboCat5, cboCat6;
        private HHScanEntry entrySearchValue;
        private HHButton searchButton, undoButton;
        private HHIconEntryCateg cat1Value, cat2Value, cat3Value, cat4Value, cat5Value, cat6Value;

        private void InitializeComponent()
        {
            var textFontSizeScreenConverter = new TextFontSizeScreenConverter();

            var resources = new ResourceDictionary();
            this.Resources = resources;
            resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
            resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
            resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());
            resources.Add("TextFontSizeScreenConverter", textFontSizeScreenConverter);
            resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());
            this.Resources = resources;

            var labelLargeStyle = (Style)Application.Current.Resources["lblLargeStyle"];
            var buttonSecondaryStyle = (Style)Application.Current.Resources["ButtonSecondaryEnabled"];

            // Root grid
            var rootGrid = new Grid();
            AbsoluteLayout.SetLayoutBounds(rootGrid, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(rootGrid, AbsoluteLayoutFlags.All);
            rootGrid.Padding = new Thickness(0d);
            rootGrid.RowSpacing = 0d;

            var headerRow = new RowDefinition();
            headerRow.SetBinding(RowDefinition.HeightProperty, ScreenSizeBinding("1", textFontSizeScreenConverter));
            rootGrid.RowDefinitions.Add(headerRow);
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            var footerRow = new RowDefinition();
            footerRow.SetBinding(RowDefinition.HeightProperty, ScreenSizeBinding("1", textFontSizeScreenConverter));
            rootGrid.RowDefinitions.Add(footerRow);

            var leftColumn = new ColumnDefinition();
            leftColumn.SetBinding(ColumnDefinition.WidthProperty, ScreenSizeBinding("1", textFontSizeScreenConverter));
            rootGrid.ColumnDefinitions.Add(leftColumn);
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var rightColumn = new ColumnDefinition();
            rightColumn.SetBinding(ColumnDefinition.WidthProperty, ScreenSizeBinding("1", textFontSizeScreenConverter));
            rootGrid.ColumnDefinitions.Add(rightColumn);

            var contentRows = new StackLayout();
            Grid.SetRow(contentRows, 1);
            Grid.SetColumn(contentRows, 1);
            contentRows.Padding = new Thickness(0d);
            contentRows.VerticalOptions = LayoutOptions.FillAndExpand;

            var scrlContent = new ScrollView();

            var contentGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Search bar
            StckSearchBar = new StackLayout();
            Grid.SetRow(StckSearchBar, 0);
            Grid.SetColumn(StckSearchBar, 0);

            var searchGrid = new Grid { HorizontalOptions = LayoutOptions.Fill };
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.4, GridUnitType.Star) });

            protypeLabel = new Label();
            protypeLabel.Text = "Protype";
            Grid.SetColumn(protypeLabel, 0);
            Grid.SetRow(protypeLabel, 0);
            protypeLabel.FontAttributes = FontAttributes.Bold;
            protypeLabel.Style = labelLargeStyle;
            protypeLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            protypeLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            protypeLabel.IsVisible = false;
            searchGrid.Children.Add(protypeLabel);

            codeMaster = new HHPicker();
            codeMaster.HorizontalOptions = LayoutOptions.FillAndExpand;
            codeMaster.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0d));
            Grid.SetColumn(codeMaster, 0);
            Grid.SetRow(codeMaster, 1);
            codeMaster.IsVisible = false;
            Grid.SetColumnSpan(codeMaster, 2);
            searchGrid.Children.Add(codeMaster);

            entrySearchValue = new HHScanEntry();
            Grid.SetColumn(entrySearchValue, 0);
            Grid.SetRow(entrySearchValue, 2);
            entrySearchValue.SetValue(HHScanEntry.PlaceholderProperty, "Scan a Tag #");
            entrySearchValue.SetValue(HHScanEntry.FontSizeProperty, "Small");
            entrySearchValue.VerticalOptions = LayoutOptions.Center;
            searchGrid.Children.Add(entrySearchValue);

            searchButton = new HHButton();
            Grid.SetColumn(searchButton, 1);
            Grid.SetRow(searchButton, 2);
            searchButton.SetValue(Button.TextProperty, " Go ");
            searchButton.Style = buttonSecondaryStyle;
            searchButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsVisibleGridNewelements"));
            searchButton.SetValue(Button.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, searchButton));
            searchButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            searchGrid.Children.Add(searchButton);

            tagToUndo = new Label();
            tagToUndo.SetBinding(Label.TextProperty, new Binding("TagNumberSearch", BindingMode.OneWay));
            Grid.SetColumn(tagToUndo, 0);
            Grid.SetRow(tagToUndo, 3);
            tagToUndo.FontAttributes = FontAttributes.Bold;
            tagToUndo.Style = labelLargeStyle;
            tagToUndo.FontSize = Device.GetNamedSize(NamedSize.Small, tagToUndo);
            tagToUndo.HorizontalOptions = LayoutOptions.FillAndExpand;
            tagToUndo.VerticalOptions = LayoutOptions.CenterAndExpand;
            searchGrid.Children.Add(tagToUndo);

            undoButton = new HHButton();
            undoButton.SetValue(Button.TextProperty, " Undo ");
            undoButton.Style = buttonSecondaryStyle;
            undoButton.VerticalOptions = LayoutOptions.StartAndExpand;
            Grid.SetColumn(undoButton, 1);
            Grid.SetRow(undoButton, 3);
            undoButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsVisibleGridNewelements"));
            undoButton.SetValue(Button.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, undoButton));
            undoButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            searchGrid.Children.Add(undoButton);

            StckSearchBar.Children.Add(searchGrid);
            contentGrid.Children.Add(StckSearchBar);

            // Tag details and categories
            var detailGrid = new Grid();
            Grid.SetRow(detailGrid, 1);
            Grid.SetColumn(detailGrid, 0);
            detailGrid.RowSpacing = 0d;
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var detailStack = new StackLayout();
            Grid.SetRow(detailStack, 0);
            Grid.SetColumn(detailStack, 0);

            var tagGrid = new Grid { HorizontalOptions = LayoutOptions.CenterAndExpand };
            tagGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "CCellSelectedBackground");
            tagGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleTagGrid"));
            tagGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tagGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.3, GridUnitType.Star) });
            tagGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            tagLabel = new Label();
            tagLabel.Text = "Tag:";
            tagLabel.Style = labelLargeStyle;
            tagLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            tagLabel.FontAttributes = FontAttributes.Bold;
            Grid.SetRow(tagLabel, 0);
            Grid.SetColumn(tagLabel, 0);
            tagLabel.FontSize = Device.GetNamedSize(NamedSize.Large, tagLabel);
            tagGrid.Children.Add(tagLabel);

            tagValue = new Label();
            tagValue.SetBinding(Label.TextProperty, new Binding("TagNumber"));
            tagValue.Style = labelLargeStyle;
            tagValue.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(tagValue, 0);
            Grid.SetColumn(tagValue, 1);
            tagValue.FontSize = Device.GetNamedSize(NamedSize.Large, tagValue);
            tagGrid.Children.Add(tagValue);

            detailStack.Children.Add(tagGrid);

            detailStack.Children.Add(CreateCategorySection(1, textFontSizeScreenConverter, labelLargeStyle, out cat1Label, out cboCat1, out cat1Value));
            detailStack.Children.Add(CreateCategorySection(2, textFontSizeScreenConverter, labelLargeStyle, out cat2Label, out cboCat2, out cat2Value));
            detailStack.Children.Add(CreateCategorySection(3, textFontSizeScreenConverter, labelLargeStyle, out cat3Label, out cboCat3, out cat3Value));
            detailStack.Children.Add(CreateCategorySection(4, textFontSizeScreenConverter, labelLargeStyle, out cat4Label, out cboCat4, out cat4Value));
            detailStack.Children.Add(CreateCategorySection(5, textFontSizeScreenConverter, labelLargeStyle, out cat5Label, out cboCat5, out cat5Value));
            detailStack.Children.Add(CreateCategorySection(6, textFontSizeScreenConverter, labelLargeStyle, out cat6Label, out cboCat6, out cat6Value));

            detailGrid.Children.Add(detailStack);
            contentGrid.Children.Add(detailGrid);
            scrlContent.Content = contentGrid;
            contentRows.Children.Add(scrlContent);
            rootGrid.Children.Add(contentRows);

            // Named elements
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterElement(nameScope, "StckSearchBar", StckSearchBar);
            RegisterElement(nameScope, "protypeLabel", protypeLabel);
            RegisterElement(nameScope, "codeMaster", codeMaster);
            RegisterElement(nameScope, "entrySearchValue", entrySearchValue);
            RegisterElement(nameScope, "searchButton", searchButton);
            RegisterElement(nameScope, "tagToUndo", tagToUndo);
            RegisterElement(nameScope, "undoButton", undoButton);
            RegisterElement(nameScope, "tagLabel", tagLabel);
            RegisterElement(nameScope, "tagValue", tagValue);
            RegisterElement(nameScope, "cat1Label", cat1Label);
            RegisterElement(nameScope, "cboCat1", cboCat1);
            RegisterElement(nameScope, "cat1Value", cat1Value);
            RegisterElement(nameScope, "cat2Label", cat2Label);
            RegisterElement(nameScope, "cboCat2", cboCat2);
            RegisterElement(nameScope, "cat2Value", cat2Value);
            RegisterElement(nameScope, "cat3Label", cat3Label);
            RegisterElement(nameScope, "cboCat3", cboCat3);
            RegisterElement(nameScope, "cat3Value", cat3Value);
            RegisterElement(nameScope, "cat4Label", cat4Label);
            RegisterElement(nameScope, "cboCat4", cboCat4);
            RegisterElement(nameScope, "cat4Value", cat4Value);
            RegisterElement(nameScope, "cat5Label", cat5Label);
            RegisterElement(nameScope, "cboCat5", cboCat5);
            RegisterElement(nameScope, "cat5Value", cat5Value);
            RegisterElement(nameScope, "cat6Label", cat6Label);
            RegisterElement(nameScope, "cboCat6", cboCat6);
            RegisterElement(nameScope, "cat6Value", cat6Value);

            SetValue(ContentPage.ContentProperty, rootGrid);
        }

        /// <summary>
        /// The binding's source is the given object itself (path "."), so the converter, called
        /// with parameter "false", turns a constant such as "1" into the row height or column
        /// width.
        /// </summary>
        private static Binding ScreenSizeBinding(object source, IValueConverter converter)
        {
            return new Binding(".", converter: converter, converterParameter: "false", source: source);
        }

        private static void RegisterElement(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // A StyleId that is already set is left as it is; only unset ones take the registered
            // name.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// The number is built into every binding path: for 3 it binds IsVisibleCat3,
        /// LabelNameCat3, IsVisibleCboCat3, Cat3Value and IsVisibleEntryCat3.
        /// </summary>
        private static StackLayout CreateCategorySection(int number, IValueConverter fontSizeConverter, Style labelStyle,
            out Label label, out HHPicker picker, out HHIconEntryCateg entry)
        {
            var section = new StackLayout();
            section.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleCat" + number));

            label = new Label();
            label.SetBinding(Label.TextProperty, new Binding("LabelNameCat" + number));
            label.Style = labelStyle;
            label.HorizontalOptions = LayoutOptions.FillAndExpand;
            label.FontAttributes = FontAttributes.Bold;
            label.SetBinding(Label.FontSizeProperty, ScreenSizeBinding("this.FontSize", fontSizeConverter));
            section.Children.Add(label);

            var pickerHolder = new StackLayout();
            pickerHolder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleCboCat" + number, BindingMode.OneWay));
            picker = new HHPicker();
            picker.HorizontalOptions = LayoutOptions.FillAndExpand;
            picker.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0d));
            pickerHolder.Children.Add(picker);
            section.Children.Add(pickerHolder);

            entry = new HHIconEntryCateg();
            entry.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0d));
            ((HHIconEntry)entry).Keyboard = Keyboard.Text;
            // Two-way, so text typed into the entry is written back to the matching Cat value
            // property.
            entry.SetBinding(HHIconEntry.TextProperty, new Binding("Cat" + number + "Value", BindingMode.TwoWay));
            entry.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleEntryCat" + number, BindingMode.OneWay));
            section.Children.Add(entry);

            return section;
        }
    }
}
