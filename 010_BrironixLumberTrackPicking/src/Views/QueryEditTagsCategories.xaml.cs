/*
 * Presents six tag category values for editing. The constructor keeps a copy of each value from
 * the passed tag model and binds a new categories view model built on that same model. When the
 * page disappears, the current values are compared with the copies, and DetailsSaved is raised
 * with true if any differ.
 */
using System;

using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryEditTagsCategories : HHStatusBarContentPage {
        /// <summary>
        /// Raised only with true, and only when the page closes after a change.
        /// </summary>
        public event EventHandler<bool> DetailsSaved;
        /// <summary>
        /// Only ever set to true here and never reset, so once set it stays true for later
        /// closings.
        /// </summary>
        public bool HasEditedCateg { get; set; }

        private QueryEditTagsCategoriesViewModel model;
        private QueryTagEditViewModel tagEditModelParam;
        /// <summary>
        /// Cat1 to Cat6 hold the values as they were on entry and serve as the baseline for change
        /// detection.
        /// </summary>
        private string Cat1;
        private string Cat2;
        private string Cat3;
        private string Cat4;
        private string Cat5;
        private string Cat6;

        public QueryEditTagsCategories(QueryTagEditViewModel mainModel) {
            InitializeComponent();
            Title = "Tag Categories";
            tagEditModelParam = mainModel;
            Cat1 = mainModel.Cat1Value;
            Cat2 = mainModel.Cat2Value;
            Cat3 = mainModel.Cat3Value;
            Cat4 = mainModel.Cat4Value;
            Cat5 = mainModel.Cat5Value;
            Cat6 = mainModel.Cat6Value;
            model = new QueryEditTagsCategoriesViewModel(mainModel);
            BindingContext = model;
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
            ValidateCateg();
            if (HasEditedCateg) {
                DetailsSaved?.Invoke(this, true);
            }
        }

        public void ValidateCateg() {
            // The chain stops at the first differing value. A null versus an empty string counts
            // as a change.
            if (tagEditModelParam.Cat1Value != Cat1) {
                HasEditedCateg = true;
            } else if (tagEditModelParam.Cat2Value != Cat2) {
                HasEditedCateg = true;
            } else if (tagEditModelParam.Cat3Value != Cat3) {
                HasEditedCateg = true;
            } else if (tagEditModelParam.Cat4Value != Cat4) {
                HasEditedCateg = true;
            } else if (tagEditModelParam.Cat5Value != Cat5) {
                HasEditedCateg = true;
            } else if (tagEditModelParam.Cat6Value != Cat6) {
                HasEditedCateg = true;
            }
        }
    }
}
