/*
 * Wraps a full-screen dialog push in the page's processing flag, raising it before the awaited
 * push and lowering it once that push's task completes.
 */
using System;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Foundation;
using Brironix.LumberTrack.Common.Model;
using Brironix.LumberTrack.Common.Service;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Continuations;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Extensions;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Pages.CustomModals;
using Brironix.LumberTrack.Common.UI.Pages.FullScreenModals;
using Brironix.LumberTrack.Common.UI.Pages.PartialScreenModals;
using Brironix.LumberTrack.Common.UI.Pages.SelectorModals;
using Brironix.LumberTrack.Picking.Data;
using Brironix.LumberTrack.Picking.Data.LocalData;
using Brironix.LumberTrack.Picking.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BatchShippingProductLine = Brironix.LumberTrack.Picking.Data.BatchShippingProductLine;
using ProductLocation = Brironix.LumberTrack.Picking.Data.ProductLocation;
using Brironix.LumberTrack.Common.UI.Pages;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BatchShipping : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
	{
		/// <summary>
		/// Passes the page's searchBar and actionFocus to the push unchanged, with
		/// DialogMode.FullScreen.
		/// </summary>
		private async Task StartPartialPullModalAsync()
		{
			// Set before the await, so the flag is already true while the dialog task is pending.
			IsProcessing = true;
			await PushDialogAsync(searchBar, actionFocus, DialogMode.FullScreen);
			// Reached only after the awaited task completes without throwing, so the flag stays
			// raised for the whole push.
			IsProcessing = false;
		}
	}
}
