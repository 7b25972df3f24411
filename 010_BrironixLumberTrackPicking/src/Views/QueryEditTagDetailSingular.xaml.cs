/*
 * Edits one quantity of a single tag detail row, chosen by index from a
 * QueryEditDetailsPageViewModel shared with the details page. The constructor sets that model up
 * for volume or piece entry and binds the page to it. Save parses FinalQty, writes it into the
 * indexed row, calls SaveValues, raises DetailsSaved, rebinds the details page on the navigation
 * stack and pops back to it.
 */
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryEditTagDetailSingular : HHStatusBarContentPage
    {
        public event EventHandler<bool> DetailsSaved;
        QueryEditTagDetailSingularViewModel editDetailSingularModel;
        QueryEditDetailsPageViewModel EditDetailsModel;
        private string TypeVal;
        /// <summary>
        /// Position of the edited row in TagsDetailList.
        /// </summary>
        private int SelectedIndex;
        TagDetailEditSave.TagDetailOption Option;

        public QueryEditTagDetailSingular(Detail detail, QueryEditDetailsPageViewModel editDetailsModel, string type, int selectedIdx)
        {
            InitializeComponent();
            this.SelectedIndex = selectedIdx;

            EditDetailsModel = editDetailsModel;
            TypeVal = type;

            // "HWVOLUME" selects volume entry, labelling the unit "Vol" and hiding width; any
            // other type shows width and leaves UnitField unchanged.
            if (TypeVal == "HWVOLUME")
            {
                EditDetailsModel.UnitField = "Vol";
                EditDetailsModel.IsVisibleWidth = false;
            }
            else
            {
                EditDetailsModel.IsVisibleWidth = true;
            }

            this.BindingContext = EditDetailsModel;

            saveIcon.Clicked += SaveIcon_Clicked;
          
        }

        private async void SaveIcon_Clicked(object sender, EventArgs e)
        {
            double q = 0;
            string type = string.Empty;
            // On a parse failure the message names volume or pieces to match the mode, FinalQty is
            // cleared and no row is changed.
            if (!double.TryParse(EditDetailsModel.FinalQty, out q))
            {               
                type = (TypeVal == "HWVOLUME") ? "volume" : "pieces";
                await MessageBox.Show("Please, enter a valid " + type + " quantity.", false, true);
                EditDetailsModel.FinalQty = string.Empty;
                return;
            }

            // For example, FinalQty "12.5" in HWVOLUME mode sets the row's volume to 12.5; in any
            // other mode it sets pieces.
            if (TypeVal == "HWVOLUME")
            {
                EditDetailsModel.TagsDetailList[SelectedIndex].volume = q;               
            }
            else
            {
                EditDetailsModel.TagsDetailList[SelectedIndex].pieces = q;
            }


            EditDetailsModel.SaveValues(SelectedIndex);
            DetailsSaved(this, true);

            // Rebinds the details page to the shared model so it reflects the saved row after the
            // pop.
            var detailsPage = Navigation.NavigationStack.Where(row => row.GetType() == typeof(QueryEditDetailsPage)).FirstOrDefault();
            detailsPage.BindingContext = EditDetailsModel;

            await Navigation.PopAsync(true);
        }
    }
}
