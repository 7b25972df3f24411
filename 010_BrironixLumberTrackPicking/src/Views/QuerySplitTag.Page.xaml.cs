/*
 * Builds a page for splitting a tag. The constructor loads split data for the edit model's tag
 * number and type, both with and without details, hands both loaders to the shared edit model and
 * binds the page to it. Whether the head tag is post-disburse is read from whichever loader
 * matches the split mode. After that, user events drive the work: picking a tag type reloads the
 * detailed data, and finishing the split entry caps the value and refreshes totals, both only when
 * the session reports Wi-Fi.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.Exceptions;
using System.Linq;
using Brironix.LumberTrack.Common.ORM;
using System.Runtime.ExceptionServices;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class QuerySplitTag : HHStatusBarContentPage
    {
        /// <summary>
        /// The bound view model; the constructor stores both split loaders on it so the view and
        /// the page share the same data.
        /// </summary>
        QueryTagEditViewModel MainModel;
        QueryTagSplitOptions.TagSplitOptions SplitOption;
        QueryTagSplitPostViewModel TagSplitPostViewModel;
        GetTagSplitNoDetailsViewModel TagSplitNoDetailsModel;
        GetTagSplitWithDetailsViewModel TagSplitWithDetailsModel;
        Model.Session session;
        Brironix.LumberTrack.Common.UI.Interfaces.IDependencyCodesMasterActions codeMasterActions;

        /// <summary>
        /// The split mode comes from the edit model (details with a grid give Detailed); the picker offers the tag types.
        /// </summary>
        public QuerySplitTag(QueryTagEditViewModel mainModel, bool enableTagType)
        {
            InitializeComponent();
            MainModel = mainModel;
            session = (Model.Session)((App)Application.Current).Session;
            codeMasterActions = DependencyService.Get<Brironix.LumberTrack.Common.UI.Interfaces.IDependencyCodesMasterActions>();
            SplitOption = MainModel.SplitOption;
            TagSplitNoDetailsModel = new GetTagSplitNoDetailsViewModel(MainModel.TagNumber, MainModel.TagType);
            TagSplitWithDetailsModel = new GetTagSplitWithDetailsViewModel(MainModel.TagNumber, MainModel.TagType);
            MainModel.TagSplitNoDetailsModel = TagSplitNoDetailsModel;
            MainModel.TagSplitWithDetailsModel = TagSplitWithDetailsModel;
            // Each null-conditional step turns a missing TagSplit, a missing Tag list or an empty
            // list into null.
            var head = SplitOption == QueryTagSplitOptions.TagSplitOptions.Detailed ? TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit?.Tag?.FirstOrDefault()?.POSTdisburse : TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit?.Tag?.FirstOrDefault()?.POSTdisburse;
            // Only the exact text "yes" counts, so "Yes", null or any other value leaves
            // IsPostDisburse false.
            MainModel.IsPostDisburse = head == "yes";
            MainModel.DisburseText = "Disburse";
            MainModel.SplitValue = "0";
            // Details are pulled into the edit model only in detailed mode and only when the
            // detailed response carried a TagDetail section.
            if (SplitOption == QueryTagSplitOptions.TagSplitOptions.Detailed && TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit?.TagDetail != null)
                MainModel.GetDetails(TagSplitWithDetailsModel);
            BindingContext = MainModel;
            // With enableTagType false the picker offers only HWLUMBER.
            foreach (var type in enableTagType ? new[] { "HWVOLUME", "HWLUMBER" } : new[] { "HWLUMBER" })
                cboTagTypes.Items.Add(type);
            // If the current tag type is not among the items, IndexOf gives -1 and nothing is
            // selected. Because this runs before the handlers are attached, the initial selection
            // does not trigger LoadTagTypeDetails.
            cboTagTypes.SelectedIndex = cboTagTypes.Items.IndexOf(MainModel.TagType);
            saveIcon.Clicked += (s, e) => OnEnter();
            detailsLinkButton.Clicked += (s, e) => AddDetail();
            cboTagTypes.SelectedIndexChanged += (s, e) => LoadTagTypeDetails();
            disburseValue.Entry.Completed += (s, e) => ApplySplitValue();
        }

        async void StartPrint(string printerID)
        {
            await Print(printerID);
        }

        /// <summary>
        /// Shows an alert and returns false when the session reports no Wi-Fi, and callers then
        /// skip their work.
        /// </summary>
        async Task<bool> ValidateConnectivity()
        {
            bool isConnected = false;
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

        async void LoadTagTypeDetails()
        {
            if (await ValidateConnectivity())
            {
                MainModel.TagType = cboTagTypes.Items[cboTagTypes.SelectedIndex];
                // The new loader replaces only the page field; MainModel.TagSplitWithDetailsModel
                // still refers to the one set in the constructor.
                TagSplitWithDetailsModel = new GetTagSplitWithDetailsViewModel(MainModel.TagNumber, MainModel.TagType);
                MainModel.GetDetails(TagSplitWithDetailsModel);
            }
        }

        async void ApplySplitValue()
        {
            if (await ValidateConnectivity())
            {
                IsProcessing = true;
                // In other split modes the method only sets and clears IsProcessing.
                if (SplitOption == QueryTagSplitOptions.TagSplitOptions.Detailed)
                {
                    decimal splitValue = decimal.Parse(MainModel.SplitValue);
                    decimal originalValue = decimal.Parse(MainModel.CurrentDetail.origQty);
                    // The split is capped at the detail's original quantity. For example, with a
                    // split of 12 and origQty 10 the split becomes 10, while a split of 4 stays 4.
                    if (splitValue > originalValue)
                    {
                        splitValue = originalValue;
                    }
                    // The capped value is written back to the entry and into the detail's
                    // updateQty before the button state and total are recomputed from it.
                    MainModel.SplitValue = splitValue.ToString();
                    MainModel.CurrentDetail.updateQty = MainModel.SplitValue;
                    MainModel.UpdateButtonEnabledState();
                    MainModel.GetTotal();
                }
                IsProcessing = false;
            }
        }

        async Task Print(string printerID)
        {
            // The message shows the result of a print request built from the posted split's
            // transaction reference, the first edit tag's location and the chosen printer.
            await MessageBox.Show(new PickingPrintTagViewModel(TagSplitPostViewModel.RootTagSplit.TrnRef, MainModel.RootEditTag?.Tags?.Tag?.FirstOrDefault().loc, printerID).ResultMessage, false, true);
        }
    }
}
