using Xamarin.Forms;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchTagCategories : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        ToolbarItem sendIcon, addIcon, purgeIcon;
        PickingList TagCategoriesList;
        BatchTagCategories BatchTagCategoriesOffLine;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            var textFontSizeScreenConverter = new TextFontSizeScreenConverter();
            var resources = new ResourceDictionary();
            resources.Add("TextFontSizeScreenConverter", textFontSizeScreenConverter);
            resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());
            resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
            resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
            resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());
            Resources = resources;

            BatchTagCategoriesOffLine = this;

            sendIcon = new ToolbarItem { Text = "[fa-send] Send", Order = ToolbarItemOrder.Secondary };
            ToolbarItems.Add(sendIcon);
            addIcon = new ToolbarItem { Text = "[fa-add] Add", Order = ToolbarItemOrder.Secondary };
            ToolbarItems.Add(addIcon);
            purgeIcon = new ToolbarItem { Text = "[fa-minus] Purge", Order = ToolbarItemOrder.Secondary };
            ToolbarItems.Add(purgeIcon);

            var layout = new Grid
            {
                BackgroundColor = (Color)Application.Current.Resources["ClayoutBackGroundColor"],
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutBounds(layout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(layout, AbsoluteLayoutFlags.All);

            var topRow = new RowDefinition();
            topRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "1"));
            layout.RowDefinitions.Add(topRow);
            layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            var bottomRow = new RowDefinition();
            bottomRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "1"));
            layout.RowDefinitions.Add(bottomRow);

            var leftColumn = new ColumnDefinition();
            leftColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "1"));
            layout.ColumnDefinitions.Add(leftColumn);
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var rightColumn = new ColumnDefinition();
            rightColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: "1"));
            layout.ColumnDefinitions.Add(rightColumn);

            TagCategoriesList = new PickingList();
            Grid.SetRow(TagCategoriesList, 1);
            Grid.SetColumn(TagCategoriesList, 1);
            TagCategoriesList.HorizontalOptions = LayoutOptions.FillAndExpand;
            TagCategoriesList.SetBinding(ListView.ItemsSourceProperty, new Binding("TagCategoriesList", BindingMode.TwoWay));
            TagCategoriesList.ItemTemplate = new DataTemplate(CreateTagCategoryCell);
            layout.Children.Add(TagCategoriesList);

            Content = layout;
        }

        // The tag category row of the list: Tag#, ST, product type and the six categories.
        object CreateTagCategoryCell() =>
            Helpers.LabelPairsCell(("Tag#:", "TagNum"), ("ST:", "Status"), ("Type:", "ProType"), ("Cat1:", "TagCat1"), ("Cat2:", "TagCat2"),
                ("Cat3:", "TagCat3"), ("Cat4:", "TagCat4"), ("Cat5:", "TagCat5"), ("Cat6:", "TagCat6"));
    }
}
