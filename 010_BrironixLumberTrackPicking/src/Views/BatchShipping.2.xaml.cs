using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchShipping : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        #region Fields

        ToolbarItem sendIcon;
        ToolbarItem addIcon;
        ToolbarItem purge;
        PickingList ShippingList;

        #endregion

        #region Methods

        /// <summary>
        /// Builds the page in code: the outer rows and columns size through one shared font-size
        /// converter, so margins follow the screen, and the list fills the centre cell.
        /// </summary>
        void InitializeComponent()
        {
            var textFontSizeScreenConverter = new TextFontSizeScreenConverter();
            var resources = new ResourceDictionary();
            resources.Add("TextFontSizeScreenConverter", textFontSizeScreenConverter);
            resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());
            resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
            resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
            resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());

            sendIcon = new ToolbarItem();
            addIcon = new ToolbarItem();
            purge = new ToolbarItem();
            ShippingList = new PickingList();

            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("sendIcon", sendIcon);
            if (sendIcon.StyleId == null)
                sendIcon.StyleId = "sendIcon";
            nameScope.RegisterName("addIcon", addIcon);
            if (addIcon.StyleId == null)
                addIcon.StyleId = "addIcon";
            nameScope.RegisterName("purge", purge);
            if (purge.StyleId == null)
                purge.StyleId = "purge";
            nameScope.RegisterName("ShippingList", ShippingList);
            if (ShippingList.StyleId == null)
                ShippingList.StyleId = "ShippingList";

            Resources = resources;
            SetBinding(Page.TitleProperty, new Binding("Title"));

            sendIcon.Text = "[fa-send] Send";
            sendIcon.Order = ToolbarItemOrder.Secondary;
            ToolbarItems.Add(sendIcon);
            addIcon.Text = "[fa-add] Add";
            addIcon.Order = ToolbarItemOrder.Secondary;
            ToolbarItems.Add(addIcon);
            purge.Text = "[fa-minus] Purge";
            purge.Order = ToolbarItemOrder.Secondary;
            ToolbarItems.Add(purge);

            var grid = new Grid();
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            grid.Padding = new Thickness(0d);
            Grid.SetRow(grid, 0);
            Grid.SetColumn(grid, 0);
            grid.VerticalOptions = LayoutOptions.FillAndExpand;
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;

            var topRow = new RowDefinition();
            topRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", BindingMode.Default, textFontSizeScreenConverter, "false", null, "1"));
            grid.RowDefinitions.Add(topRow);
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            var bottomRow = new RowDefinition();
            bottomRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", BindingMode.Default, textFontSizeScreenConverter, "false", null, "1"));
            grid.RowDefinitions.Add(bottomRow);

            var leftColumn = new ColumnDefinition();
            leftColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", BindingMode.Default, textFontSizeScreenConverter, "false", null, "1"));
            grid.ColumnDefinitions.Add(leftColumn);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            var rightColumn = new ColumnDefinition();
            rightColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", BindingMode.Default, textFontSizeScreenConverter, "false", null, "1"));
            grid.ColumnDefinitions.Add(rightColumn);

            Grid.SetRow(ShippingList, 1);
            Grid.SetColumn(ShippingList, 1);
            ShippingList.HorizontalOptions = LayoutOptions.FillAndExpand;
            ShippingList.SetBinding(ListView.ItemsSourceProperty, new Binding("ShipmentList", BindingMode.TwoWay));

            var templateLoader = new ShippingListTemplate { root = this };
            var itemTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { itemTemplate, ShippingList, grid, this };
            ShippingList.ItemTemplate = itemTemplate;

            grid.Children.Add(ShippingList);
            Content = grid;
        }
        #endregion
    }
}
