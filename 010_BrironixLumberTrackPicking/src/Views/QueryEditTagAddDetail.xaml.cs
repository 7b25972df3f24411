/*
 * Clears the shared view model's entry fields for a new tag detail and, on save, appends a Detail
 * built from them to TagsDetailList, copying tag number, product and weight unit from the list's
 * first entry. It then rebinds the edit details page found on the navigation stack to the same
 * model, raises DetailsSaved with true and pops itself.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Linq;

namespace Brironix.LumberTrack.Picking.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class QueryEditTagAddDetail : HHStatusBarContentPage
  {
    QueryEditDetailsPageViewModel Model;

    public event EventHandler<bool> DetailsSaved;

    public QueryEditTagAddDetail(QueryEditDetailsPageViewModel model)
    {
      InitializeComponent();

      Model = model;
      // The caller's model is reused, so its entry fields are blanked here to start an empty form.
      Model.Width = string.Empty;
      Model.Length = string.Empty;
      Model.Grade = string.Empty;
      Model.FinalQty = string.Empty;
      Model.Pieces = string.Empty;
      Model.WidthQty = string.Empty;

      BindingContext = Model;
      saveIcon.Clicked += SaveIcon_Clicked;
      Title = "Add Tag Detail";
    }

    async void SaveIcon_Clicked(object sender, EventArgs e)
    {
      string validationMessage = string.Empty;

      if (Model.TypeVal == "HWVOLUME")
      {
        Model.TagsDetailList.Add(new Detail { pcsSize = Model.Width, pcsLength = Model.Length, grade = Model.Grade, FinalQty = Model.FinalQty, volume = Convert.ToDouble(Model.FinalQty), tagNum = Model.TagsDetailList.FirstOrDefault().tagNum, product = Model.TagsDetailList.FirstOrDefault().product, weightUnit = Model.TagsDetailList.FirstOrDefault().weightUnit });
      }
      else
      {
        Model.TagsDetailList.Add(new Detail { pcsSize = Model.Width, pcsLength = Model.Length, grade = Model.Grade, FinalQty = Model.FinalQty, pieces = Convert.ToDouble(Model.FinalQty), tagNum = Model.TagsDetailList.FirstOrDefault().tagNum, product = Model.TagsDetailList.FirstOrDefault().product, weightUnit = Model.TagsDetailList.FirstOrDefault().weightUnit });
      }
        (Navigation.NavigationStack.Where(row => row.GetType() == typeof(QueryEditDetailsPage)).FirstOrDefault()).BindingContext = Model;

      // Listeners are notified before this page is popped.
      DetailsSaved(this, true);

      await Navigation.PopAsync();
    }
  }
}
