using System;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    /// <summary>
    /// The tag's inventory descriptors (attributes 1-15); edits go straight to the edit model, and DetailsSaved reports a change on leaving.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryEditTagInvDescriptors : HHStatusBarContentPage
    {
        public event EventHandler<bool> DetailsSaved;
        private QueryEditTagInvDescriptorsViewModel model;

        public QueryEditTagInvDescriptors(QueryTagEditViewModel mainModel)
        {
            InitializeComponent();
            model = new QueryEditTagInvDescriptorsViewModel(mainModel);
            model.PropertyChanged += (s, e) => model.HasEditedInvValues |= e.PropertyName.StartsWith("Attr");
            BindingContext = model;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (model.HasEditedInvValues)
                DetailsSaved?.Invoke(this, true);
        }
    }
}
