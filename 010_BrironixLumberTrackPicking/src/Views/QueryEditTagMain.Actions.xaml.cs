/*
 * Partial code-behind for an edit-tag page that binds a shared tag view model and routes toolbar
 * and button taps to sub-pages or a save. Each action first checks the session's Wi-Fi flag and
 * does nothing beyond an alert when it is off. Sub-pages get the same model and report back
 * through DetailsSaved, which sets HasEditedDetails. Saving goes through EditModel.UpdateTag, and
 * an AggregateException that wraps a PickingRemoteException resets the whole app.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class QueryEditTagMain : HHStatusBarContentPage
	{
        /// <summary>
        /// Binding context; also handed to EditModel and every sub-page, so their edits land on
        /// this one instance.
        /// </summary>
        private ViewModel.QueryTagEditViewModel model;
        /// <summary>
        /// Wraps model and performs the save; RootMessage holds the text shown after UpdateTag.
        /// </summary>
        private ViewModel.QueryEditMobileTagsViewModel EditModel;
        private Model.Session session;
        /// <summary>
        /// Passed to the details page only.
        /// </summary>
        private bool EnabledTagType;

        /// <summary>
        /// Chains to this() first, so the named controls used below already exist when handlers are
        /// attached; both casts throw InvalidCastException if the app or session is another type.
        /// </summary>
        public QueryEditTagMain(string tagNumber, bool enabledTagType) : this()
        {
            Title = "Edit Tag";
            EnabledTagType = enabledTagType;
            session = (Model.Session)((App)Application.Current).Session;
            model = new ViewModel.QueryTagEditViewModel(tagNumber);
            EditModel = new ViewModel.QueryEditMobileTagsViewModel(model);
            BindingContext = model;
            saveIcon.Clicked += OnSaveClicked;
            invIcon.Clicked += OnInvDescriptorsClicked;
            categIcon.Clicked += OnCategoriesClicked;
            editDetailsButton.Clicked += OnEditDetailsClicked;
        }

        /// <summary>
        /// Handlers for the sub-pages' DetailsSaved events; each overwrites the flag, so a later
        /// false clears an earlier true (categories report true, details then report false, and
        /// HasEditedDetails ends false).
        /// </summary>
        void UpdateValue (object s, bool ev)
        {
            model.HasEditedDetails = ev;
        }
        void UpdateDescription(object s, bool ev)
        {
            model.HasEditedDetails = ev;
        }

        void UpdateCategory(object s, bool ev)
        {
            model.HasEditedDetails = ev;
        }

        private async Task<bool> SaveChangesIfEdited()
        {
            // The flag is read before prompting, so the method returns true even when the user
            // declines or the save fails.
            var hasEdited = model.HasEditedDetails;
            if (hasEdited)
            {
                if (await MessageBox.Show("Save Changes ?", "Edit Tag", MessageBoxButtons.YesNo, this))
                {
                    try
                    {
                        EditModel.UpdateTag();
                        await MessageBox.Show(EditModel.RootMessage, false, true);
                    }
                    catch (AggregateException ex)
                    {
                        // Other AggregateExceptions are swallowed here, and non-aggregate
                        // exceptions pass on to the caller.
                        if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            ((ILumberTrackApp)Application.Current).Reset();
                    }
                }
            }
            return hasEdited;
        }

        private async Task<bool> ValidateConnectivity()
        {
            var isConnected = false;
            // Only the Wi-Fi flag counts as connected; when it is false the alert is awaited and
            // false is returned.
            if (session.IsWifiConnected)
            {
                isConnected = true;
            }
            else
            {
                await MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
            }
            return isConnected;
        }

        private async void OnCategoriesClicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    var page = new QueryEditTagsCategories(model);
                    page.DetailsSaved += UpdateCategory;
                    await Navigation.PushAsync(page);
                }
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    ((ILumberTrackApp)Application.Current).Reset();
            }
        }

        private async void OnEditDetailsClicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    var page = new QueryEditDetailsPage(model, EnabledTagType);
                    page.DetailsSaved += UpdateValue;
                    await Navigation.PushAsync(page);
                }
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    ((ILumberTrackApp)Application.Current).Reset();
            }
        }

        private async void OnInvDescriptorsClicked(object sender, EventArgs e)
        {
            if (await ValidateConnectivity())
            {
                // This handler has no catch, so exceptions from the check or navigation are not
                // turned into a reset.
                var page = new QueryEditTagInvDescriptors(model);
                page.DetailsSaved += UpdateDescription;
                await Navigation.PushAsync(page);
            }
        }

        private async void OnSaveClicked(object sender, EventArgs e)
        {
            try
            {
                if (await ValidateConnectivity())
                {
                    // Saves whether or not HasEditedDetails is set, with no confirmation prompt.
                    EditModel.UpdateTag();
                    await MessageBox.Show(EditModel.RootMessage, false, true);
                }
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    ((ILumberTrackApp)Application.Current).Reset();
            }
        }
    }
}
