/*
 * Creates or edits a physical count through a page whose location picker, count number entry and
 * tagged/non-tag switches feed a BatchAddPhysicalCountTaggedViewModel. The constructor fills the
 * picker from the model's Items. In edit mode it also preloads the passed values and sets Enabled
 * to false; otherwise it starts with a blank count number and the first location. Saving copies
 * the picker and entry back into the model, then updates or inserts through the view model and
 * shows its message. On success it rebinds the BatchPhysicalCount page and pops back. The toggle
 * handlers keep IsTagged and IsNonTag opposite.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchAddPhysicalCountTagged : Brironix.LumberTrack.Common.UI.Controls.HHStatusBarContentPage
    {
        private BatchAddPhysicalCountTaggedViewModel model;
        /// <summary>
        /// Location as loaded in edit mode, passed to UpdatePC next to the possibly changed
        /// location; stays empty for new counts.
        /// </summary>
        private string OldLocation = string.Empty;
        /// <summary>
        /// True when editing an existing count, which makes save call UpdatePC instead of
        /// InsertPhysicalCount.
        /// </summary>
        private bool Updated;

        /// <summary>
        /// isNonTag of 0 (the default) marks the count non-tag and any other value marks it tagged,
        /// so passing 1 loads a tagged count.
        /// </summary>
        public BatchAddPhysicalCountTagged(string PC, string loc, string subLoc, string countBy, bool isEdited, int isNonTag = 0)
        {
            InitializeComponent();
            model = new BatchAddPhysicalCountTaggedViewModel();
            Updated = isEdited;
            if (model.Items.Count > 0)
            {
                foreach (var itemLoc in model.Items)
                    cboLoc.Items.Add(itemLoc);
            }

            if (Updated)
            {
                model.PCNumber = PC;
                model.Loc = loc;
                model.SubLoc = subLoc;
                model.Enabled = false;
                model.CountBy = countBy;
                if (isNonTag == 0)
                {
                    model.IsNonTag = true;
                    model.IsTagged = false;
                }
                else
                {
                    model.IsNonTag = false;
                    model.IsTagged = true;
                }
                // Runs after IsTagged is set so the Count By label and entry visibility match the
                // loaded count type.
                ValidatePC();
                OldLocation = model.Loc;

                // IndexOf returns -1 when loc is not among Items, leaving the picker unselected;
                // save then keeps model.Loc.
                cboLoc.SelectedIndex = model.Items.IndexOf(loc);
            }
            else
            {
                entryCountValue.Text = string.Empty;
                // A new count starts with an empty number; for a non-tag count that empty value
                // triggers automatic numbering on save.
                model.PCNumber = entryCountValue.Text;
                if (cboLoc.Items.Count > 0)
                {
                    model.Loc = cboLoc.Items[0];
                    cboLoc.SelectedIndex = 0;
                }
            }

            this.BindingContext = model;


            saveIcon.Clicked += SaveIcon_Clicked;
            // When the location entry takes focus while the picker is visible, focus moves to the
            // picker so the location is chosen from the list.
            entryLocValue.Entry.Focused += (s, e) =>
            {
                var entry = s as Entry;
                if (entry != null && entry.IsFocused && cboLoc.IsVisible)
                {
                    cboLoc.RequestFocus();
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            entryCountValue.Entry.Focus();
        }

        private async void SaveIcon_Clicked(object sender, EventArgs e)
        {
            // Save is refused only when there is neither a picker selection nor a location already
            // on the model.
            if (cboLoc.SelectedIndex < 0 && string.IsNullOrEmpty(model.Loc))
            {
                await MessageBox.Show("Please, select a location.", false, true);
                return;
            }
            await SetProcessingAsync(true);
            // Reads the picker's current selection, which can differ from model.Loc if the user
            // changed it; with no selection the count keeps model.Loc.
            if (cboLoc.SelectedIndex >= 0)
                model.Loc = cboLoc.Items[cboLoc.SelectedIndex];
            // The entry text replaces PCNumber, so whatever the user typed last is what gets
            // saved.
            model.PCNumber = entryCountValue.Text;
            if (Updated)
            {
                if (await model.UpdatePC(model.Loc, OldLocation, model.Status, model.SubLoc, model.PCNumber, Updated))
                {
                    await MessageBox.Show(model.MessageUpdate, false, true);
                    await GoBack();
                }
                else
                    await MessageBox.Show(model.MessageUpdate, false, true);
            }
            else
            {
                if (model.IsTagged)
                {
                    // TT records the count type as text alongside the IsTagged flag.
                    model.TT = "Tagged";
                    if (!string.IsNullOrEmpty(model.PCNumber))
                    {
                        if (await model.InsertPhysicalCount())
                        {
                            await MessageBox.Show(model.MessageInsert, false, true);
                            await GoBack();
                        }
                        else
                            await MessageBox.Show(model.MessageInsert, false, true);
                    }
                    else
                        await MessageBox.Show("Please, enter a valid Count #.", false, true);
                }
                else
                {
                    model.TT = "Non Tag";
                    // Non-tag counts require Count By but may leave the count number blank.
                    if (!string.IsNullOrEmpty(model.CountBy))
                    {
                        if (string.IsNullOrEmpty(model.PCNumber))
                        {
                            // A blank number becomes the next one: a latest number of 7 gives 8,
                            // while -1 gives 1.
                            var latestPC = model.GetLatestCountNum();
                            if (latestPC > -1)
                            {
                                latestPC++;
                                model.PCNumber = latestPC.ToString();
                            }
                            else
                                model.PCNumber = 1.ToString();
                        }

                        if (await model.InsertPhysicalCount())
                        {
                            await MessageBox.Show(model.MessageInsert, false, true);
                            await GoBack();
                        }
                        else
                            await MessageBox.Show(model.MessageInsert, false, true);
                    }
                    else
                        await MessageBox.Show("Please, enter a valid Count By value.", false, true);
                }
            }
            await SetProcessingAsync(false);
        }


        void Tagged_Toggled(object sender, EventArgs e)
        {
            ValidatePC();
        }

        /// <summary>
        /// Forces IsNonTag to the opposite of IsTagged and shows the Count By fields only for
        /// non-tag counts.
        /// </summary>
        void ValidatePC()
        {
            if (model.IsTagged)
            {
                model.IsNonTag = false;
                this.countByLabel.IsVisible = false;
                this.entryCountByValue.IsVisible = false;
            }
            else
            {
                model.IsNonTag = true;
                this.countByLabel.IsVisible = true;
                this.entryCountByValue.IsVisible = true;
            }
        }


        /// <summary>
        /// Mirrors IsNonTag into IsTagged; Count By visibility changes only when ValidatePC runs.
        /// </summary>
        void NonTag_Toggled(object sender, EventArgs e)
        {
            if (model.IsNonTag)
                model.IsTagged = false;
            else
                model.IsTagged = true;
        }


        /// <summary>
        /// Finds the first BatchPhysicalCount page in the navigation stack and replaces its binding
        /// context with a new BatchPhysicalCountViewModel, first setting it to null so the page
        /// sees the context change, then pops this page with animation.
        /// </summary>
        private async System.Threading.Tasks.Task GoBack()
        {
            BatchPhysicalCountViewModel viewModel = new BatchPhysicalCountViewModel();
            var contentPage = this.Navigation.NavigationStack.Where<Page>((Func<Page, bool>)(row => row.GetType() == typeof(BatchPhysicalCount))).FirstOrDefault<Page>();
            contentPage.BindingContext = (object)null;
            contentPage.BindingContext = (object)viewModel;
            var task = await this.Navigation.PopAsync(true);
        }
    }
}
