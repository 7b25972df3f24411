/*
 * Fills six category pickers or free-text entries on a tag-query configuration page from a view
 * model, and later reads their values back. SelectCategoryOption follows one of two setup paths:
 * Query mode seeds each picker from an existing edit model's values, and every other option adds
 * an extra SAME choice to each picker through DisplayElementsForMain. Both paths build a new
 * QueryTagCategoriesConfigViewModel, choose per category whether the picker or the entry is
 * visible, and then bind it as the BindingContext. GetCboCatValue writes a stored value back into
 * a picker or an entry, and ValidateCatValue normalizes a typed value or falls back to a picker's
 * current selection.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Helper;
using Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class QueryTagCategoriesConfig : HHStatusBarContentPage
    {
        /// <summary>
        /// Builds the page's view model and fills the six category controls. It then sets the
        /// deferred refresh action and shows the search box. The page fields editModel, proType and
        /// categModel are overwritten on each call, so later handlers see only the most recent
        /// setup.
        /// </summary>
        void SelectCategoryOption(string proType, TagCategConfigOptions categOption, QueryTagEditViewModel editModel)
        {
            // Query mode takes its product type and current values from the edit model. Every
            // other option uses the proType argument and has no edit model.
            if (categOption == TagCategConfigOptions.Query)
            {
                this.editModel = editModel;
                // Only the Tag list and its first element are null-guarded. RootEditTag and Tags
                // are dereferenced directly, so a null there throws before any control is filled.
                this.proType = editModel.RootEditTag.Tags.Tag?.FirstOrDefault()?.proType;

                // The constructor gets the page's categOption field, not the categOption argument,
                // so that field must already hold the intended option.
                categModel = new QueryTagCategoriesConfigViewModel(this.proType, this.categOption, this.editModel);
                // Rule repeated for categories 1 to 6: a non-empty item list shows the picker and
                // hides the entry, and an empty list does the reverse.
                if (categModel.cboCat1items.Count > 0)
                {
                    categModel.IsVisibleCboCat1 = true;
                    categModel.IsVisibleEntryCat1 = false;

                    // Items are uppercased so that the uppercased lookup below matches regardless
                    // of the stored casing.
                    foreach (var item in categModel.cboCat1items)
                        cboCat1.Items.Add(item.ToUpper());

                    if (!string.IsNullOrEmpty(editModel.Cat1Value))
                    {
                        // Example: items ["pine","oak"] become ["PINE","OAK"], and an edit value
                        // of "Oak" looks up "OAK" and selects index 1. An edit value of "Maple"
                        // gives -1, which leaves the picker without a selection.
                        cboCat1.SelectedIndex = cboCat1.Items.IndexOf(editModel.Cat1Value.ToUpper());
                        // A found value is stored in its uppercased picker form. A value that is
                        // not found is kept as typed, so "Maple" stays "Maple" in the view model.
                        categModel.Cat1Value = cboCat1.SelectedIndex >= 0 ? cboCat1.Items[cboCat1.SelectedIndex] : editModel.Cat1Value;
                    }
                    else
                    {
                        // An empty edit value clears the category, so nothing pre-selects it.
                        categModel.Cat1Value = string.Empty;
                    }
                }
                else
                {
                    // With no list, the view model's own Cat1Value is left as the constructor set
                    // it and is shown through the entry.
                    categModel.IsVisibleCboCat1 = false;
                    categModel.IsVisibleEntryCat1 = true;
                }

                // Same steps as category 1, applied to the second picker and its edit value.
                if (categModel.cboCat2items.Count > 0)
                {
                    categModel.IsVisibleCboCat2 = true;
                    categModel.IsVisibleEntryCat2 = false;

                    foreach (var item in categModel.cboCat2items)
                        cboCat2.Items.Add(item.ToUpper());

                    if (!string.IsNullOrEmpty(editModel.Cat2Value))
                    {
                        cboCat2.SelectedIndex = cboCat2.Items.IndexOf(editModel.Cat2Value.ToUpper());
                        categModel.Cat2Value = cboCat2.SelectedIndex >= 0 ? cboCat2.Items[cboCat2.SelectedIndex] : editModel.Cat2Value;
                    }
                    else
                    {
                        categModel.Cat2Value = string.Empty;
                    }
                }
                else
                {
                    categModel.IsVisibleCboCat2 = false;
                    categModel.IsVisibleEntryCat2 = true;
                }

                if (categModel.cboCat3items.Count > 0)
                {
                    categModel.IsVisibleCboCat3 = true;
                    categModel.IsVisibleEntryCat3 = false;

                    foreach (var item in categModel.cboCat3items)
                        cboCat3.Items.Add(item.ToUpper());

                    if (!string.IsNullOrEmpty(editModel.Cat3Value))
                    {
                        cboCat3.SelectedIndex = cboCat3.Items.IndexOf(editModel.Cat3Value.ToUpper());
                        categModel.Cat3Value = cboCat3.SelectedIndex >= 0 ? cboCat3.Items[cboCat3.SelectedIndex] : editModel.Cat3Value;
                    }
                    else
                    {
                        categModel.Cat3Value = string.Empty;
                    }
                }
                else
                {
                    categModel.IsVisibleCboCat3 = false;
                    categModel.IsVisibleEntryCat3 = true;
                }

                if (categModel.cboCat4items.Count > 0)
                {
                    categModel.IsVisibleCboCat4 = true;
                    categModel.IsVisibleEntryCat4 = false;

                    foreach (var item in categModel.cboCat4items)
                        cboCat4.Items.Add(item.ToUpper());

                    if (!string.IsNullOrEmpty(editModel.Cat4Value))
                    {
                        cboCat4.SelectedIndex = cboCat4.Items.IndexOf(editModel.Cat4Value.ToUpper());
                        categModel.Cat4Value = cboCat4.SelectedIndex >= 0 ? cboCat4.Items[cboCat4.SelectedIndex] : editModel.Cat4Value;
                    }
                    else
                    {
                        categModel.Cat4Value = string.Empty;
                    }
                }
                else
                {
                    categModel.IsVisibleCboCat4 = false;
                    categModel.IsVisibleEntryCat4 = true;
                }

                if (categModel.cboCat5items.Count > 0)
                {
                    categModel.IsVisibleCboCat5 = true;
                    categModel.IsVisibleEntryCat5 = false;

                    foreach (var item in categModel.cboCat5items)
                        cboCat5.Items.Add(item.ToUpper());

                    if (!string.IsNullOrEmpty(editModel.Cat5Value))
                    {
                        cboCat5.SelectedIndex = cboCat5.Items.IndexOf(editModel.Cat5Value.ToUpper());
                        categModel.Cat5Value = cboCat5.SelectedIndex >= 0 ? cboCat5.Items[cboCat5.SelectedIndex] : editModel.Cat5Value;
                    }
                    else
                    {
                        categModel.Cat5Value = string.Empty;
                    }
                }
                else
                {
                    categModel.IsVisibleCboCat5 = false;
                    categModel.IsVisibleEntryCat5 = true;
                }

                if (categModel.cboCat6items.Count > 0)
                {
                    categModel.IsVisibleCboCat6 = true;
                    categModel.IsVisibleEntryCat6 = false;

                    foreach (var item in categModel.cboCat6items)
                        cboCat6.Items.Add(item.ToUpper());

                    if (!string.IsNullOrEmpty(editModel.Cat6Value))
                    {
                        cboCat6.SelectedIndex = cboCat6.Items.IndexOf(editModel.Cat6Value.ToUpper());
                        categModel.Cat6Value = cboCat6.SelectedIndex >= 0 ? cboCat6.Items[cboCat6.SelectedIndex] : editModel.Cat6Value;
                    }
                    else
                    {
                        categModel.Cat6Value = string.Empty;
                    }
                }
                else
                {
                    categModel.IsVisibleCboCat6 = false;
                    categModel.IsVisibleEntryCat6 = true;
                }
            }
            else
            {
                // Outside Query mode the edit model is dropped, so the view model is built without
                // existing tag values.
                this.editModel = null;
                this.proType = proType;

                categModel = new QueryTagCategoriesConfigViewModel(proType, this.categOption, this.editModel);
                if (categModel.cboCat1items.Count > 0)
                {
                    categModel.IsVisibleCboCat1 = true;
                    categModel.IsVisibleEntryCat1 = false;

                    // Unlike the Query path, this adds a SAME choice and selects it when the
                    // category has no value.
                    DisplayElementsForMain(categModel.cboCat1items, cboCat1, categModel.Cat1Value);
                }
                else
                {
                    categModel.IsVisibleCboCat1 = false;
                    categModel.IsVisibleEntryCat1 = true;
                }

                if (categModel.cboCat2items.Count > 0)
                {
                    categModel.IsVisibleCboCat2 = true;
                    categModel.IsVisibleEntryCat2 = false;
                    DisplayElementsForMain(categModel.cboCat2items, cboCat2, categModel.Cat2Value);
                }
                else
                {
                    categModel.IsVisibleCboCat2 = false;
                    categModel.IsVisibleEntryCat2 = true;
                }

                if (categModel.cboCat3items.Count > 0)
                {
                    categModel.IsVisibleCboCat3 = true;
                    categModel.IsVisibleEntryCat3 = false;
                    DisplayElementsForMain(categModel.cboCat3items, cboCat3, categModel.Cat3Value);
                }
                else
                {
                    categModel.IsVisibleCboCat3 = false;
                    categModel.IsVisibleEntryCat3 = true;
                }

                if (categModel.cboCat4items.Count > 0)
                {
                    categModel.IsVisibleCboCat4 = true;
                    categModel.IsVisibleEntryCat4 = false;
                    DisplayElementsForMain(categModel.cboCat4items, cboCat4, categModel.Cat4Value);
                }
                else
                {
                    categModel.IsVisibleCboCat4 = false;
                    categModel.IsVisibleEntryCat4 = true;
                    // Only categories 4 and 5 also unfocus their hidden picker when they switch to
                    // an entry.
                    cboCat4.Unfocus();
                }

                if (categModel.cboCat5items.Count > 0)
                {
                    categModel.IsVisibleCboCat5 = true;
                    categModel.IsVisibleEntryCat5 = false;
                    DisplayElementsForMain(categModel.cboCat5items, cboCat5, categModel.Cat5Value);
                }
                else
                {
                    categModel.IsVisibleCboCat5 = false;
                    categModel.IsVisibleEntryCat5 = true;
                    cboCat5.Unfocus();
                }

                if (categModel.cboCat6items.Count > 0)
                {
                    categModel.IsVisibleCboCat6 = true;
                    categModel.IsVisibleEntryCat6 = false;
                    DisplayElementsForMain(categModel.cboCat6items, cboCat6, categModel.Cat6Value);
                }
                else
                {
                    categModel.IsVisibleCboCat6 = false;
                    categModel.IsVisibleEntryCat6 = true;
                }

            }


            // The label text is set on the view model before binding, so the first binding pass
            // already shows it.
            categModel.TagNumberSearch = "Last scanned Tag #:";
            // Deferred refresh: proType is read from the field when the action runs, not when it
            // is created. A later call to SelectCategoryOption therefore changes which type it
            // refreshes.
            action = () =>
            {
                var index1 = this.cat1Value.Text;
                var index2 = this.cat2Value.Text;
                var index3 = this.cat3Value.Text;
                var index4 = this.cat4Value.Text;
                var index5 = this.cat5Value.Text;
                var index6 = this.cat6Value.Text;
                // Queuing on the main thread lets the action be invoked from any thread while the
                // control updates stay on the UI thread.
                Device.BeginInvokeOnMainThread(() => UpdateCategoriesValues(this.proType));
            };
            // Binding happens after every visibility flag and value is set, so the first render
            // shows the final state.
            BindingContext = categModel;

            // This again tests the categOption field. For Main, a category whose view-model value
            // is null shows SAME in its entry.
            if (this.categOption == TagCategConfigOptions.Main)
            {
                // Only null triggers the default. An empty string leaves the entry blank.
                if (categModel.Cat1Value == null)
                    cat1Value.Text = SAME;

                if (categModel.Cat2Value == null)
                    cat2Value.Text = SAME;

                if (categModel.Cat3Value == null)
                    cat3Value.Text = SAME;

                if (categModel.Cat4Value == null)
                    cat4Value.Text = SAME;

                if (categModel.Cat5Value == null)
                    cat5Value.Text = SAME;

                if (categModel.Cat6Value == null)
                    cat6Value.Text = SAME;
            }
            // Runs last, after the BindingContext and entry texts are in place.
            DisplaySearchBox();
        }


        /// <summary>
        /// Adds the uppercased options plus SAME to the picker and selects the current value, or
        /// SAME when there is none.
        /// </summary>
        private void DisplayElementsForMain(System.Collections.ObjectModel.ObservableCollection<string> cboCatitem, HHPicker cboCat, string catValue)
        {
            foreach (var item in cboCatitem)
                cboCat.Items.Add(item.ToUpper());

            cboCat.Items.Add(SAME);
            // catValue is not uppercased here. A stored "oak" against the item "OAK" gives -1 and
            // leaves the picker unselected, while null or empty selects the SAME entry that was
            // just appended.
            cboCat.SelectedIndex = string.IsNullOrEmpty(catValue) ? cboCat.Items.IndexOf(SAME) : cboCat.Items.IndexOf(catValue);
        }

        /// <summary>
        /// Writes a value back into whichever control the category shows: the picker if it is
        /// visible and has items, otherwise the text entry.
        /// </summary>
        private void GetCboCatValue(HHPicker cboCat, HHIconEntryCateg cboCatText, string cboCatValue)
        {
            if (cboCat.IsVisible && cboCat.Count > 0)
            {
                int selectedIndex = 0;
                // The match is exact and case-sensitive, and a later duplicate wins. With no match
                // the selection stays 0, so ["PINE","OAK","SAME"] with "oak" selects "PINE".
                for (int i = 0; i < cboCat.Count; i++)
                {
                    if (cboCat.Items[i] == cboCatValue)
                        selectedIndex = i;
                }
                cboCat.SelectedIndex = selectedIndex;
            }
            else
            {
                // A hidden or empty picker means the category uses the free-text entry, which
                // takes the value as is.
                cboCatText.Text = cboCatValue;
            }
        }

        /// <summary>
        /// Normalizes a category value. A typed value is kept, with any casing of SAME turned into
        /// the SAME field. An empty value falls back to the selected picker item named by
        /// indexCatValue.
        /// </summary>
        private string ValidateCatValue(string catValue, string indexCatValue)
        {
            if (!string.IsNullOrEmpty(catValue))
            {
                var modCatValue = catValue.ToUpper();
                // Length 4 together with Contains means the whole string is "SAME" in any casing,
                // so "same" becomes SAME. "SAMEX" fails the length test and is returned in its
                // original casing.
                if (modCatValue.Length == 4 && modCatValue.Contains("SAME"))
                {
                    catValue = SAME;
                }
            }
            else
            {

                if (string.IsNullOrEmpty(catValue) && !string.IsNullOrEmpty(indexCatValue))
                {
                    // indexCatValue is matched against view-model property names. Any other name
                    // leaves catValue as the null or empty value that was passed in.
                    switch (indexCatValue)
                    {
                        case "Cat1Value":
                            // The -1 guard covers a picker that has items but no selection, for
                            // example after a failed lookup above, and keeps the indexer in range.
                            if (cboCat1.SelectedIndex != -1)
                            {
                                catValue = cboCat1.Items[cboCat1.SelectedIndex];
                            }
                            break;
                        case "Cat2Value":
                            if (cboCat2.SelectedIndex != -1)
                            {
                                catValue = cboCat2.Items[cboCat2.SelectedIndex];
                            }
                            break;
                        case "Cat3Value":
                            if (cboCat3.SelectedIndex != -1)
                            {
                                catValue = cboCat3.Items[cboCat3.SelectedIndex];
                            }
                            break;
                        case "Cat4Value":
                            if (cboCat4.SelectedIndex != -1)
                            {
                                catValue = cboCat4.Items[cboCat4.SelectedIndex];
                            }
                            break;
                        case "Cat5Value":
                            if (cboCat5.SelectedIndex != -1)
                            {
                                catValue = cboCat5.Items[cboCat5.SelectedIndex];
                            }
                            break;
                        case "Cat6Value":
                            if (cboCat6.SelectedIndex != -1)
                            {
                                catValue = cboCat6.Items[cboCat6.SelectedIndex];
                            }
                            break;

                    }
                }

            }

            // Non-empty input is returned in its original casing unless it was the SAME word.
            // Empty input returns the picker item or stays empty.
            return catValue;
        }
    }
}
