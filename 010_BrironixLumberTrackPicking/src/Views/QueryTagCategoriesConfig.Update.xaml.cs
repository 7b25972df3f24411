/*
 * Saves edited category values for the tag typed into the search entry. UpdateCategoriesValues
 * builds a Tag post object from that entry and the six category values held in categModel. Any
 * value matching SAME is resolved against the values exposed by QueryTagEditViewModel for the same
 * tag, or nulled when that lookup reports errors. The object is then posted through
 * QueryTagsCategoriesPostTemplate. On success the service's before image fills the previous-values
 * display; service errors or remote exceptions reset the app.
 */
using System;
using System.Linq;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.Utils;
using CategoriesSaveTemplate = Brironix.LumberTrack.Picking.Model.JSON.PostData.CategoriesSaveTemplate;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class QueryTagCategoriesConfig : HHStatusBarContentPage
    {
        /// <summary>
        /// Returns true only when session reports a wifi connection; otherwise it shows a network
        /// alert and returns false.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> GetConnectionStatus()
        {
            bool res = false;

            if (session.IsWifiConnected)
                res = true;
            else
                await MessageBox.Alert("Please, verify your Network Connection.", false, false, true);

            return res;
        }

        /// <summary>
        /// The proType argument goes into the posted Tag, while the previous-values object built
        /// after saving uses the proType field instead.
        /// </summary>
        private async void UpdateCategoriesValues(string proType)
        {
            try
            {
                CategoriesSaveTemplate.Tag no = new CategoriesSaveTemplate.Tag();
                no.proType = proType;
                no.tagNum = this.entrySearchValue.Text;
                no.tagCat1 = this.categModel.Cat1Value;
                // A hidden category whose value is null or empty is sent as an empty string, while
                // a visible one keeps its value as read, null included. The same rule repeats for
                // categories 2 to 6.
                if (!this.categModel.IsVisibleCboCat1 && string.IsNullOrEmpty(no.tagCat1))
                {
                    no.tagCat1 = string.Empty;
                }
                no.tagCat2 = this.categModel.Cat2Value;
                if (!this.categModel.IsVisibleCboCat2 && string.IsNullOrEmpty(no.tagCat2))
                {
                    no.tagCat2 = string.Empty;
                }
                no.tagCat3 = this.categModel.Cat3Value;
                if (!this.categModel.IsVisibleCboCat3 && string.IsNullOrEmpty(no.tagCat3))
                {
                    no.tagCat3 = string.Empty;
                }
                no.tagCat4 = this.categModel.Cat4Value;
                if (!this.categModel.IsVisibleCboCat4 && string.IsNullOrEmpty(no.tagCat4))
                {
                    no.tagCat4 = string.Empty;
                }
                no.tagCat5 = this.categModel.Cat5Value;
                if (!this.categModel.IsVisibleCboCat5 && string.IsNullOrEmpty(no.tagCat5))
                {
                    no.tagCat5 = string.Empty;
                }
                no.tagCat6 = this.categModel.Cat6Value;
                if (!this.categModel.IsVisibleCboCat6 && string.IsNullOrEmpty(no.tagCat6))
                {
                    no.tagCat6 = string.Empty;
                }

                // When the errors list of RootEditTag is empty, the Cat values of this view model
                // supply replacements for SAME entries below.
                QueryTagEditViewModel queryTagsEdit = new QueryTagEditViewModel(no.tagNum);
                if (queryTagsEdit.RootEditTag.errors.Count == 0)
                {
                    // Trim and ToUpper on both sides make the match ignore surrounding spaces and
                    // case. A null value never matches, because the null-conditional chain yields
                    // null.
                    if (no.tagCat1?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat1 = queryTagsEdit.Cat1Value; }
                    if (no.tagCat2?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat2 = queryTagsEdit.Cat2Value; }
                    if (no.tagCat3?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat3 = queryTagsEdit.Cat3Value; }
                    if (no.tagCat4?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat4 = queryTagsEdit.Cat4Value; }
                    if (no.tagCat5?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat5 = queryTagsEdit.Cat5Value; }
                    if (no.tagCat6?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat6 = queryTagsEdit.Cat6Value; }
                }
                else
                {
                    // If the lookup failed, SAME cannot be resolved, so those categories are
                    // posted as null.
                    if (no.tagCat1?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat1 = null; }
                    if (no.tagCat2?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat2 = null; }
                    if (no.tagCat3?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat3 = null; }
                    if (no.tagCat4?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat4 = null; }
                    if (no.tagCat5?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat5 = null; }
                    if (no.tagCat6?.Trim()?.ToUpper() == SAME.ToUpper()) { no.tagCat6 = null; }
                }


                // The post runs only while saveCategValuesModel is null. This method assigns it
                // and does not set it back to null.
                if (saveCategValuesModel == null)
                {
                    IsProcessing = true;

                    saveCategValuesModel = new QueryTagsCategoriesPostTemplate(no);
                    await saveCategValuesModel.SaveCategValues(no);

                    // On service errors the app is reset without a message, and IsProcessing is
                    // still cleared afterwards.
                    if (saveCategValuesModel.HasServiceErrors)
                    {
                        (Application.Current as ILumberTrackApp).Reset();
                    }
                    else
                    {
                        // Lookup errors from the view model are reported only after a successful
                        // post. Only the first error message is shown, and the method ends early.
                        if (queryTagsEdit?.RootEditTag?.errors?.Count > 0)
                        {
                            await MessageBox.Alert(queryTagsEdit?.RootEditTag?.errors?.FirstOrDefault()._errorMsg, false, false, true);

                            await SetProcessingAsync(false);
                            return;
                        }

                        // Errors returned in the save response are handled the same way: the first
                        // message is alerted and processing is cleared before returning.
                        if (saveCategValuesModel?.RootCategTemp?.errors?.Count > 0)
                        {
                            await MessageBox.Alert(saveCategValuesModel?.RootCategTemp?.errors?.FirstOrDefault()._errorMsg, false, false, true);

                            await SetProcessingAsync(false);
                            return;
                        }

                        categSearchModel.IsVisibleGridNewelements = true;
                        categModel.TagNumberSearch = "Tag #: " + no.tagNum;
                        // Previous values come from the first Tag of the response's BeforeImage.
                        // If any link in that chain is missing, the matching field becomes null
                        // rather than throwing.
                        categModel.CategPreviousValues = categSearchModel.CategPreviousValues = new CategoriesSaveTemplate.Tag()
                        {
                            proType = this.proType,
                            tagNum = saveCategValuesModel?.RootCategTemp?.BeforeImage?.Tag?.FirstOrDefault()?.tagnum,
                            tagCat1 = saveCategValuesModel?.RootCategTemp?.BeforeImage?.Tag?.FirstOrDefault()?.tagCat1,
                            tagCat2 = saveCategValuesModel?.RootCategTemp?.BeforeImage?.Tag?.FirstOrDefault()?.tagCat2,
                            tagCat3 = saveCategValuesModel?.RootCategTemp?.BeforeImage?.Tag?.FirstOrDefault()?.tagCat3,
                            tagCat4 = saveCategValuesModel?.RootCategTemp?.BeforeImage?.Tag?.FirstOrDefault()?.tagCat4,
                            tagCat5 = saveCategValuesModel?.RootCategTemp?.BeforeImage?.Tag?.FirstOrDefault()?.tagCat5,
                            tagCat6 = saveCategValuesModel?.RootCategTemp?.BeforeImage?.Tag?.FirstOrDefault()?.tagCat6
                        };


                        // Clears the category search text and, after the success alert, the tag
                        // entry, so the next tag starts from empty fields.
                        categModel.TagCategoriesSearchViewModel.SearchText = string.Empty;

                        await MessageBox.Alert("Tag categories successfully saved.", true, false, true, true);

                        this.entrySearchValue.Text = string.Empty;
                    }

                    IsProcessing = false;
                }

                // These local references are dropped before the common processing reset below.
                queryTagsEdit = null;
                no = null;

            }
            catch (AggregateException ae)
            {
                SoundPlayer.PlayError();

                // The app is reset only if at least one inner exception is a
                // PickingRemoteException. Any other failure just plays the error sound.
                if (ae.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }
            catch (Exception ex)
            {
                // A direct PickingRemoteException resets the app the same way as one wrapped in an
                // AggregateException.
                SoundPlayer.PlayError();

                if (ex is PickingRemoteException)
                {
                    (Application.Current as ILumberTrackApp).Reset();
                }
            }

            // This runs after the normal path and after a caught exception, so processing
            // is cleared in both cases. The early returns clear it themselves.
            await SetProcessingAsync(false);
        }
    }
}
