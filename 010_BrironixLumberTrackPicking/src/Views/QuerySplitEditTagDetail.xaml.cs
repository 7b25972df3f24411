/*
 * A page for adding or editing one detail row of a split tag. The constructor binds a fresh
 * QuerySplitEditTagDetailViewModel to the form. On save, the form's values are written into the
 * Details collection of the shared QueryTagEditViewModel: Edit overwrites the row at the stored
 * index, and Save appends a new row. A message box is then shown. Finally the
 * QuerySplitDetailsCalculation page in the navigation stack is rebound to the shared model before
 * this page is popped.
 */
using System;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuerySplitEditTagDetail : HHStatusBarContentPage
    {
        #region Private Member Variables
        private QuerySplitEditTagDetailViewModel editTagDetailModel;
        private QueryTagEditViewModel mainModel;
        private GetTagSplitWithDetailsViewModel splitDetailsModel;
        TagDetailEditSave.TagDetailOption detailOption;
        private QueryEditDetailsPageViewModel editModel;
        private string productType;
        /// <summary>
        /// Position in mainModel.Details that Edit mode overwrites; Save mode ignores it.
        /// </summary>
        private int detailIndex;
        #endregion

        #region Constructor
        public QuerySplitEditTagDetail(TagDetailEditSave.TagDetailOption tagDetailOption, QueryTagEditViewModel mainModel,
                                            GetTagSplitWithDetailsViewModel splitDetailsModel, int DetailId,
                                            QueryEditDetailsPageViewModel editModel = null)
        {
            InitializeComponent();
            this.detailIndex = DetailId;
            this.editModel = editModel;
            this.mainModel = mainModel;
            this.productType = this.mainModel.ProductType;
            this.detailOption = tagDetailOption;
            editTagDetailModel = new QuerySplitEditTagDetailViewModel(detailOption, this.mainModel);
            this.splitDetailsModel = splitDetailsModel;
            BindingContext = editTagDetailModel;

            // In Save mode the form starts cleared, so a new row does not inherit values the view
            // model was built with.
            if (this.detailOption == TagDetailEditSave.TagDetailOption.Save)
                this.editTagDetailModel.ClearValues();

            saveIcon.Clicked += SaveIcon_Clicked;
            
        }


        #endregion

        private async void SaveIcon_Clicked(object sender, EventArgs e)
        {
            // An empty count becomes "0" before it is copied, so updateQty and SplitValue never
            // receive an empty string.
            if (String.IsNullOrEmpty(this.editTagDetailModel.Count))
                this.editTagDetailModel.Count = "0";

            if (detailOption == TagDetailEditSave.TagDetailOption.Edit)
            {
                // HWLUMBER rows store the max in origQty and MaxValue and the width in pcsSize and
                // WidthValue. Other tag types store the max in pcsNomVol and MaxValue and leave
                // the row's existing width fields as they were.
                if (this.mainModel.TagType == "HWLUMBER")
                {
                    this.mainModel.Details[this.detailIndex].pcsSize = this.editTagDetailModel.Width;
                    this.mainModel.Details[this.detailIndex].origQty = this.editTagDetailModel.Max;
                    this.mainModel.Details[this.detailIndex].MaxValue = this.editTagDetailModel.Max;
                    this.mainModel.Details[this.detailIndex].WidthValue = this.editTagDetailModel.Width;
                }
                else
                {
                    this.mainModel.Details[this.detailIndex].pcsNomVol = this.editTagDetailModel.Max;
                    this.mainModel.Details[this.detailIndex].MaxValue = this.editTagDetailModel.Max;
                }
                // Length, grade and count are copied for every tag type.
                this.mainModel.Details[this.detailIndex].pcsLength = this.editTagDetailModel.Length;
                this.mainModel.Details[this.detailIndex].grade = this.editTagDetailModel.Grade;
                this.mainModel.Details[this.detailIndex].updateQty = this.editTagDetailModel.Count;
                this.mainModel.SplitValue = this.editTagDetailModel.Count;
                // GetTotal runs only after every field of the row has been written, so the
                // recalculation sees the edited values.
                this.mainModel.GetTotal();
                await MessageBox.Show($"Disburse: {this.mainModel.SplitValue}", false, true);
            }

            if (detailOption == TagDetailEditSave.TagDetailOption.Save)
            {
                string label = string.Empty;

                // The label is chosen by the productType captured in the constructor, not by
                // TagType. An "HW" product gets "Width:"; any other value, including null, gets
                // "Size:".
                if (productType == "HW")
                    label = "Width:";
                else
                    label = "Size:";

                // Non-HWLUMBER rows are added with empty width fields and keep the max in
                // pcsNomVol instead of origQty.
                if (this.mainModel.TagType == "HWLUMBER")
                    this.mainModel.Details.Add(new TagDetail //this is a splitted lumber tag
                    {
                        grade = this.editTagDetailModel.Grade,
                        pcsSize = this.editTagDetailModel.Width,
                        WidthValue = this.editTagDetailModel.Width,
                        pcsLength = this.editTagDetailModel.Length,
                        updateQty = this.editTagDetailModel.Count,
                        origQty = this.editTagDetailModel.Max,
                        MaxValue = this.editTagDetailModel.Max,
                        LabelName = label
                    });
                else
                    this.mainModel.Details.Add(new TagDetail
                    {
                        grade = this.editTagDetailModel.Grade,
                        pcsSize = string.Empty,
                        WidthValue = string.Empty,
                        pcsLength = this.editTagDetailModel.Length,
                        updateQty = this.editTagDetailModel.Count,
                        pcsNomVol = this.editTagDetailModel.Max,
                        MaxValue = this.editTagDetailModel.Max,
                        LabelName = label
                    });

                // Unlike Edit, this branch sets SplitValue but does not call GetTotal.
                this.mainModel.SplitValue = this.editTagDetailModel.Count;
                await MessageBox.Show("Detail successfully added", false, true);
            }

            // Both Edit and Save return to the previous page once their message box has been
            // dismissed.
            await GoBack();
        }

        /// <summary>
        /// Needs a QuerySplitDetailsCalculation page somewhere in the navigation stack. If there is
        /// none, FirstOrDefault returns null and the BindingContext assignment throws a
        /// NullReferenceException before the pop runs.
        /// </summary>
        private async Task GoBack()
        {
            (Navigation.NavigationStack.Where(row => row.GetType() == typeof(QuerySplitDetailsCalculation)).FirstOrDefault()).BindingContext = this.mainModel;
            // The calculation page is rebound first, so it already shows the updated model when it
            // becomes visible again after the animated pop.
            await Navigation.PopAsync(true);
        }
    }
}
