/*
 * Xamarin.Forms page for splitting a tag, with all of its state held in the shared
 * QueryTagEditViewModel. The constructor builds the detailed and non-detailed split models and
 * picks one based on whether the edited tag has detail lines. It then seeds the disburse text, the
 * split quantity and control visibility, and fills the tag type picker. The user adjusts the
 * quantity with buttons clamped between zero and the original quantity, and can pick a tag type,
 * which sets TagCodeType from locally stored JSON. Saving needs a network connection, posts the
 * chosen split tree, and prints labels for the new tag, the original tag and the save location.
 */
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Views;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail;
using Brironix.LumberTrack.Picking.Model.TagSplit;
using Brironix.LumberTrack.Picking.Util;
using Brironix.LumberTrack.Picking.ViewModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Encoding = Brironix.LumberTrack.Common.UI.Util.Encoding;
using SQLite = Brironix.LumberTrack.Common.UI.Services.SQLite;

namespace Brironix.LumberTrack.Picking.Views
{
	/// <summary>
	/// Page to display the details for querying a tag and providing and interface to override.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QuerySplitTag : HHStatusBarContentPage
	{
		#region Field(s)

		QueryTagEditViewModel MainModel;                                    // the view model for querying the tag and processing input.
		QueryTagSplitOptions.TagSplitOptions SplitOption;                   // Indicates the user selected option when querying a tag.    
		QueryTagSplitPostViewModel TagSplitPostViewModel;                   // result of a split.
		GetTagSplitNoDetailsViewModel TagSplitNoDetailsModel;               // tag result if selected option non-detail.
		GetTagSplitWithDetailsViewModel TagSplitWithDetailsModel;           // tag result if selected option detailed.
		bool EnableTagType;													// To enable the tag type picker 													
		string TagType;														// Tag Type of the selected tag
		/// <summary>
		/// Current app session, read in the constructor; its Whse value is printed after a
		/// successful split.
		/// </summary>
		Model.Session session;

        IDependencyCodesMasterActions codeMasterActions;
        #endregion Fields

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="QuerySplitTag"/> class.
        /// </summary>
        /// <param name="mainModel">Main model.</param>
        public QuerySplitTag(QueryTagEditViewModel mainModel, bool enableTagType)
		{
			// The view model is stored before InitializeComponent and before any handler is
			// attached, because every handler below reads MainModel.
			MainModel = mainModel;
			this.InitializeComponent();
            codeMasterActions = DependencyService.Get<IDependencyCodesMasterActions>();
            var app = (App)Application.Current;
            session = (Model.Session)app.Session;
            EnableTagType = enableTagType;

            // create initial objects to reference.
            TagSplitNoDetailsModel = new ViewModel.GetTagSplitNoDetailsViewModel(MainModel.TagNumber, MainModel.TagType);
			TagSplitWithDetailsModel = new ViewModel.GetTagSplitWithDetailsViewModel(MainModel.TagNumber, MainModel.TagType);

			// Attaching both models to the view model lets the detail popup and the save path work
			// on the same objects as this page.
			MainModel.TagSplitWithDetailsModel = TagSplitWithDetailsModel;
			MainModel.TagSplitNoDetailsModel = TagSplitNoDetailsModel;

			// Only the exact type "HWLUMBER" counts as lumber, and this flag later decides whether
			// the increase and decrease buttons are shown.
			MainModel.IsLumberType = MainModel.TagType == "HWLUMBER" ? true : false;
            // determine query type
            // if details are present, use that query.
            if (MainModel.RootEditTag.Tags.Detail?.Count > 0)
			{
				SplitOption = QueryTagSplitOptions.TagSplitOptions.Detailed;
			}
			else
			{
				SplitOption = QueryTagSplitOptions.TagSplitOptions.NonDetail;
			}

            //Check if split option is Detailed
            if (SplitOption == QueryTagSplitOptions.TagSplitOptions.Detailed && TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit?.TagDetail != null)
            {
                MainModel.GetDetails(TagSplitWithDetailsModel);
                // POSTdisburse is matched against "yes" for the flag, but the text below is chosen
                // differently: for example, "yes" gives IsPostDisburse true and DisburseText
                // "Inventory", because it is not empty and not "Disburse".
                MainModel.IsPostDisburse = TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit.Tag.FirstOrDefault().POSTdisburse == "yes" ? true : false;
                MainModel.IsCastForPCS = TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit.Tag.FirstOrDefault().castFor == "PCS";
                if (string.IsNullOrEmpty(TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit.Tag.FirstOrDefault().POSTdisburse))
                {
                    MainModel.DisburseText = "Disburse";
                }
                else if (TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit.Tag.FirstOrDefault().POSTdisburse != "Disburse")
                {
                    MainModel.DisburseText = "Inventory";
                }
                else
                {
                    MainModel.DisburseText = "Disburse";
                }
                // The first detail line becomes the current one, and its updateQty seeds
                // SplitValue so that the quantity buttons start from that line's value.
                MainModel.CurrentDetail = TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit.TagDetail.FirstOrDefault();
                MainModel.SplitValue = MainModel.CurrentDetail.updateQty;
                MainModel.UpdateButtonEnabledState();
                MainModel.GetTotal();
            }
            else
            {
                MainModel.DisburseText = "Disburse";
                MainModel.SplitValue = "0";
            }
            //Check if split option is Non-Detailed
            if (SplitOption == QueryTagSplitOptions.TagSplitOptions.NonDetail && TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit?.Tag != null)
            {
                // Same disburse and PCS rules as the detailed block, read from the first tag of
                // the non-detail result.
                MainModel.IsPostDisburse = TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit.Tag.FirstOrDefault().POSTdisburse == "yes" ? true : false;
                MainModel.IsCastForPCS = TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit.Tag.FirstOrDefault().castFor == "PCS";
                if (string.IsNullOrEmpty(TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit.Tag.FirstOrDefault().POSTdisburse))
                {
                    MainModel.DisburseText = "Disburse";
                }
                else if (TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit.Tag.FirstOrDefault().POSTdisburse != "Disburse")
                {
                    MainModel.DisburseText = "Inventory";
                }
                else
                {
                    MainModel.DisburseText = "Disburse";
                }

                // Joins the original quantity and its unit with a space, for example origQty "12"
                // and pcsVolUnit "PCS" give "12 PCS".
                MainModel.OriginalPcs = string.Format("{0} {1}", MainModel.TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit.Tag.FirstOrDefault().origQty,
                                                                              MainModel.TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit.Tag.FirstOrDefault().pcsVolUnit);
            }
            else
            {
                MainModel.DisburseText = "Disburse";
                MainModel.SplitValue = "0";
            }

            // Scan entries are shown for any tag cast for PCS, but the quantity buttons also
            // require a lumber tag; every other combination shows the single split button instead.
            if (MainModel.IsCastForPCS)
            {
                MainModel.IsVisibleScanEntries = true;
            }

            if (MainModel.IsCastForPCS && MainModel.IsLumberType)
            {
                MainModel.IsVisibleButtons = true;
                MainModel.IsVisibleSplitButton = false;
            }
            else
            {
                MainModel.IsVisibleButtons = false;
                MainModel.IsVisibleSplitButton = true;
            }

            // bind the page.
            BindingContext = MainModel;
			Title = "Split";

			saveIcon.Clicked += SaveIcon_Clicked;

            ObservableCollection<string> TagTypes = new ObservableCollection<string>();

            // With tag type switching enabled the picker offers HWVOLUME at index 0 and HWLUMBER
            // at index 1; otherwise HWLUMBER is the only entry, at index 0.
            if (EnableTagType)
            {
                TagTypes.Add("HWVOLUME");
                TagTypes.Add("HWLUMBER");
            }
            else
            {
                TagTypes.Add("HWLUMBER");
            }

            foreach (var type in TagTypes)
            {
                // This is a substring match, so a partial type such as "LUMBER" still selects
                // "HWLUMBER"; if several entries match, the last one wins.
                if (type.Contains(MainModel.TagType) && !string.IsNullOrEmpty(MainModel.TagType))
                {
                    TagType = type;
                }
                cboTagTypes.Items.Add(type);
            }

            // HWLUMBER is in both lists, so this fallback always finds an index.
            if (TagType == null)
            {
                TagType = cboTagTypes.Items[cboTagTypes.Items.IndexOf("HWLUMBER")];
            }

            // The selection is set before SelectedIndexChanged is hooked up below, so the initial
            // selection does not run that handler or change TagCodeType.
            cboTagTypes.SelectedIndex = cboTagTypes.Items.IndexOf(TagType);

            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += TapGesture_Tapped;
			detailsLinkButton.Clicked += TapGesture_Tapped;

			disburseValue.Entry.Completed += Entry_Completed;
			cboTagTypes.SelectedIndexChanged += CboTagTypes_SelectedIndexChanged;
		}

        #endregion Constructor(s)

        #region Method(s)
        /// <summary>
        /// Reads the tag type JSON for MainModel.TagType from the local SQLite store and turns it
        /// into pipe-separated segments by replacing each "activity.activity" with "|", removing
        /// the quote-brace wrappers and restoring escaped quotes. Index 0 keeps the last segment
        /// containing "behavior"; any other index keeps the last segment containing "delta" but not
        /// "epc". If no segment matches, TagCodeType keeps its previous value.
        /// </summary>
        private async void CboTagTypes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			var spacingSetting = Application.Current.Properties.ContainsKey(ModuleConstants.UiConstants.ButtonSpacingSettingId) ? Application.Current.Properties[ModuleConstants.UiConstants.ButtonSpacingSettingId].ToString() : string.Empty;

            SQLite l_sqlite = new SQLite();

            var tagTypeValues = l_sqlite.GetTagTypesAsJson(MainModel.TagType);

            tagTypeValues = tagTypeValues.Replace("activity.activity", "|").Trim();
            tagTypeValues = tagTypeValues.Replace("\"{", "").Trim();
            tagTypeValues = tagTypeValues.Replace("}\"", "").Trim();
            tagTypeValues = tagTypeValues.Replace("\\u0022", "\"").Trim();

            char[] delimiter = new char[] { '|' };
            var split_array = tagTypeValues.Split(delimiter);

            if (cboTagTypes.SelectedIndex == 0)
            {
                foreach (var str in split_array)
                {
                    if (str.Contains("behavior"))
                    {
                        MainModel.TagCodeType = str;
                    }
                }
            }
            else
            {
                foreach (var str in split_array)
                {
                    if (str.Contains("delta") && !str.Contains("epc"))
                    {
                        MainModel.TagCodeType = str;
                    }
                }
            }

        }

		/// <summary>
		/// Runs UpdateButtonEnabledState with validation suppressed and then turns validation back
		/// on, so finishing text entry refreshes the buttons without triggering the view model's
		/// validation.
		/// </summary>
		private async void Entry_Completed(object sender, System.EventArgs e)
		{
			MainModel.SuppressValidate = true;
			MainModel.UpdateButtonEnabledState();
			MainModel.SuppressValidate = false;
		}

		/// <summary>
		/// Parses SplitValue as a decimal, so a non-numeric value throws here. Subtracting one is
		/// clamped at zero: for example, "0.5" becomes -0.5 and is set to 0.
		/// </summary>
		private void DecreaseButton_Clicked(object sender, System.EventArgs e)
		{
			decimal newValue = decimal.Parse(MainModel.SplitValue);
			newValue--;
			if (newValue < 0) newValue = 0;

			MainModel.SplitValue = newValue.ToString();

			// On the detailed path the current line's updateQty mirrors the split value, so the
			// detail line and the page stay in step before the total is recomputed.
			if (MainModel.CurrentDetail != null)
			{
				MainModel.CurrentDetail.updateQty = MainModel.SplitValue;
				MainModel.UpdateButtonEnabledState();
			}
			MainModel.GetTotal();
		}

		private void IncreaseButton_Clicked(object sender, System.EventArgs e)
		{
			decimal newValue = decimal.Parse(MainModel.SplitValue);
			// The upper bound is the current detail line's original quantity, or the tag's
			// original quantity when no detail line is set (NonDetail path).
			decimal origQty = MainModel.CurrentDetail != null
				? decimal.Parse(MainModel.CurrentDetail.origQty)
				: System.Convert.ToDecimal(MainModel.TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit.Tag.FirstOrDefault().origQty);
			// Example: with origQty 10 and SplitValue "10", the new value 11 is clamped back to
			// 10.
			newValue = newValue + 1;
			if (newValue > origQty) newValue = origQty;

			MainModel.SplitValue = newValue.ToString();

			// Same mirroring onto the current detail line as in DecreaseButton_Clicked; the
			// non-detail path only recomputes the total.
			if (MainModel.CurrentDetail != null)
			{
				MainModel.CurrentDetail.updateQty = MainModel.SplitValue;
				MainModel.UpdateButtonEnabledState();
			}
			MainModel.GetTotal();
		}

        /// <summary>
        /// Handles the Tapped event of the TapGesture control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private async void TapGesture_Tapped(object sender, System.EventArgs e)
		{
			var spacingSetting = Application.Current.Properties.ContainsKey(ModuleConstants.UiConstants.ButtonSpacingSettingId) ? Application.Current.Properties[ModuleConstants.UiConstants.ButtonSpacingSettingId].ToString() : string.Empty;
			var defaultDetailID = Application.Current.Properties.ContainsKey(ModuleConstants.UiConstants.tagDefaultDetailItemID) ? Application.Current.Properties[ModuleConstants.UiConstants.tagDefaultDetailItemID].ToString() : string.Empty;

            // if the bound items haven't been populated yet, populate them and bind grid.
            if (MainModel.SplitDetails.Count == 0 || MainModel.TagSplitWithDetailsModel == null)
            {
                var detailView = new QuerySplitDetail(MainModel, MainModel.TagSplitWithDetailsModel);

                detailView.CloseWhenBackgroundIsClicked = true;

                // open the mp
                detailView.Show();
            }
        }

        /// <summary>
        /// Handles the Clicked event of the SaveIcon control When accepting the inventory.
        /// </summary>
        private async void SaveIcon_Clicked(object sender, System.EventArgs e)
		{
			//Check if any hardware keyboard is connected
			var HardwareKeyboardStatus = HHApp.IsHardwareKeyboardAvailable;
			// Focus is taken off the barcode entry only when a hardware keyboard is both reported
			// by the app and found by the barcode service.
			if (HardwareKeyboardStatus && DependencyService.Get<IDependencyNewBarcodeActions>().isKeyboardExist())
			{
					DependencyService.Get<IDependencyNewBarcodeActions>().keyboardLoseFocus();
			}

			// Reading Result blocks the UI thread until the background connectivity check returns.
			var validated = ValidateConnectivity();
			if (!validated.Result)
            {
                // When offline, the shared hoist state is reset and the session timeout restarted
                // before the message is shown, and the method returns without posting.
                var page = new ConfirmationPage("Network Required", "The application requires a network connection for this function.");
                App.Hoist.IsSuccess = true;
                App.Hoist.SyncBarCode.Text = string.Empty;
                MenuPage.ResetSessionTimeout(HHApp.LogOutTime);
                App.Hoist.ProcessingInProgress = false;
                App.Hoist.AcquireData = true;

                await Navigation.PushModalAsync(page);
                // The close handler is attached after the modal has been pushed, and it simply
                // pops that modal.
                page.ErrorButton.Clicked += async (errorSender, errorArgs) =>
                        {
                            await Navigation.PopModalAsync();
                        };
                return;
            }


			var spacingSetting = Application.Current.Properties.ContainsKey(ModuleConstants.UiConstants.ButtonSpacingSettingId) ? Application.Current.Properties[ModuleConstants.UiConstants.ButtonSpacingSettingId].ToString() : string.Empty;
			var SplitValue = MainModel.SplitValue;				// split value - if active

			// An empty split value stops the save silently; a value of "0" is raised to "1"
			// through the disburse entry so that at least one unit is split.
			if (string.IsNullOrEmpty(MainModel.SplitValue))
			{
				return;
			}

			if (!string.IsNullOrEmpty(MainModel.SplitValue))
			{
				if (MainModel.SplitValue == "0")
				{
					disburseValue.Text = "1";
					MainModel.SplitValue = disburseValue.Text;
				}
			}

			// detailed flag
			var SplitOption = MainModel.SplitOption;
			// disburse flag 
			// set the active option.
			RootTagSplitSetPost rootSplitPostModel = null;
			// The local SplitOption reads the string option from the view model and hides the enum
			// field set in the constructor. Only "Detailed" takes this branch; any other string
			// posts the non-detail tree.
			if (SplitOption == "Detailed")
			{
				var rootSplitDetail = TagSplitWithDetailsModel.RootTagSplitWithDetails;
				foreach (var tagSplit in rootSplitDetail.TagSplit.Tag)
				{
					// Each tag's POSTdisburse is overwritten from the view model's IsDisburse
					// flag, so the value loaded in the constructor is replaced on every save.
					if (MainModel.IsDisburse)
						tagSplit.POSTdisburse = "yes";
					else
						tagSplit.POSTdisburse = "no";
				}

				rootSplitPostModel = new RootTagSplitSetPost
				{
					TagSplit = rootSplitDetail.TagSplit
				};
			}
			else
			{
				var rootSplitNoDetail = TagSplitNoDetailsModel.RootTagSplitNoDetail;
				foreach (var tagSplit in rootSplitNoDetail.TagSplit.Tag)
				{
                    // Only the non-detail post carries the tag code type chosen in the picker.
                    tagSplit.tagCodeType = MainModel.TagCodeType;

					if (MainModel.IsDisburse)
						tagSplit.POSTdisburse = "yes";
					else
						tagSplit.POSTdisburse = "no";
				}

                rootSplitPostModel = new RootTagSplitSetPost
				{
					TagSplit = rootSplitNoDetail.TagSplit
				};
			}

			// Metrics are logged only for the exact strings "Detailed" and "NonDetailed"; any
			// other option posts without a metric.
			if (SplitOption == "Detailed")
			{
				LTLog.MetricLogging("TagEditor_SplitSave", "{0}", MainModel.TagNumber);
			}

			if (SplitOption == "NonDetailed")
			{
				LTLog.MetricLogging("TagEditor_SplitSaveNoDetails", "{0}", MainModel.TagNumber);
			}

			// then post it
			TagSplitPostViewModel = new ViewModel.QueryTagSplitPostViewModel(rootSplitPostModel);

			// The spinner will be visible during this call.
			await TagSplitPostViewModel.ExecutePostTagSetAsync();

			// A null response skips all printing. A returned split tag number is printed only if
			// it parses as a number, but the original tag is printed whenever a response exists.
			var RootSplitPost = TagSplitPostViewModel.RootTagSplitSetPost;
			if (RootSplitPost != null)
			{
				if (RootSplitPost.TagSplit.Tag != null)
				{
					MainModel.NewTagLabelNumber = RootSplitPost.TagSplit.Tag[0].splitTag;
					// send to print.
					if (!string.IsNullOrEmpty(MainModel.NewTagLabelNumber))
					{
						double result1;
						if (double.TryParse(MainModel.NewTagLabelNumber, out result1))
						{
							MainModel.Print(MainModel.NewTagLabelNumber);

						}
					}
				}
                MainModel.Print(MainModel.TagNumber);
                // When either the location or bin indicator holds the location message, two more
                // labels are printed: the warehouse alone, then warehouse, location and bin joined
                // by "|".
                if (MainModel.CurrentSaveLocShowIndicator == ModuleConstants.LocationScanConstants.LocationMessage || MainModel.CurrentSaveBinShowIndicator == ModuleConstants.LocationScanConstants.LocationMessage)
                    MainModel.Print(session.Whse);
                if ((MainModel.CurrentSaveLocShowIndicator == ModuleConstants.LocationScanConstants.LocationMessage) || (MainModel.CurrentSaveBinShowIndicator == ModuleConstants.LocationScanConstants.LocationMessage))
                    MainModel.Print(session.Whse + "|" + MainModel.CurrentSaveLoc + "|" + MainModel.CurrentSaveBin);
			}
		}

        /// <summary>
        /// Sends one print request for the given printer on a background task, with a fixed barcode
        /// range and a replication count of one.
        /// </summary>
        private async Task Print(string printerid)
        {
            await Task.Run(async () =>
             {
                 await LTRestProcess<QueryPrintedTag>.PostPrintTag(
                     printerIdentifier: printerid,
                     tagNumber: true,
                     tagBarcode: "{'start': 0,'end': 1}",
                     replicationValue: 1);
             });
        }

		/// <summary>
		/// Wraps the app's connection flag in a task; SaveIcon_Clicked reads its Result directly.
		/// </summary>
		private Task<bool> ValidateConnectivity()
		{
			return Task.Run(async () =>
			{
                return App.IsConnected;
			});
		}				

		private void Split_Toggled(object sender, System.EventArgs e)
        {

         }
		#endregion Method(s)
	}
}
