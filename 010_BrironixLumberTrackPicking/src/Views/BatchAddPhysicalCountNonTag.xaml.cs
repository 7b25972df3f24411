/*
 * Implements a data-entry page for adding or editing one non-tag item in a batch physical count at
 * a location, with the item read from a delimited barcode scan. The constructor binds a new
 * BatchAddPhysicalCountNonTagViewModel and, when editing, fills it from the given tag row. It
 * keeps the original PT and attribute string so an update can find the old record. Completing the
 * code entry splits the scan into PT, Product and up to fifteen attributes. Completing the count
 * entry or tapping the save icon validates the model, inserts or updates through it, then asks the
 * parent count view model to refresh.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Common;
using Xamarin.Forms.Internals;
using System.Threading.Tasks;
using System.Linq;
using Brironix.LumberTrack.Common.ORM;
using System.Text;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchAddPhysicalCountNonTag : HHContentPage
    {
        /// <summary>
        /// Attribute string of the record being edited, captured in the constructor and passed to
        /// UpdateProduct so the old row can be matched; stays empty for a new add.
        /// </summary>
        private string OldAttr = string.Empty;
        BatchAddPhysicalCountNonTagViewModel model;
        /// <summary>
        /// Parent count view model, refreshed through UpdateStBack after each successful save.
        /// </summary>
        BatchPhysicalCountViewModel PCmodel;
        int PCnum;
        string Loc;
        /// <summary>
        /// Chooses between InsertProduct and UpdateProduct in SaveProcess.
        /// </summary>
        bool IsAdded;
        /// <summary>
        /// PT of the row passed in, kept even if the user later rescans a different PT, so
        /// UpdateProduct receives the original key.
        /// </summary>
        string OldTag;
        /// <summary>
        /// PC and loc identify the count and location for both the new view model and the parent
        /// refresh, and IsNewAdd false means Tag must be non-null and describe the row to edit.
        /// </summary>
        public BatchAddPhysicalCountNonTag(int PC, string loc, BatchPhysicalCountViewModel pcModel, string CountBy, 
                                            bool IsNewAdd, BatchPhysicalCountTagsProducts Tag)
        {
            InitializeComponent();
            if(Tag != null)
            {
                OldTag = Tag.PT;
            }
            IsAdded = IsNewAdd;
            PCmodel = pcModel;
            PCnum = PC;
            Loc = loc;
            model = new BatchAddPhysicalCountNonTagViewModel(PC, loc, CountBy);
            if (!IsNewAdd)
            {
                // Editing expects InventoryAttributes to hold at least fifteen comma-separated
                // values, mapped in order to Attribute1 through Attribute15; any parts past the
                // fifteenth are ignored.
                string[] attributes = Tag.InventoryAttributes.Split(',');
                model.Attribute1 = attributes[0];
                model.Attribute2 = attributes[1];
                model.Attribute3 = attributes[2];
                model.Attribute4 = attributes[3];
                model.Attribute5 = attributes[4];
                model.Attribute6 = attributes[5];
                model.Attribute7 = attributes[6];
                model.Attribute8 = attributes[7];
                model.Attribute9 = attributes[8];
                model.Attribute10 = attributes[9];
                model.Attribute11 = attributes[10];
                model.Attribute12 = attributes[11];
                model.Attribute13 = attributes[12];
                model.Attribute14 = attributes[13];
                model.Attribute15 = attributes[14];
                model.PT = Tag.PT;
                model.Product = Tag.Product;
                model.Count = Tag.Count;
                // Read only after all fifteen attributes are set, so it reflects the model's
                // attribute string for the original values rather than an empty one.
                OldAttr = model.InventoryAttributes;
                model.SubLoc = Tag.SubLoc;
            }
            BindingContext = model;
            // Two save paths: the toolbar icon, or pressing Completed in the count entry after the
            // code has been scanned.
            saveIcon.Clicked += SaveIcon_Clicked;
            // Completing the code entry parses the scan, and completing the count entry saves.
            entryPctCodeValue.Entry.Completed += Entry_Completed;
            entryCountQtyValue.Entry.Completed += Entry_Completed1;
        }

        private async void Entry_Completed1(object sender, EventArgs e)
        {
            await SaveProcess();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Focus starts on the code entry so the first scan lands there.
            entryPctCodeValue.Entry.Focus();
        }

        private async void Entry_Completed(object sender, EventArgs e)
        {
            // Product and all attributes are cleared before parsing, so fields missing from a
            // short scan end up empty rather than keeping values from a previous scan; PT and
            // Count are not cleared here.
            CleanValues();
            var tcs = new TaskCompletionSource<bool>();
            try
            {
                // Text is read before the main-thread dispatch, so the check below uses the value
                // present when Completed fired.
                string pctCode = entryPctCodeValue.Text;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    StringBuilder SB = new StringBuilder();
                    // The delimiter comes from a dependency-service lookup each time a scan
                    // completes; only its first character is used for splitting, while the
                    // Contains test uses the whole string.
                    string BarCodeDelimiter = await DependencyService.Get<IDependencyCodesMasterActions>().BarCodeDelimeter();
                    if (!string.IsNullOrEmpty(BarCodeDelimiter))
                    {
                        char separator = BarCodeDelimiter[0];
                        if (!string.IsNullOrEmpty(pctCode) && pctCode.Contains(BarCodeDelimiter))
                        {
                            SB.Append(entryPctCodeValue.Text);
                            string[] PCArray = SB.ToString().Split(separator);
                            var SplittedAttributes = new SplitedAttributeValues();
                            int x = 0;
                            // A scan that begins with the separator splits into a leading empty
                            // element, so every field is shifted one place. For example, with
                            // separator "|", "|P1|PR|A|B" splits into ["", "P1", "PR", "A", "B"],
                            // giving PT P1, Product PR, Attribute1 A, Attribute2 B.
                            if (SB.ToString().StartsWith(separator.ToString()))
                            {
                                // Leading-separator layout: index 1 is PT, 2 is Product, 3 to 17
                                // are Attribute1 to Attribute15; elements past index 17 are not
                                // used.
                                foreach (var item in PCArray)
                                {
                                    if (x < PCArray.Length)
                                    {
                                        if (x == 1)
                                        {
                                            model.PT = PCArray[1];
                                        }
                                        else if (x == 2)
                                        {
                                            model.Product = PCArray[2];
                                        }
                                        else if (x == 3)
                                        {
                                            model.Attribute1 = PCArray[3];
                                        }
                                        else if (x == 4)
                                        {
                                            model.Attribute2 = PCArray[4];
                                        }
                                        else if (x == 5)
                                        {
                                            model.Attribute3 = PCArray[5];
                                        }
                                        else if (x == 6)
                                        {
                                            model.Attribute4 = PCArray[6];
                                        }
                                        else if (x == 7)
                                        {
                                            model.Attribute5 = PCArray[7];
                                        }
                                        else if (x == 8)
                                        {
                                            model.Attribute6 = PCArray[8];
                                        }
                                        else if (x == 9)
                                        {
                                            model.Attribute7 = PCArray[9];
                                        }
                                        else if (x == 10)
                                        {
                                            model.Attribute8 = PCArray[10];
                                        }
                                        else if (x == 11)
                                        {
                                            model.Attribute9 = PCArray[11];
                                        }
                                        else if (x == 12)
                                        {
                                            model.Attribute10 = PCArray[12];
                                        }
                                        else if (x == 13)
                                        {
                                            model.Attribute11 = PCArray[13];
                                        }
                                        else if (x == 14)
                                        {
                                            model.Attribute12 = PCArray[14];
                                        }
                                        else if (x == 15)
                                        {
                                            model.Attribute13 = PCArray[15];
                                        }
                                        else if (x == 16)
                                        {
                                            model.Attribute14 = PCArray[16];
                                        }
                                        else if (x == 17)
                                        {
                                            model.Attribute15 = PCArray[17];
                                        }
                                    }
                                    x += 1;
                                }
                            }
                            else
                            {
                                // No leading separator: index 0 is PT, 1 is Product, 2 to 16 are
                                // Attribute1 to Attribute15; with "P1|PR|A" only PT, Product and
                                // Attribute1 are set and the rest stay empty from CleanValues.
                                foreach (var item in PCArray)
                                {
                                    if (x < PCArray.Length)
                                    {
                                        if (x == 0)
                                        {
                                            model.PT = PCArray[0];
                                        }
                                        else if (x == 1)
                                        {
                                            model.Product = PCArray[1];
                                        }
                                        else if (x == 2)
                                        {
                                            model.Attribute1 = PCArray[2];
                                        }
                                        else if (x == 3)
                                        {
                                            model.Attribute2 = PCArray[3];
                                        }
                                        else if (x == 4)
                                        {
                                            model.Attribute3 = PCArray[4];
                                        }
                                        else if (x == 5)
                                        {
                                            model.Attribute4 = PCArray[5];
                                        }
                                        else if (x == 6)
                                        {
                                            model.Attribute5 = PCArray[6];
                                        }
                                        else if (x == 7)
                                        {
                                            model.Attribute6 = PCArray[7];
                                        }
                                        else if (x == 8)
                                        {
                                            model.Attribute7 = PCArray[8];
                                        }
                                        else if (x == 9)
                                        {
                                            model.Attribute8 = PCArray[9];
                                        }
                                        else if (x == 10)
                                        {
                                            model.Attribute9 = PCArray[10];
                                        }
                                        else if (x == 11)
                                        {
                                            model.Attribute10 = PCArray[11];
                                        }
                                        else if (x == 12)
                                        {
                                            model.Attribute11 = PCArray[12];
                                        }
                                        else if (x == 13)
                                        {
                                            model.Attribute12 = PCArray[13];
                                        }
                                        else if (x == 14)
                                        {
                                            model.Attribute13 = PCArray[14];
                                        }
                                        else if (x == 15)
                                        {
                                            model.Attribute14 = PCArray[15];
                                        }
                                        else if (x == 16)
                                        {
                                            model.Attribute15 = PCArray[16];
                                        }
                                    }
                                    x += 1;
                                }
                            }

                            tcs.SetResult(true);
                            // After a successful parse, focus moves to the count entry, and
                            // completing that entry triggers the save.
                            entryCountQtyValue.Entry.Focus();


                        }
                        else
                        {
                            // Input without the delimiter is treated as unusable: fields are
                            // cleared again and focus returns to the code entry for a rescan.
                            CleanValues();
                            entryPctCodeValue.Entry.Focus();
                        }
                    }
                    else
                    {
                        // Shown when the delimiter lookup returns null or empty; no parsing is
                        // done in that case.
                        await MessageBox.Alert("Please, enter a valid Bar Code Delimeter value.");
                    }

                });
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
        }

        /// <summary>
        /// Resets only Product and the fifteen attributes; PT, Count and SubLoc keep their values.
        /// </summary>
        private void CleanValues()
        {
            model.Product = string.Empty;
            model.Attribute1 = string.Empty;
            model.Attribute2 = string.Empty;
            model.Attribute3 = string.Empty;
            model.Attribute4 = string.Empty;
            model.Attribute5 = string.Empty;
            model.Attribute6 = string.Empty;
            model.Attribute7 = string.Empty;
            model.Attribute8 = string.Empty;
            model.Attribute9 = string.Empty;
            model.Attribute10 = string.Empty;
            model.Attribute11 = string.Empty;
            model.Attribute12 = string.Empty;
            model.Attribute13 = string.Empty;
            model.Attribute14 = string.Empty;
            model.Attribute15 = string.Empty;
        }

        /// <summary>
        /// Runs validation on a worker thread and the insert or update on the main thread, because
        /// the success path moves focus to UI controls. The returned task completes when tcs gets a
        /// result, which happens after a successful save and parent refresh, or when an exception
        /// from the Task.Run body is caught and stored.
        /// </summary>
        private async Task SaveProcess()
        {
            var tcs = new TaskCompletionSource<bool>();
            try
            {
                await Task.Run(async () =>
                {
                    // When Product and every attribute are empty this message is shown first, and
                    // execution continues into the checks below, so the Product message follows
                    // it.
                    if (string.IsNullOrEmpty(model.Product)
                        && string.IsNullOrEmpty(model.Attribute1)
                        && string.IsNullOrEmpty(model.Attribute2)
                        && string.IsNullOrEmpty(model.Attribute3)
                        && string.IsNullOrEmpty(model.Attribute4)
                        && string.IsNullOrEmpty(model.Attribute5)
                        && string.IsNullOrEmpty(model.Attribute6)
                        && string.IsNullOrEmpty(model.Attribute7)
                        && string.IsNullOrEmpty(model.Attribute8)
                        && string.IsNullOrEmpty(model.Attribute9)
                        && string.IsNullOrEmpty(model.Attribute10)
                        && string.IsNullOrEmpty(model.Attribute11)
                        && string.IsNullOrEmpty(model.Attribute12)
                        && string.IsNullOrEmpty(model.Attribute13) 
                        && string.IsNullOrEmpty(model.Attribute14)
                        && string.IsNullOrEmpty(model.Attribute15))
                    {
                        await MessageBox.Show("Please, verify the entered/scanned values.");
                    }
                    // Required fields are checked in the order Product, PT, Count, and only the
                    // first missing one is reported.
                    if (string.IsNullOrEmpty(model.Product))
                    {
                        await MessageBox.Show("Please, enter a valid Product.");
                    }
                    else if (string.IsNullOrEmpty(model.PT))
                    {
                        await MessageBox.Show("Please, enter a valid Product Type.");
                    }
                    else if (string.IsNullOrEmpty(model.Count))
                    {
                        await MessageBox.Show("Please, enter a valid Count Value.");
                    }
                    else
                    {
                        // The dispatched block runs after Task.Run has already returned, so its
                        // exceptions are not seen by the surrounding catch.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            bool result;
                            // A new row is inserted; an edit passes the original PT and attribute
                            // string so the view model can locate the row being replaced.
                            if (IsAdded) { result = await model.InsertProduct(); }
                            else { result = await model.UpdateProduct(OldTag, OldAttr); }

                            bool Updated = result;

                            // The view model's message is shown whether the save succeeded or
                            // failed.
                            await MessageBox.Show(model.MessageInsertProduct);
                            if (Updated)
                            {
                                // On success the form is cleared for the next item, and the parent
                                // list is refreshed for the same location and count number.
                                model.ClearValues();
                                entryPctCodeValue.Entry.Focus();
                                await PCmodel.UpdateStBack(Loc, PCnum);
                                entryPctCodeValue.Entry.Focus();
                                tcs.SetResult(true);
                            }
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
            // Waiting on tcs ties the caller to the main-thread save rather than to the worker
            // task, which ends as soon as the dispatch is queued.
            await tcs.Task;
        }

        /// <summary>
        /// Same path as completing the count entry.
        /// </summary>
        private async void SaveIcon_Clicked(object sender, EventArgs e)
        {
            await SaveProcess();
        }
    }
}
