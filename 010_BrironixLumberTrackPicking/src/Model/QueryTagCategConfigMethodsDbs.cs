/*
 * Moves one tag's categories between the local TagCategories table and a page's controls: a
 * product-type picker, a tag entry and six picker/entry pairs. FillOutTag loads the row of the tag
 * given to the constructor into the controls. SaveCategoriesTags inserts a new row built from the
 * controls, and EditTagCategoryField overwrites the stored row the same way. Each pair goes
 * through its picker when the picker and all its holders are visible, and through its text entry
 * otherwise. Saved and edited rows both get Status "W".
 */
using System;
using System.Linq;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Helper;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Model
{
    /// <summary>
    /// Offline tag categories: one tag's row in the local TagCategories table, moved to and from the page's controls.
    /// </summary>
    public class QueryTagCategConfigMethodsDbs
    {
        private readonly ILocalBase localDB = DependencyService.Get<ILocalBase>();
        private readonly string tagNum;

        public QueryTagCategConfigMethodsDbs(string tagNum)
        {
            this.tagNum = tagNum;
        }

        /// <summary>
        /// Queries by predicate and compares TagNum ignoring case, so "ab12" finds a row stored as
        /// "AB12"; gives null when no row matches.
        /// </summary>
        private TagCategories Find(string tag) => localDB.ExecuteQuery<TagCategories>(App.LOCAL_DATABASE_NAME, r => string.Equals(r.TagNum, tag, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

        public bool CheckTagExist(string tag) => Find(tag) != null;

        public void FillOutTag(HHPicker codeMaster, HHScanEntry entry, HHPicker cbo1, HHIconEntryCateg val1, HHPicker cbo2, HHIconEntryCateg val2, HHPicker cbo3, HHIconEntryCateg val3, HHPicker cbo4, HHIconEntryCateg val4, HHPicker cbo5, HHIconEntryCateg val5, HHPicker cbo6, HHIconEntryCateg val6)
        {
            // Needs a stored row for the constructor's tag, which CheckTagExist can test first.
            var row = Find(tagNum);
            // A ProType missing from the items gives index -1, which leaves nothing selected.
            codeMaster.Picker.SelectedIndex = codeMaster.Picker.Items.IndexOf(row.ProType);
            Show(cbo1, val1, row.TagCat1); Show(cbo2, val2, row.TagCat2); Show(cbo3, val3, row.TagCat3);
            Show(cbo4, val4, row.TagCat4); Show(cbo5, val5, row.TagCat5); Show(cbo6, val6, row.TagCat6);
        }

        public void SaveCategoriesTags(HHPicker codeMaster, HHScanEntry entry, HHPicker cbo1, HHIconEntryCateg val1, HHPicker cbo2, HHIconEntryCateg val2, HHPicker cbo3, HHIconEntryCateg val3, HHPicker cbo4, HHIconEntryCateg val4, HHPicker cbo5, HHIconEntryCateg val5, HHPicker cbo6, HHIconEntryCateg val6)
        {
            // ScanTime is the local time in ticks; the rest of the row comes from the controls
            // through Read.
            var row = new TagCategories { ScanTime = DateTime.Now.Ticks, Status = "W" };
            Read(row, codeMaster, entry, cbo1, val1, cbo2, val2, cbo3, val3, cbo4, val4, cbo5, val5, cbo6, val6);
            localDB.Insert(App.LOCAL_DATABASE_NAME, row);
        }

        public void EditTagCategoryField(HHPicker codeMaster, HHScanEntry entry, HHPicker cbo1, HHIconEntryCateg val1, HHPicker cbo2, HHIconEntryCateg val2, HHPicker cbo3, HHIconEntryCateg val3, HHPicker cbo4, HHIconEntryCateg val4, HHPicker cbo5, HHIconEntryCateg val5, HHPicker cbo6, HHIconEntryCateg val6)
        {
            var row = Find(tagNum);
            // Read takes TagNum from the entry again, so the stored tag number follows what the
            // entry now holds.
            Read(row, codeMaster, entry, cbo1, val1, cbo2, val2, cbo3, val3, cbo4, val4, cbo5, val5, cbo6, val6);
            // Status goes back to "W" whatever it was before, including "S".
            row.Status = "W";
            localDB.Update(App.LOCAL_DATABASE_NAME, row);
        }

        /// <summary>
        /// async void: callers go on at once and cannot await or catch the notification.
        /// </summary>
        public async void ShowPopUpIndicator()
        {
            await new NotificationPanel("1 item was saved", 3000).ShowAsync();
        }

        private static void Read(TagCategories row, HHPicker codeMaster, HHScanEntry entry, HHPicker cbo1, HHIconEntryCateg val1, HHPicker cbo2, HHIconEntryCateg val2, HHPicker cbo3, HHIconEntryCateg val3, HHPicker cbo4, HHIconEntryCateg val4, HHPicker cbo5, HHIconEntryCateg val5, HHPicker cbo6, HHIconEntryCateg val6)
        {
            // The tag number is stored upper-cased; an entry whose text is null stores null.
            row.TagNum = entry.Text?.ToUpper();
            // With no selection, SelectedIndex is -1 and ElementAtOrDefault gives null instead of
            // throwing.
            row.ProType = codeMaster.Picker.Items.ElementAtOrDefault(codeMaster.Picker.SelectedIndex);
            row.TagCat1 = Value(cbo1, val1); row.TagCat2 = Value(cbo2, val2); row.TagCat3 = Value(cbo3, val3);
            row.TagCat4 = Value(cbo4, val4); row.TagCat5 = Value(cbo5, val5); row.TagCat6 = Value(cbo6, val6);
        }

        // A shown picker with a selection gives its item; otherwise the typed text is used.
        private static string Value(HHPicker cbo, HHIconEntryCateg val) => Shown(cbo) && cbo.SelectedIndex >= 0 ? cbo.Items[cbo.SelectedIndex] : val.Text;

        // The page hides a picker through its holders, so the picker is shown only when they are too.
        private static bool Shown(VisualElement e) => e == null || e is Page || e.IsVisible && Shown(e.Parent as VisualElement);

        private static void Show(HHPicker cbo, HHIconEntryCateg val, string value)
        {
            // Example: with the picker hidden, the value "PINE" goes into the entry's text. With
            // the picker shown and holding items, a value not in its list gives index -1 and
            // clears the selection.
            if (Shown(cbo) && cbo.Count > 0) cbo.SelectedIndex = cbo.Items.IndexOf(value);
            else val.Text = value;
        }
    }
}
