/*
 * Handles the codes master page's footer buttons, grid completion and background data loads. Each
 * action goes through the globally registered IDependencyCodesMasterActions service, which
 * receives the page and either the flyer or the grid's expanded-cell index. Add switches the flyer
 * to edit and disables the grid, and save or cancel re-enables it. After save, delete or grid
 * completion, the footer is redrawn and the list refreshed.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.UI.Pages
{
	public partial class CodesMasterForm : HHContentPage
	{
		async void BtnSave_Clicked(object sender, EventArgs e)
		{
			bool result = await MessageBox.Show("Save Code?", "Codes Master", MessageBoxButtons.YesNo, this);
			if (!result) return;

			try
			{
				// The grid is re-enabled before validation, so it stays enabled even when
				// validation fails and the method returns early.
				grdGrid.IsEnabled = true;
				// New mode validates and then adds. Any other mode updates the row at the grid's
				// expanded cell.
				if (flyer.Mode == HHFlyerLayout.ViewMode.New) // Save
				{
					string validate = DependencyService.Get<IDependencyCodesMasterActions>(DependencyFetchTarget.GlobalInstance).Validate(this, flyer);
					// Validate returns an error message, and null or empty means the input passed.
					if (string.IsNullOrEmpty(validate))
						DependencyService.Get<IDependencyCodesMasterActions>(DependencyFetchTarget.GlobalInstance).Add(this);
					else
					{
						await MessageBox.Show(validate, "Invalid Data", MessageBoxButtons.OK, this);
						return;
					}
				}
				else // Update
				{
					var index = grdGrid.IndexOfExpandedCell;
					DependencyService.Get<IDependencyCodesMasterActions>(DependencyFetchTarget.GlobalInstance).Update(this, index);
				}
			}
			catch (Exception ex)
			{
				await MessageBox.Show(ex.Message, "Error!", MessageBoxButtons.OK, this);
			}

			// Exceptions are only shown, so this reset still runs after a failed add or update.
			flyer.Mode = HHFlyerLayout.ViewMode.ReadOnly;
			await UpdateFooterAsync();
			RefreshList();
		}

		async void BtnCancel_Clicked(object sender, EventArgs e)
		{
			grdGrid.IsEnabled = true;
			HHFlyerLayout flyer = this.FindByName<HHFlyerLayout>("flyer");
			flyer.Mode = HHFlyerLayout.ViewMode.ReadOnly;
			object bindingContext = flyer.BindingContext;
			await UpdateFooterAsync();
			await UpdateFooterAsync(bindingContext);
		}

		private async void BtnAdd_Clicked(object sender, EventArgs e)
		{
			// A true result from ShakeFooter skips the add entirely.
			bool toExecute = await ShakeFooter();
			if (toExecute)
				return;

			HHFlyerLayout flyer = this.FindByName<HHFlyerLayout>("flyer");
			flyer.Mode = HHFlyerLayout.ViewMode.Edit;
			HHIconButton iconBtn = sender as HHIconButton;
			await UpdateFooterAsync(iconBtn.BindingContext);
			this.FindByName<HHListView>("grdGrid").IsEnabled = false;
			HHIconEntry entry = flyer.FindByName("entryValue") as HHIconEntry;
			if (entry != null) entry.Entry.Focus();
			flyer = null;
		}

		private async void BtnDelete_Clicked(object sender, EventArgs e)
		{
			bool toExecute = await ShakeFooter();
			if (toExecute)
				return;

			bool result = await MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButtons.YesNo, this);
			if (result)
			{
				var index = grdGrid.IndexOfExpandedCell;
				DependencyService.Get<IDependencyCodesMasterActions>(DependencyFetchTarget.GlobalInstance).Delete(this, index);
			}
			// The list and footer are refreshed even when the deletion was declined.
			RefreshList();
			await UpdateFooterAsync();
		}

		async void grdGrid_Completed(object sender, EventArgs e)
		{
			await UpdateFooterAsync();
			RefreshList();
		}

		/// <summary>
		/// The service call runs through Task.Run, so it runs off the calling UI thread.
		/// </summary>
		async Task<ObservableCollection<object>> backgroundDataAsync(object codes, string prefix){
			return await Task.Run(() =>
			{
				return DependencyService.Get<IDependencyCodesMasterActions>(DependencyFetchTarget.GlobalInstance).DataRefresh(codes, prefix);
			});
		}

		async Task<string> backgroundData(){
			return await Task.Run(() =>
				{
					return DependencyService.Get<IDependencyCodesMasterActions>(DependencyFetchTarget.GlobalInstance).GetDefault("PREFIX");
				});
		}

		async Task<ObservableCollection<string>> backgroundDataPrefix(){
			return await Task.Run(() =>
				{
					return cboHeaders.GetPicker();
				});
		}
	}
}
