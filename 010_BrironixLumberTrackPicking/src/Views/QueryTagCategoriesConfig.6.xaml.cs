/*
 * Saves category values for a scanned tag: the entry text is checked for format, then for
 * duplicates through BatchTagCategoriesViewModel, and only a new tag gets its six category values
 * passed through ValidateCatValue and inserted under the picker's selected category. A successful
 * insert records the tag for undo, raises the scanned count shown in the status bar footer and
 * clears the entry; each failure plays an error sound or shows an alert. Focus returns to the
 * entry on every path.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Picking.Service;
using Brironix.LumberTrack.Picking.Helper;
using Brironix.LumberTrack.Picking.Modals;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.UI.Managers;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.StatusBar;
using Brironix.LumberTrack.Common.UI.TitleBar;
using TCFB = Brironix.LumberTrack.Picking.Service.Proxy.BO.TCFB;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Utils;

namespace Brironix.LumberTrack.Picking.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class QueryTagCategoriesConfig : HHStatusBarContentPage
  {
    public async Task ProceedTagConfir()
    {
      try
      {
        // A null entry text throws here, and that exception ends in the catch alert rather than
        // the "Invalid Format" branch.
        if (new TagCharacterValidator().ValidateTag(entrySearchValue.Text.ToString()))
        {
          // With no picker selection the index is -1 and the lookup throws, which also lands in
          // the catch.
          string validatedCaegory = codeMaster.Picker.Items[codeMaster.Picker.SelectedIndex].ToString();
          BatchTagCategoriesViewModel batchTagCategoriesViewModel = new BatchTagCategoriesViewModel();
          // A true result is treated as a duplicate; the check gets upper-cased text while the
          // insert and the undo label use the text as typed.
          bool isTagNumber = await batchTagCategoriesViewModel.ValidateTagCategoriesList(entrySearchValue.Text?.ToUpper());
          if (!isTagNumber)
          {
            categModel.Cat1Value = ValidateCatValue(categModel.Cat1Value, "Cat1Value");
            categModel.Cat2Value = ValidateCatValue(categModel.Cat2Value, "Cat2Value");
            categModel.Cat3Value = ValidateCatValue(categModel.Cat3Value, "Cat3Value");
            categModel.Cat4Value = ValidateCatValue(categModel.Cat4Value, "Cat4Value");
            categModel.Cat5Value = ValidateCatValue(categModel.Cat5Value, "Cat5Value");
            categModel.Cat6Value = ValidateCatValue(categModel.Cat6Value, "Cat6Value");
            int isTagNumberInserted = await batchTagCategoriesViewModel.InsertTagCategories(categModel, validatedCaegory, entrySearchValue.Text);
            // Only a positive count is treated as saved.
            if (isTagNumberInserted > 0)
            {
              lastTagNumber = entrySearchValue.Text;
              tagToUndo.Text = $"Last scanned Tag #: {entrySearchValue.Text}";
              countItems += 1;
              entrySearchValue.Text = string.Empty;
              statusBar?.UpdateFooter(countItems);
              await MessageBox.Alert("Tag categories successfully saved.", true, false, true, true);
            }
            else
            {
              SoundPlayer.PlayError();
              await Application.Current.MainPage.DisplayAlert("Error", "Unable to save new tag categories.", "OK");
            }
          }
          else
          {
            SoundPlayer.PlayError();
            await Application.Current.MainPage.DisplayAlert("Error", "Duplicate tag, please verify.", "OK");
          }
          // Processing is cleared only once the format check passes; the invalid-format and
          // exception paths do not reach this call.
          await SetProcessingAsync(false);
        }
        else
        {
          SoundPlayer.PlayError();
          await Application.Current.MainPage.DisplayAlert("Error", "Invalid Format", "OK");
        }

      }
      catch (Exception ex)
      {
        await MessageBox.Alert(ex.Message, false, false, true, false);
      }
      finally
      {
        entrySearchValue.RequestFocus();
      }
    }
  }
}
