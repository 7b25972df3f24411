/*
 * Builds the consumption batch page in code: converter resources, a bound title, three secondary
 * toolbar items, and a 3x3 grid whose centre cell holds a PickingList bound two-way to
 * WorkOrderList. The toolbar handlers act through the BatchListConsumptionViewModel in
 * BindingContext and then refresh the list, except Add, which opens a modal page.
 */
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Newtonsoft.Json;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchListConsumption : Common.UI.Controls.HHStatusBarContentPage, Common.UI.Interfaces.IPermissionRequest<Common.UI.Interfaces.StoragePermission>
	{
        private ToolbarItem sendIcon;
        private ToolbarItem addIcon;
        private ToolbarItem purge;
        private PickingList TagList;

		public BatchListConsumption ()
		{
			// The refresh runs only if BindingContext is already a BatchListConsumptionViewModel
			// at this point; otherwise the "as" cast yields null and this call is skipped.
			InitializeComponent ();
            (this.BindingContext as BatchListConsumptionViewModel)?.RefreshWorkOrderList();
		}

        /// <summary>
        /// The edge rows and columns take their size from textFontSizeScreenConverter (source "1",
        /// parameter "false"), and the star-sized centre cell takes the rest.
        /// </summary>
        private void InitializeComponent()
        {
            var textFontSizeScreenConverter = new TextFontSizeScreenConverter();

            var resources = new ResourceDictionary();
            resources.Add("TextFontSizeScreenConverter", textFontSizeScreenConverter);
            resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());
            resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
            resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
            resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());
            this.Resources = resources;

            this.SetBinding(Page.TitleProperty, new Binding("Title"));

            sendIcon = new ToolbarItem { Text = "[fa-send] Send", Order = ToolbarItemOrder.Secondary, StyleId = "sendIcon" };
            sendIcon.Clicked += SendIcon_Clicked;
            this.ToolbarItems.Add(sendIcon);

            addIcon = new ToolbarItem { Text = "[fa-add] Add", Order = ToolbarItemOrder.Secondary, StyleId = "addIcon" };
            addIcon.Clicked += TapGesture_Tapped;
            this.ToolbarItems.Add(addIcon);

            purge = new ToolbarItem { Text = "[fa-minus] Purge", Order = ToolbarItemOrder.Secondary, StyleId = "purge" };
            purge.Clicked += Purge_Clicked;
            this.ToolbarItems.Add(purge);

            var grid = new Grid
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);

            var topRow = new RowDefinition();
            topRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", source: "1", converter: textFontSizeScreenConverter, converterParameter: "false"));
            grid.RowDefinitions.Add(topRow);
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            var bottomRow = new RowDefinition();
            bottomRow.SetBinding(RowDefinition.HeightProperty, new Binding(".", source: "1", converter: textFontSizeScreenConverter, converterParameter: "false"));
            grid.RowDefinitions.Add(bottomRow);

            var leftColumn = new ColumnDefinition();
            leftColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", source: "1", converter: textFontSizeScreenConverter, converterParameter: "false"));
            grid.ColumnDefinitions.Add(leftColumn);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            var rightColumn = new ColumnDefinition();
            rightColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", source: "1", converter: textFontSizeScreenConverter, converterParameter: "false"));
            grid.ColumnDefinitions.Add(rightColumn);

            TagList = new PickingList { StyleId = "TagList" };
            Grid.SetRow(TagList, 1);
            Grid.SetColumn(TagList, 1);
            TagList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("WorkOrderList", BindingMode.TwoWay));
            grid.Children.Add(TagList);

            this.Content = grid;
        }

        async void TapGesture_Tapped(object sender, System.EventArgs e)
        {
            try
            {
               // Each Add opens the modal page with a new BatchListViewModel.
               await this.Navigation.PushModalAsync(new ViewBatchList(new BatchListViewModel()));
            }
            catch (Exception)
            {
                throw;
            }


        }

        async void TapGesture_Tapped_1(System.Object sender, System.EventArgs e)
        {
            try
            {
               await this.Navigation.PushModalAsync(new ViewConsumedBatchList());
            }
            catch (Exception)
            {
                throw;
            }

        }

        void Purge_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                (this.BindingContext as BatchListConsumptionViewModel).PurgeCommand.Execute(null);
                (this.BindingContext as BatchListConsumptionViewModel).RefreshWorkOrderList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        void SendIcon_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The selected item comes from the view model's WorkOrderList, not from TagList.
                var group = (this.BindingContext as BatchListConsumptionViewModel).WorkOrderList;
                (this.BindingContext as BatchListConsumptionViewModel).SendConfirm(group.SelectedItem);
                (this.BindingContext as BatchListConsumptionViewModel).RefreshWorkOrderList();
                // Clears the selection after the refresh so the sent item no longer shows as
                // selected.
                TagList.SelectedItem = null;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
