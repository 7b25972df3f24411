/*
 * Drives the flyer panel that opens beside the codes list of this page, for adding or viewing a
 * code entry. The add button leads to Add, which puts the flyer into New mode, clears its binding,
 * refreshes the footer, locks the list and focuses the value entry. AnimateFlyer reads the flyer
 * mode to pick a height and binding context, then grows or shrinks the flyer and list together.
 * The methods share the page's bindingContext, bounds and shouldShake fields and the three mode
 * heights.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Utils;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    public partial class CodesMasterForm : HHContentPage
    {
        private ObservableCollection<string> LoadPicker()
        {
            // Fetches the picker's default entries from the platform's registered
            // IDependencyCodesMasterActions implementation, passing the current codes master.
            return DependencyService.Get<IDependencyCodesMasterActions>().LoadDefault(GetCodesMaster<object>());
        }

        private async Task RefreshList()
        {
            // Data is loaded first; the list is only touched afterwards on the main thread, and
            // IsProcessing is cleared only once ItemsSource is set.
            var data = await DataRefresh(codesMaster, CurrentHeaderID);

            await Utils.Util.InvokeOnMainThreadAndWait(() =>
            {
                HHListView grdGrid = WRef(FindByName("grdGrid"));
                grdGrid.ItemsSource = data;
                IsProcessing = false;
            });
        }

        private async Task<bool> AnimateFlyer()
        {
            HHListView grdGridContent = WRef(FindByName("grdGrid"));
            HHFlyerLayout flyer = WRef(FindByName("flyer"));
            StackLayout gridMain = WRef(MainGrid);
            StackLayout content = WRef(FindByName("content"));

            double height = await Util.InvokeOnMainThreadAndWait(() =>
            {
                // New mode uses heightNew, Edit uses heightEdit, any other mode uses heightRead;
                // New binds nothing so the form starts empty.
                var h = flyer.Mode == HHFlyerLayout.ViewMode.New ? heightNew : flyer.Mode == HHFlyerLayout.ViewMode.Edit ? heightEdit : heightRead;
                flyer.BindingContext = flyer.Mode == HHFlyerLayout.ViewMode.New ? null : this.bindingContext;
                return h;
            });
            // Each animation ticks every 16 ms over 150 ms.
            uint rate = 16; uint length = 150;

            // && binds tighter than ||, so this expands when a cell is expanded with a context
            // set, or whenever the mode is New.
            if (grdGridContent.HasAnExpandedCell && bindingContext != null || flyer.Mode == HHFlyerLayout.ViewMode.New)
            {
                flyer.Animate("expand flyer", input => flyer.HeightRequest = input, 0, height, rate, length, Easing.SpringOut);
                // The list shrinks to the space the flyer leaves, e.g. content 600 and flyer 200
                // give a list of 400.
                gridMain.Animate("expand flyer", input => gridMain.HeightRequest = input, gridMain.Height, content.Height - height, rate, length, Easing.SpringOut);

                //Stupid jump, because the Animate() doesn't seem to be enough.
                if (gridMain.Height == content.Height - height)
                {
                    await Task.Run(() =>
                    {
                        Action<double> start = input => gridMain.HeightRequest = input;
                        Action<double> end = input => gridMain.HeightRequest = input;
                        gridMain.Animate("starting jump", start, gridMain.Height, gridMain.Height + 10, rate, 150, Easing.Linear);
                        gridMain.Animate("ending jump", end, gridMain.Height, gridMain.Height - 10, rate, 150, Easing.Linear);
                    });
                }
            }
            else
            {
                flyer.Animate("collapse flyer", input => flyer.HeightRequest = input, height, 0, rate, length, Easing.SpringOut);
                // On collapse the list grows back by the flyer height, plus 800 more when no item
                // is bound.
                gridMain.Animate("expand list", input => gridMain.HeightRequest = input, gridMain.Height, gridMain.Height + height + (bindingContext == null ? 800 : 0), rate, length, Easing.SpringOut);
            }

            // Returns true on both paths.
            return true;
        }

        private async void ShakeFlyer()
        {
            HHFlyerLayout flyer = WRef(FindByName("flyer"));
            // Without shaking, the flyer is snapped back to the stored bounds.
            if (shouldShake == false)
            {
                flyer.Layout(bounds);
                return;
            }

            // Four 15 ms moves alternate 10 units right and left, then return to the original X
            // before the bounds are re-applied.
            await flyer.LayoutTo(new Rectangle(bounds.X + 10, bounds.Y, bounds.Width, bounds.Height), 15);
            await flyer.LayoutTo(new Rectangle(bounds.X - 10, bounds.Y, bounds.Width, bounds.Height), 15);
            await flyer.LayoutTo(new Rectangle(bounds.X + 10, bounds.Y, bounds.Width, bounds.Height), 15);
            await flyer.LayoutTo(new Rectangle(bounds.X - 10, bounds.Y, bounds.Width, bounds.Height), 15);
            await flyer.LayoutTo(new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height), 15);
            flyer.Layout(bounds);
        }

        private async Task Add()
        {
            // When ShakeFooter reports true, Add stops before changing the flyer.
            if (await ShakeFooter())
                return;

            var flyer = this.FindByName<HHFlyerLayout>("flyer");
            flyer.Mode = HHFlyerLayout.ViewMode.New;
            flyer.BindingContext = null;
            await UpdateFooterAsync(null);

            // The list takes no input while the flyer is in New mode.
            this.FindByName<HHListView>("grdGrid").IsEnabled = false;

            // Focus is set only when an HHIconEntry named entryValue exists in the flyer.
            var entryValue = flyer.FindByName("entryValue") as HHIconEntry;
            if (entryValue != null)
                entryValue.Entry.Focus();
        }

        private async void ClearSelection()
        {
            this.FindByName<HHListView>("grdGrid").SelectedItem = -1;
        }

        private async void btnAdd_Clicked(object sender, EventArgs e)
        {

            await Add();
        }

        private async void RefreshFooter()
        {
            var flyer = WRef(FindByName("flyer"));

            // In New mode the flyer's binding is null, so the footer is left as it is.
            if (flyer.BindingContext != null)
                await UpdateFooterAsync(flyer.BindingContext);
        }
    }
}
