/*
 * Backs an edit screen for up to fifteen inventory attributes of one tag, mirroring values held by
 * a parent QueryTagEditViewModel. The constructor copies the values, labels, tag number and tenth
 * attribute type from the parent. For each attribute it then uses the label and the type string to
 * decide whether to show a label, a picker or a text entry. Picker choices come from the parent's
 * RootEditTag list entries whose fieldName matches that attribute. Each value property raises
 * PropertyChanged and writes the new value straight back to the parent, so edits made here reach
 * the parent at once. The parent reference must be stored before any value property is assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// Only the fifteen value properties notify bindings and push changes outward. Every layout
    /// member (visibility flags, labels, tag number, type) is a plain auto-property that the
    /// constructor sets and that raises no change notification.
    /// </summary>
    public class QueryEditTagInvDescriptorsViewModel : BaseViewModel, INotifyPropertyChanged
    {
        #region public properties edit tag

        /// <summary>
        /// Parent edit model that every value setter writes into; the constructor assigns it first
        /// because the setters dereference it.
        /// </summary>
        private QueryTagEditViewModel MainModelEdit;

        public bool HasEditedInvValues { get; set; }

        private string attr1value;
        /// <summary>
        /// Value of the first attribute as bound by the view. It follows a compare, store, notify,
        /// write-back pattern that the other fourteen value properties repeat.
        /// </summary>
        public string Attr1Value
        {
            get { return attr1value; }
            set
            {
                // String != compares contents, so assigning an equal string does nothing: no event
                // and no write-back. Null against null is also equal, so copying a null parent
                // value in the constructor leaves the field null and fires nothing.
                if (attr1value != value)
                {
                    attr1value = value;
                    // No argument is needed here: CallerMemberName fills in "Attr1Value", the name
                    // the view binds to.
                    OnPropertyChanged();
                    // Write-back runs after the field is stored and listeners are notified. During
                    // construction it writes the parent's own value back to it unchanged.
                    MainModelEdit.Attr1Value = attr1value;
                }
            }
        }
        private string attr2value;
        /// <summary>
        /// Second attribute value; same compare, notify and write-back steps as Attr1Value,
        /// targeting the parent's Attr2Value.
        /// </summary>
        public string Attr2Value
        {
            get { return attr2value; }
            set
            {
                if (attr2value != value)
                {
                    attr2value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr2Value = attr2value;
                }
            }
        }
        private string attr3value;
        /// <summary>
        /// Third attribute value; a real change is stored, announced as "Attr3Value" and copied to
        /// the parent's Attr3Value.
        /// </summary>
        public string Attr3Value
        {
            get { return attr3value; }
            set
            {
                if (attr3value != value)
                {
                    attr3value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr3Value = attr3value;
                }
            }
        }
        private string attr4value;
        /// <summary>
        /// Fourth attribute value; equal strings are ignored, otherwise it notifies and writes to
        /// the parent's Attr4Value.
        /// </summary>
        public string Attr4Value
        {
            get { return attr4value; }
            set
            {
                if (attr4value != value)
                {
                    attr4value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr4Value = attr4value;
                }
            }
        }
        private string attr5value;
        /// <summary>
        /// Fifth attribute value; same pattern, writing to the parent's Attr5Value.
        /// </summary>
        public string Attr5Value
        {
            get { return attr5value; }
            set
            {
                if (attr5value != value)
                {
                    attr5value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr5Value = attr5value;
                }
            }
        }
        private string attr6value;
        /// <summary>
        /// Sixth attribute value; same pattern, writing to the parent's Attr6Value.
        /// </summary>
        public string Attr6Value
        {
            get { return attr6value; }
            set
            {
                if (attr6value != value)
                {
                    attr6value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr6Value = attr6value;
                }
            }
        }
        private string attr7value;
        /// <summary>
        /// Seventh attribute value; same pattern, writing to the parent's Attr7Value.
        /// </summary>
        public string Attr7Value
        {
            get { return attr7value; }
            set
            {
                if (attr7value != value)
                {
                    attr7value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr7Value = attr7value;
                }
            }
        }
        private string attr8value;
        /// <summary>
        /// Eighth attribute value; same pattern, writing to the parent's Attr8Value.
        /// </summary>
        public string Attr8Value
        {
            get { return attr8value; }
            set
            {
                if (attr8value != value)
                {
                    attr8value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr8Value = attr8value;
                }
            }
        }
        private string attr9value;
        /// <summary>
        /// Ninth attribute value; same pattern, writing to the parent's Attr9Value.
        /// </summary>
        public string Attr9Value
        {
            get { return attr9value; }
            set
            {
                if (attr9value != value)
                {
                    attr9value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr9Value = attr9value;
                }
            }
        }
        private string attr10value;
        /// <summary>
        /// Tenth attribute value; same pattern, writing to the parent's Attr10Value. Its type is
        /// also kept separately in a10Type.
        /// </summary>
        public string Attr10Value
        {
            get { return attr10value; }
            set
            {
                if (attr10value != value)
                {
                    attr10value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr10Value = attr10value;
                }
            }
        }
        private string attr11value;
        /// <summary>
        /// Eleventh attribute value; same pattern, writing to the parent's Attr11Value.
        /// </summary>
        public string Attr11Value
        {
            get { return attr11value; }
            set
            {
                if (attr11value != value)
                {
                    attr11value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr11Value = attr11value;
                }
            }
        }
        private string attr12value;
        /// <summary>
        /// Twelfth attribute value; same pattern, writing to the parent's Attr12Value.
        /// </summary>
        public string Attr12Value
        {
            get { return attr12value; }
            set
            {
                if (attr12value != value)
                {
                    attr12value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr12Value = attr12value;
                }
            }
        }
        private string attr13value;
        /// <summary>
        /// Thirteenth attribute value; same pattern, writing to the parent's Attr13Value.
        /// </summary>
        public string Attr13Value
        {
            get { return attr13value; }
            set
            {
                if (attr13value != value)
                {
                    attr13value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr13Value = attr13value;
                }
            }
        }
        private string attr14value;
        /// <summary>
        /// Fourteenth attribute value; same pattern, writing to the parent's Attr14Value.
        /// </summary>
        public string Attr14Value
        {
            get { return attr14value; }
            set
            {
                if (attr14value != value)
                {
                    attr14value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr14Value = attr14value;
                }
            }
        }
        private string attr15value;
        /// <summary>
        /// Fifteenth attribute value; same pattern, writing to the parent's Attr15Value.
        /// </summary>
        public string Attr15Value
        {
            get { return attr15value; }
            set
            {
                if (attr15value != value)
                {
                    attr15value = value;
                    OnPropertyChanged();
                    MainModelEdit.Attr15Value = attr15value;
                }
            }
        }
        /// <summary>
        /// Copy of the parent's Attribute10Type, taken once in the constructor and not refreshed
        /// afterwards.
        /// </summary>
        public string a10Type { get; set; }
        /// <summary>
        /// Tag number copied from the parent; a non-empty value turns on VisibleGridTag.
        /// </summary>
        public string TagNumber { get; set; }


        /// <summary>
        /// True only when TagNumber is non-empty; otherwise it keeps the bool default false.
        /// </summary>
        public bool VisibleGridTag { get; set; }
        /// <summary>
        /// Label visibility per attribute: the constructor sets each flag true when that
        /// attribute's label text is non-empty and false when it is null or empty.
        /// </summary>
        public bool VisibleLabelA1 { get; set; }
        public bool VisibleLabelA2 { get; set; }
        public bool VisibleLabelA3 { get; set; }
        public bool VisibleLabelA4 { get; set; }
        public bool VisibleLabelA5 { get; set; }
        public bool VisibleLabelA6 { get; set; }
        public bool VisibleLabelA7 { get; set; }
        public bool VisibleLabelA8 { get; set; }
        public bool VisibleLabelA9 { get; set; }
        public bool VisibleLabelA10 { get; set; }
        public bool VisibleLabelA11 { get; set; }
        public bool VisibleLabelA12 { get; set; }
        public bool VisibleLabelA13 { get; set; }
        public bool VisibleLabelA14 { get; set; }
        public bool VisibleLabelA15 { get; set; }


        /// <summary>
        /// Picker visibility per attribute: true when the label is non-empty and the type reads
        /// LIST in any letter case. It is set false for other types and stays at its default false
        /// when the label is empty.
        /// </summary>
        public bool VisiblePickerA1 { get; set; }
        public bool VisiblePickerA2 { get; set; }
        public bool VisiblePickerA3 { get; set; }
        public bool VisiblePickerA4 { get; set; }
        public bool VisiblePickerA5 { get; set; }
        public bool VisiblePickerA6 { get; set; }
        public bool VisiblePickerA7 { get; set; }
        public bool VisiblePickerA8 { get; set; }
        public bool VisiblePickerA9 { get; set; }
        public bool VisiblePickerA10 { get; set; }
        public bool VisiblePickerA11 { get; set; }
        public bool VisiblePickerA12 { get; set; }
        public bool VisiblePickerA13 { get; set; }
        public bool VisiblePickerA14 { get; set; }
        public bool VisiblePickerA15 { get; set; }
        /// <summary>
        /// Entry visibility per attribute: true when the label is non-empty and the type is not
        /// LIST, false otherwise. In the tenth attribute's list case, false comes from the default
        /// rather than an assignment.
        /// </summary>
        public bool VisibleEntryA1 { get; set; }
        public bool VisibleEntryA2 { get; set; }
        public bool VisibleEntryA3 { get; set; }
        public bool VisibleEntryA4 { get; set; }
        public bool VisibleEntryA5 { get; set; }
        public bool VisibleEntryA6 { get; set; }
        public bool VisibleEntryA7 { get; set; }
        public bool VisibleEntryA8 { get; set; }
        public bool VisibleEntryA9 { get; set; }
        public bool VisibleEntryA10 { get; set; }
        public bool VisibleEntryA11 { get; set; }
        public bool VisibleEntryA12 { get; set; }
        public bool VisibleEntryA13 { get; set; }
        public bool VisibleEntryA14 { get; set; }
        public bool VisibleEntryA15 { get; set; }

        /// <summary>
        /// Label texts copied from the parent. A null or empty label hides the whole attribute row,
        /// meaning its label, picker and entry.
        /// </summary>
        public string Attr1Label { get; set; }
        public string Attr2Label { get; set; }
        public string Attr3Label { get; set; }
        public string Attr4Label { get; set; }
        public string Attr5Label { get; set; }
        public string Attr6Label { get; set; }
        public string Attr7Label { get; set; }
        public string Attr8Label { get; set; }
        public string Attr9Label { get; set; }
        public string Attr10Label { get; set; }
        public string Attr11Label { get; set; }
        public string Attr12Label { get; set; }
        public string Attr13Label { get; set; }
        public string Attr14Label { get; set; }
        public string Attr15Label { get; set; }

        /// <summary>
        /// Picker choices per attribute. The constructor creates each one empty and fills it only
        /// when that attribute is shown as a list, keeping duplicates and source order.
        /// </summary>
        public ObservableCollection<string> cboA1 { get; set; }
        public ObservableCollection<string> cboA2 { get; set; }
        public ObservableCollection<string> cboA3 { get; set; }
        public ObservableCollection<string> cboA4 { get; set; }
        public ObservableCollection<string> cboA5 { get; set; }
        public ObservableCollection<string> cboA6 { get; set; }
        public ObservableCollection<string> cboA7 { get; set; }
        public ObservableCollection<string> cboA8 { get; set; }
        public ObservableCollection<string> cboA9 { get; set; }
        public ObservableCollection<string> cboA10 { get; set; }
        public ObservableCollection<string> cboA11 { get; set; }
        public ObservableCollection<string> cboA12 { get; set; }
        public ObservableCollection<string> cboA13 { get; set; }
        public ObservableCollection<string> cboA14 { get; set; }
        public ObservableCollection<string> cboA15 { get; set; }
      
        #endregion

        /// <summary>
        /// Order matters here. The parent is stored first, the collections are created before any
        /// branch can add to them, and values and labels are copied before the visibility logic
        /// reads the labels.
        /// </summary>
        public QueryEditTagInvDescriptorsViewModel(QueryTagEditViewModel mainModel)
        {
            // Must precede the Attr*Value assignments below, since each of those setters writes to
            // MainModelEdit.
            MainModelEdit = mainModel;

            // Every attribute gets a collection, even if it ends up hidden or not a list, so each
            // picker binding has a collection to show, empty when there are no choices.
            cboA1 = new ObservableCollection<string>();
            cboA2 = new ObservableCollection<string>();
            cboA3 = new ObservableCollection<string>();
            cboA4 = new ObservableCollection<string>();
            cboA5 = new ObservableCollection<string>();
            cboA6 = new ObservableCollection<string>();
            cboA7 = new ObservableCollection<string>();
            cboA8 = new ObservableCollection<string>();
            cboA9 = new ObservableCollection<string>();
            cboA10 = new ObservableCollection<string>();
            cboA11 = new ObservableCollection<string>();
            cboA12 = new ObservableCollection<string>();
            cboA13 = new ObservableCollection<string>();
            cboA14 = new ObservableCollection<string>();
            cboA15 = new ObservableCollection<string>();

            // These go through the properties rather than the fields. A non-null parent value
            // differs from the initial null field, so the setter stores it, raises PropertyChanged
            // and writes the same string back to the parent. A null parent value changes nothing.
            Attr1Value = MainModelEdit.Attr1Value;
            Attr2Value = MainModelEdit.Attr2Value;
            Attr3Value = MainModelEdit.Attr3Value;
            Attr4Value = MainModelEdit.Attr4Value;
            Attr5Value = MainModelEdit.Attr5Value;
            Attr6Value = MainModelEdit.Attr6Value;
            Attr7Value = MainModelEdit.Attr7Value;
            Attr8Value = MainModelEdit.Attr8Value;
            Attr9Value = MainModelEdit.Attr9Value;
            Attr10Value = MainModelEdit.Attr10Value;
            Attr11Value = MainModelEdit.Attr11Value;
            Attr12Value = MainModelEdit.Attr12Value;
            Attr13Value = MainModelEdit.Attr13Value;
            Attr14Value = MainModelEdit.Attr14Value;
            Attr15Value = MainModelEdit.Attr15Value;
            // Taken from the same source that the tenth visibility block reads below.
            a10Type = MainModelEdit.Attribute10Type;

            // Labels are plain copies: they drive the visibility decisions below and are never
            // written back to the parent.
            Attr1Label = MainModelEdit.Attr1Label;
            Attr2Label = MainModelEdit.Attr2Label;
            Attr3Label = MainModelEdit.Attr3Label;
            Attr4Label = MainModelEdit.Attr4Label;
            Attr5Label = MainModelEdit.Attr5Label;
            Attr6Label = MainModelEdit.Attr6Label;
            Attr7Label = MainModelEdit.Attr7Label;
            Attr8Label = MainModelEdit.Attr8Label;
            Attr9Label = MainModelEdit.Attr9Label;
            Attr10Label = MainModelEdit.Attr10Label;
            Attr11Label = MainModelEdit.Attr11Label;
            Attr12Label = MainModelEdit.Attr12Label;
            Attr13Label = MainModelEdit.Attr13Label;
            Attr14Label = MainModelEdit.Attr14Label;
            Attr15Label = MainModelEdit.Attr15Label;
            // Copied before the check below, which decides whether the tag grid is shown.
            TagNumber = MainModelEdit.TagNumber;

            // A null or empty tag number leaves VisibleGridTag at false.
            if(!string.IsNullOrEmpty(TagNumber))
            {
                VisibleGridTag = true;
            }


            // Each of the fifteen blocks applies the same rule. For attribute 1, label "Grade"
            // with type "list" shows the label and picker and hides the entry. Label "Grade" with
            // type "Text" shows the label and entry and hides the picker. An empty label hides the
            // label and entry and leaves the picker false.
            if(!string.IsNullOrEmpty(Attr1Label))
            {
                VisibleLabelA1 = true;
                // ToUpper makes the match case-insensitive, so "List", "list" and "LIST" all
                // select the picker. Any other string, including an empty one, selects the entry.
                if(MainModelEdit.Attribute01Type.ToUpper()== "LIST")
                {
                    VisiblePickerA1 = true;
                    // The null-conditional chain yields null when RootEditTag, Tags or List is
                    // null. Where is deferred, so matching happens in the foreach. fieldName must
                    // equal "attribute01" exactly, with case: entries (attribute01,"A"),
                    // (attribute02,"X"), (attribute01,"B") fill cboA1 with "A" then "B".
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute01");
                    // With no source list the picker is still shown, just with no choices.
                    if (valList != null)
                    {
                        foreach(var val in valList)
                        {
                            // Values are added as they are, so repeated values appear more than
                            // once in the picker.
                            cboA1.Add(val.fieldValue);
                        }
                    }
                    // For a shown attribute, the picker and the entry are never visible together.
                    VisibleEntryA1 = false;
                }
                else
                {
                    VisiblePickerA1 = false;
                    VisibleEntryA1 = true;
                }
            }
            else
            {
                // VisiblePickerA1 is not assigned on this path and stays at its default false.
                VisibleLabelA1 = false;
                VisibleEntryA1 = false;
            }

            // Second attribute: same label and type rule, with choices taken from entries named
            // "attribute02" into cboA2.
            if (!string.IsNullOrEmpty(Attr2Label))
            {
                VisibleLabelA2 = true;
                if (MainModelEdit.Attribute02Type.ToUpper() == "LIST")
                {
                    VisiblePickerA2 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute02");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA2.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA2 = false;
                }
                else
                {
                    VisiblePickerA2 = false;
                    VisibleEntryA2 = true;
                }
            }
            else
            {
                VisibleLabelA2 = false;
                VisibleEntryA2 = false;
            }

            // Third attribute: same rule, matching "attribute03" into cboA3.
            if (!string.IsNullOrEmpty(Attr3Label))
            {
                VisibleLabelA3 = true;
                if (MainModelEdit.Attribute03Type.ToUpper() == "LIST")
                {
                    VisiblePickerA3 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute03");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA3.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA3 = false;
                }
                else
                {
                    VisiblePickerA3 = false;
                    VisibleEntryA3 = true;
                }
            }
            else
            {
                VisibleLabelA3 = false;
                VisibleEntryA3 = false;
            }

            // Fourth attribute: same rule, matching "attribute04" into cboA4.
            if (!string.IsNullOrEmpty(Attr4Label))
            {
                VisibleLabelA4 = true;
                if (MainModelEdit.Attribute04Type.ToUpper() == "LIST")
                {
                    VisiblePickerA4 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute04");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA4.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA4 = false;
                }
                else
                {
                    VisiblePickerA4 = false;
                    VisibleEntryA4 = true;
                }
            }
            else
            {
                VisibleLabelA4 = false;
                VisibleEntryA4 = false;
            }

            // Fifth attribute: same rule, matching "attribute05" into cboA5.
            if (!string.IsNullOrEmpty(Attr5Label))
            {
                VisibleLabelA5 = true;
                if (MainModelEdit.Attribute05Type.ToUpper() == "LIST")
                {
                    VisiblePickerA5 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute05");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA5.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA5 = false;
                }
                else
                {
                    VisiblePickerA5 = false;
                    VisibleEntryA5 = true;
                }
            }
            else
            {
                VisibleLabelA5 = false;
                VisibleEntryA5 = false;
            }

            // Sixth attribute: same rule, matching "attribute06" into cboA6.
            if (!string.IsNullOrEmpty(Attr6Label))
            {
                VisibleLabelA6 = true;
                if (MainModelEdit.Attribute06Type.ToUpper() == "LIST")
                {
                    VisiblePickerA6 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute06");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA6.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA6 = false;
                }
                else
                {
                    VisiblePickerA6 = false;
                    VisibleEntryA6 = true;
                }
            }
            else
            {
                VisibleLabelA6 = false;
                VisibleEntryA6 = false;
            }

            // Seventh attribute: same rule, matching "attribute07" into cboA7.
            if (!string.IsNullOrEmpty(Attr7Label))
            {
                VisibleLabelA7 = true;
                if (MainModelEdit.Attribute07Type.ToUpper() == "LIST")
                {
                    VisiblePickerA7 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute07");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA7.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA7 = false;
                }
                else
                {
                    VisiblePickerA7 = false;
                    VisibleEntryA7 = true;
                }
            }
            else
            {
                VisibleLabelA7 = false;
                VisibleEntryA7 = false;
            }

            // Eighth attribute: same rule, matching "attribute08" into cboA8.
            if (!string.IsNullOrEmpty(Attr8Label))
            {
                VisibleLabelA8 = true;
                if (MainModelEdit.Attribute08Type.ToUpper() == "LIST")
                {
                    VisiblePickerA8 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute08");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA8.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA8 = false;
                }
                else
                {
                    VisiblePickerA8 = false;
                    VisibleEntryA8 = true;
                }
            }
            else
            {
                VisibleLabelA8 = false;
                VisibleEntryA8 = false;
            }

            // Ninth attribute: same rule, matching "attribute09" into cboA9.
            if (!string.IsNullOrEmpty(Attr9Label))
            {
                VisibleLabelA9 = true;
                if (MainModelEdit.Attribute09Type.ToUpper() == "LIST")
                {
                    VisiblePickerA9 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute09");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA9.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA9 = false;
                }
                else
                {
                    VisiblePickerA9 = false;
                    VisibleEntryA9 = true;
                }
            }
            else
            {
                VisibleLabelA9 = false;
                VisibleEntryA9 = false;
            }

            // Tenth attribute: same rule, matching "attribute10" into cboA10. The type string read
            // here is the one also stored in a10Type.
            if (!string.IsNullOrEmpty(Attr10Label))
            {
                VisibleLabelA10 = true;
                if (MainModelEdit.Attribute10Type.ToUpper() == "LIST")
                {
                    // VisibleEntryA10 is not assigned on this list path and keeps its default
                    // false, giving the same layout as the other attributes' list case.
                    VisiblePickerA10 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute10");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA10.Add(val.fieldValue);
                        }
                    }
                  
                }
                else
                {
                    VisiblePickerA10 = false;
                    VisibleEntryA10 = true;
                }
            }
            else
            {
                VisibleLabelA10 = false;
                VisibleEntryA10 = false;
            }

            // Eleventh attribute: same rule, matching "attribute11" into cboA11.
            if (!string.IsNullOrEmpty(Attr11Label))
            {
                VisibleLabelA11 = true;
                if (MainModelEdit.Attribute11Type.ToUpper() == "LIST")
                {
                    VisiblePickerA11 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute11");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA11.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA11 = false;
                }
                else
                {
                    VisiblePickerA11 = false;
                    VisibleEntryA11 = true;
                }
            }
            else
            {
                VisibleLabelA11 = false;
                VisibleEntryA11 = false;
            }

            // Twelfth attribute: same rule, matching "attribute12" into cboA12.
            if (!string.IsNullOrEmpty(Attr12Label))
            {
                VisibleLabelA12 = true;
                if (MainModelEdit.Attribute12Type.ToUpper() == "LIST")
                {
                    VisiblePickerA12 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute12");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA12.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA12 = false;
                }
                else
                {
                    VisiblePickerA12 = false;
                    VisibleEntryA12 = true;
                }
            }
            else
            {
                VisibleLabelA12 = false;
                VisibleEntryA12 = false;
            }

            // Thirteenth attribute: same rule, matching "attribute13" into cboA13.
            if (!string.IsNullOrEmpty(Attr13Label))
            {
                VisibleLabelA13 = true;
                if (MainModelEdit.Attribute13Type.ToUpper() == "LIST")
                {
                    VisiblePickerA13 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute13");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA13.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA13 = false;
                }
                else
                {
                    VisiblePickerA13 = false;
                    VisibleEntryA13 = true;
                }
            }
            else
            {
                VisibleLabelA13 = false;
                VisibleEntryA13 = false;
            }

            // Fourteenth attribute: same rule, matching "attribute14" into cboA14.
            if (!string.IsNullOrEmpty(Attr14Label))
            {
                VisibleLabelA14 = true;
                if (MainModelEdit.Attribute14Type.ToUpper() == "LIST")
                {
                    VisiblePickerA14 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute14");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA14.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA14 = false;
                }
                else
                {
                    VisiblePickerA14 = false;
                    VisibleEntryA14 = true;
                }
            }
            else
            {
                VisibleLabelA14 = false;
                VisibleEntryA14 = false;
            }

            // Fifteenth attribute: same rule, matching "attribute15" into cboA15.
            if (!string.IsNullOrEmpty(Attr15Label))
            {
                VisibleLabelA15 = true;
                if (MainModelEdit.Attribute15Type.ToUpper() == "LIST")
                {
                    VisiblePickerA15 = true;
                    var valList = mainModel.RootEditTag?.Tags?.List?.Where(x => x.fieldName == "attribute15");
                    if (valList != null)
                    {
                        foreach (var val in valList)
                        {
                            cboA15.Add(val.fieldValue);
                        }
                    }
                    VisibleEntryA15 = false;
                }
                else
                {
                    VisiblePickerA15 = false;
                    VisibleEntryA15 = true;
                }
            }
            else
            {
                VisibleLabelA15 = false;
                VisibleEntryA15 = false;
            }
        }

        /// <summary>
        /// Raised only through OnPropertyChanged, which in this class is called by the fifteen
        /// value setters alone.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no name is passed, CallerMemberName supplies the calling property's name. The ?.
        /// skips raising the event when no handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string property = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
