/*
 * Code-behind for a Xamarin.Forms page where a scanned tag number gets up to six category values,
 * each chosen from a picker. The main constructor builds the page, asks SelectCategoryOption to
 * set it up, then wires the pickers and the search, Enter and undo controls. In online mode a
 * connectivity check runs before the search action. The offline constructor chains to it, then
 * swaps those handlers for versions that read and write tags in a local store through
 * QueryTagCategConfigMethodsDbs. When given an existing tag, it also pre-fills every field for
 * editing. Category picker changes are copied into categModel as they happen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.Helper;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryTagCategoriesConfig : HHStatusBarContentPage
    {
        /// <summary>
        /// Picker entry that each category picker selects by default in offline mode.
        /// </summary>
        private const string SAME = "Same";
        private HHHeaderSearchBar searchBar;
        private Action actionFocus;
        private Action action;

        /// <summary>
        /// Receives picker selections and runs undo and the search bar; the handlers read it but it
        /// is not assigned in this class's constructors.
        /// </summary>
        private QueryTagCategoriesConfigViewModel categModel;
        private QueryTagEditViewModel editModel;
        private String proType;
        /// <summary>
        /// Holds the tag passed to the offline constructor when that tag is opened for editing.
        /// </summary>
        private TagCategories modelEdit;
        private CategoriesTemplateSearchViewModel categSearchModel;
        private QueryTagsCategoriesPostTemplate saveCategValuesModel;
        /// <summary>
        /// Hides the base member; it is set once from the constructor argument and only the class
        /// can change it.
        /// </summary>
        public new bool IsOnline { get; private set; } = true;
        private readonly IDependencyCodesMasterActions codeMasterActions;

        private TagCategConfigOptions categOption;
        private Session session;
        /// <summary>
        /// Raised only while the continuation in OnEntryCompleted runs, so Enter presses that
        /// arrive during that run do not start another connectivity check.
        /// </summary>
        private bool done;

        private string lastTagNumber;
        protected CounterStatusBar statusBar;
        /// <summary>
        /// Starts at zero, so the offline constructor's footer update shows 0 when a status bar
        /// exists.
        /// </summary>
        private int countItems;
        private bool canRun = true;

        // To use as flag to indicate there is a tag number associated
        private string tagNumberEdit;

        /// <summary>
        /// Offline constructor: chains with the Main option, no edit view model and isOnline false,
        /// so the controls and online handlers exist before they are replaced here.
        /// </summary>
        public QueryTagCategoriesConfig(string codeMaster, TagCategories editModel) : this(codeMaster, TagCategConfigOptions.Main, null, false)
        {
            protypeLabel.IsVisible = true;
            this.codeMaster.IsVisible = true;
            codeMasterActions = DependencyService.Get<IDependencyCodesMasterActions>();
            // Loads the PRO-TYPE codes synchronously; the picker lists them by their Code
            // property.
            var data = codeMasterActions.GetFromCodesMaster("PRO-TYPE").Result;
            this.codeMaster.Picker.ItemsSource = data;
            this.codeMaster.Picker.ItemDisplayBinding = new Binding("Code");
            this.codeMaster.Picker.SelectedIndex = 3;
            this.codeMaster.Picker.SelectedIndexChanged += OnSelectedICodeMastertemChanged;

            // Each remove-then-add pair swaps an online handler for its offline counterpart, so no
            // control runs both.
            searchButton.Clicked -= OnSearchButtonClicked;
            searchButton.Clicked += OnOfflineSearchButtonClicked;
            entrySearchValue.Entry.Completed -= OnEntryCompleted;
            entrySearchValue.Entry.Completed += OnOfflineSearchButtonClicked;
            entrySearchValue.Entry.TextChanged += OnTextChangeSearchValue;
            undoButton.Clicked -= OnUndoButtonClicked;
            undoButton.Clicked += OnOfflineUndoButtonClicked;

            // Drops the XAML binding on IsEnabled so OnTextChangeSearchValue alone controls the
            // button, which starts disabled until text is typed.
            searchButton.RemoveBinding(IsEnabledProperty);
            searchButton.IsEnabled = false;
            // True when the code picker has at least one item.
            canRun = (this.codeMaster.Picker.Items?.Any()).Value;

            statusBar?.UpdateFooter(countItems);

            // The category handlers are already attached by the chained constructor, so these
            // assignments also push "Same" into categModel. If "Same" is not in a picker's list,
            // IndexOf returns -1 and clears that picker's selection.
            cboCat1.Picker.SelectedIndex = cboCat1.Items.IndexOf(SAME);
            cboCat2.Picker.SelectedIndex = cboCat2.Items.IndexOf(SAME);
            cboCat3.Picker.SelectedIndex = cboCat3.Items.IndexOf(SAME);
            cboCat4.Picker.SelectedIndex = cboCat4.Items.IndexOf(SAME);
            cboCat5.Picker.SelectedIndex = cboCat5.Items.IndexOf(SAME);
            cboCat6.Picker.SelectedIndex = cboCat6.Items.IndexOf(SAME);

            // A null editModel makes the whole expression null, so the page stays in add mode.
            if (!string.IsNullOrEmpty(editModel?.ScanTime.ToString()))
            {
                modelEdit = editModel;
                // Disable the option to trigger search by pressing Enter when editing a tag
                entrySearchValue.Entry.Completed -= OnOfflineSearchButtonClicked;
                searchButton.Clicked -= OnOfflineSearchButtonClicked;
                // In edit mode, both Enter and the search button save changes to the existing tag,
                // and undo is turned off.
                entrySearchValue.Entry.Completed += OnOfflineEditSearchButtonClicked;
                undoButton.Clicked -= OnOfflineUndoButtonClicked;
                searchButton.Clicked += OnOfflineEditSearchButtonClicked;
                undoButton.IsEnabled = false;

                // Filling up the fields, in this case all of them will have a value associated
                var index = 0;
                // Looks for the picker item equal to the tag's ProType. For example, a match at
                // position 2 gives index 2; with no match, index stays 0 and the first code is
                // selected.
                for (var j = 0; j < data.Count; j++)
                {
                    if (this.codeMaster.Picker.Items[j] == editModel.ProType)
                    {
                        index = j;
                    }
                }

                this.codeMaster.Picker.SelectedIndex = index;
                entrySearchValue.Text = editModel.TagNum;
                // Setting this last number to the Tag being edited to prevent the 'unique' tag in database and be able to update the tag
                tagNumberEdit = editModel.TagNum;
                // Fills each category picker and its paired value control from the stored tag,
                // then copies the stored label texts.
                GetCboCatValue(cboCat1, cat1Value, editModel.TagCat1);
                GetCboCatValue(cboCat2, cat2Value, editModel.TagCat2);
                GetCboCatValue(cboCat3, cat3Value, editModel.TagCat3);
                GetCboCatValue(cboCat4, cat4Value, editModel.TagCat4);
                GetCboCatValue(cboCat5, cat5Value, editModel.TagCat5);
                GetCboCatValue(cboCat6, cat6Value, editModel.TagCat6);
                cat1Label.Text = editModel.LabelTagCat1;
                cat2Label.Text = editModel.LabelTagCat2;
                cat3Label.Text = editModel.LabelTagCat3;
                cat4Label.Text = editModel.LabelTagCat4;
                cat5Label.Text = editModel.LabelTagCat5;
                cat6Label.Text = editModel.LabelTagCat6;
            }
        }

        public QueryTagCategoriesConfig(string proType, TagCategConfigOptions categOption, QueryTagEditViewModel editModel = null, bool isOnline = true)
        {
            // InitializeComponent must run first because every control used below is created by
            // it.
            InitializeComponent();
            IsOnline = isOnline;

            this.categOption = categOption;

            Title = "Tag Categories";
            categSearchModel = new CategoriesTemplateSearchViewModel();
            session = (Session)((App)Application.Current).Session;

            // Sets up the page for the chosen option before the handlers are attached, so that
            // setup does not trigger the category handlers.
            SelectCategoryOption(proType, categOption, editModel);

            cboCat1.SelectedIndexChanged += OnCboCat1SelectedIndexChanged;
            cboCat2.SelectedIndexChanged += OnCboCat2SelectedIndexChanged;
            cboCat3.SelectedIndexChanged += OnCboCat3SelectedIndexChanged;
            cboCat4.SelectedIndexChanged += OnCboCat4SelectedIndexChanged;
            cboCat5.SelectedIndexChanged += OnCboCat5SelectedIndexChanged;
            cboCat6.SelectedIndexChanged += OnCboCat6SelectedIndexChanged;
            searchButton.Clicked += OnSearchButtonClicked;
            entrySearchValue.Entry.Completed += OnEntryCompleted;
            undoButton.Clicked += OnUndoButtonClicked;
        }

        /// <summary>
        /// Offline undo currently does the same as the online undo.
        /// </summary>
        private async void OnOfflineUndoButtonClicked(object sender, EventArgs e)
        {
            OnUndoButtonClicked(sender, e);
        }

        private async void OnUndoButtonClicked(object sender, EventArgs e)
        {
            // Reverses the last change for the model's current tag number, then closes the search
            // bar if one was created.
            await categModel.ExecuteUndo

                (categModel.TagNumber);

            searchBar?.Hide();
        }

        private void OnEntryCompleted(object sender, EventArgs e)
        {
            try
            {
                // Clears any pending save so the next search starts fresh.
                saveCategValuesModel = null;
                if (!done)
                {
                    // The check runs on a background task. Its continuation runs the search action
                    // only when the check reports the connection is usable.
                    this.ValidateConnectivity().ContinueWith(t =>
                    {
                        done = true;
                        if (t.Result)
                        {
                            action();
                        }

                        done = false;
                    });
                }
            }
            catch (AggregateException ex)
            {
                // If a PickingRemoteException is among the inner exceptions, the whole app is
                // reset.
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    (Application.Current as App).Reset();
                }
            }
        }

        protected void DisplaySearchBox()
        {
            try
            {
                // Builds the search view model first; the header bar below is created from it. Its
                // Go button runs the same action as the search button.
                categModel.ImplementSearchBar();

                categModel.TagCategoriesSearchViewModel.CancelText = "Go";
                // Stored focus callback; it only works once searchBar has been assigned below.
                actionFocus = () =>
                {
                    searchBar.Focus();
                };

                categModel.TagCategoriesSearchViewModel.OnSearchDelegate = action;
                searchBar = new HHHeaderSearchBar(categModel.TagCategoriesSearchViewModel, true);
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    (Application.Current as App).Reset();
                }
            }
        }

        private void OnSearchButtonClicked(object sender, EventArgs e)
        {
            try
            {
                saveCategValuesModel = null;
                // Unlike OnEntryCompleted, this path has no done guard, so every click starts its
                // own check.
                this.ValidateConnectivity().ContinueWith(t =>
                {
                    if (!t.Result)
                    {
                        return;
                    }

                    action();
                });
            }
            catch (AggregateException ex)
            {
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    (Application.Current as App).Reset();
                }
            }
        }

        private async void OnOfflineSearchButtonClicked(object sender, EventArgs e)
        {
            // A null entry only brings focus back; an empty string still goes through the lookup.
            if (entrySearchValue.Text != null)
            {
                QueryTagCategConfigMethodsDbs categConfigMethodsDbs = new QueryTagCategConfigMethodsDbs(entrySearchValue.Text);

                // An existing tag has its stored values loaded into the controls. An unknown tag
                // is saved with the current selections, and a popup confirms it.
                if (categConfigMethodsDbs.CheckTagExist(entrySearchValue.Text.ToString()))
                {
                    categConfigMethodsDbs.FillOutTag(codeMaster, entrySearchValue, cboCat1, cat1Value, cboCat2, cat2Value, cboCat3, cat3Value, cboCat4, cat4Value, cboCat5, cat5Value, cboCat6, cat6Value);
                }
                else
                {
                    categConfigMethodsDbs.SaveCategoriesTags(codeMaster, entrySearchValue, cboCat1, cat1Value, cboCat2, cat2Value, cboCat3, cat3Value, cboCat4, cat4Value, cboCat5, cat5Value, cboCat6, cat6Value);
                    categConfigMethodsDbs.ShowPopUpIndicator();
                }

                // Clears and refocuses the entry so the next tag can be scanned right away.
                entrySearchValue.Text = null;
                entrySearchValue.Focus();
            }
            else
            {
                entrySearchValue.Focus();
            }

            searchBar?.Hide();
        }

        private async void OnOfflineEditSearchButtonClicked(object sender, EventArgs e)
        {
            if (entrySearchValue.Text != null)
            {
                // Uses tagNumberEdit rather than the entry text, so the update goes to the record
                // opened for editing even if the number shown was changed.
                QueryTagCategConfigMethodsDbs categConfigMethodsDbs = new QueryTagCategConfigMethodsDbs(tagNumberEdit);

                categConfigMethodsDbs.EditTagCategoryField(codeMaster, entrySearchValue, cboCat1, cat1Value, cboCat2, cat2Value, cboCat3, cat3Value, cboCat4, cat4Value, cboCat5, cat5Value, cboCat6, cat6Value);
            }
            else
            {
                entrySearchValue.Focus();
            }

            // Both branches reach here, so the saved notification is shown and the page closes
            // even when the entry was null.
            SaveProcess();
            await Navigation.PopAsync();
        }

        private void OnTextChangeSearchValue(object sender, TextChangedEventArgs e)
        {
            // Enables search only while the entry has text; this does not block Enter, which is
            // wired separately.
            searchButton.IsEnabled = !string.IsNullOrEmpty(e.NewTextValue);
        }

        private async Task SaveProcess()
        {
            NotificationPanel notification = new NotificationPanel("1 item was saved", 3000);
            // Shows the notification through Task.Run, passing 3000 as the second constructor
            // argument.
            await Task.Run(() => notification.ShowAsync()).ConfigureAwait(false);
        }

        #region SelectedIndexChanged methods

        private void OnCboCat6SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each picker writes its selected text into the matching value on categModel, or null
            // when its selection is cleared.
            categModel.Cat6Value = cboCat6.Items.ElementAtOrDefault(cboCat6.SelectedIndex);
        }

        private void OnCboCat5SelectedIndexChanged(object sender, EventArgs e)
        {
            categModel.Cat5Value = cboCat5.Items.ElementAtOrDefault(cboCat5.SelectedIndex);
        }

        private void OnCboCat4SelectedIndexChanged(object sender, EventArgs e)
        {
            categModel.Cat4Value = cboCat4.Items.ElementAtOrDefault(cboCat4.SelectedIndex);
        }

        private void OnCboCat3SelectedIndexChanged(object sender, EventArgs e)
        {
            categModel.Cat3Value = cboCat3.Items.ElementAtOrDefault(cboCat3.SelectedIndex);
        }

        private void OnCboCat2SelectedIndexChanged(object sender, EventArgs e)
        {
            categModel.Cat2Value = cboCat2.Items.ElementAtOrDefault(cboCat2.SelectedIndex);
        }

        private void OnCboCat1SelectedIndexChanged(object sender, EventArgs e)
        {
            categModel.Cat1Value = cboCat1.Items.ElementAtOrDefault(cboCat1.SelectedIndex);
        }
        #endregion

        /// <summary>
        /// Runs the connection check off the UI thread and keeps IsBusy set while it runs. Any
        /// exception counts as connected, so the caller goes ahead with its action.
        /// </summary>
        private Task<bool> ValidateConnectivity()
        {
            return Task.Run(async () =>
            {
                this.IsBusy = true;
                try
                {
                    return await GetConnectionStatus();
                }
                catch (Exception)
                {
                    return true;
                }
                finally
                {
                    this.IsBusy = false;
                }
            });
        }

        private void OnSelectedICodeMastertemChanged(object sender, EventArgs e)
        {
            // Gets the selected code's text, or null when nothing is selected, and rebuilds the
            // page for that code using the Main option.
            var std = this.codeMaster.Picker.Items?.ElementAtOrDefault(this.codeMaster.Picker.SelectedIndex);
            SelectCategoryOption(std, TagCategConfigOptions.Main, null);
        }
    }
}
