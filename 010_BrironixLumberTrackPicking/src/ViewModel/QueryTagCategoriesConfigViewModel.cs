/*
 * Holds the state for a tag-category screen with six category slots. Each slot has a label name, a
 * value, a visibility flag and a list of choices. The constructor fills these in one of two ways.
 * In Query mode it copies labels and values from an edit view model and routes each label's
 * choices to a slot by label name. Otherwise it loads the labels for a product type from the
 * codes-master dependency service, shows or hides each slot by position, and routes choices by the
 * label's code. Every service call in the constructor blocks on `.Result`; the search-bar setup
 * and the undo post are separate calls made afterwards.
 */
namespace Brironix.LumberTrack.Picking.ViewModel
{
    using System;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Brironix.LumberTrack.Common;
    using Brironix.LumberTrack.Common.UI.Interfaces;
    using Brironix.LumberTrack.Common.UI.Objects;
    using Brironix.LumberTrack.Picking.Model;
    using Xamarin.Forms;
    using Brironix.LumberTrack.Picking.Helper;

    /// <summary>
    /// Bindable model whose slots 1 to 6 are parallel sets of members that share a number:
    /// `LabelNameCatN`, `CatNValue`, `IsVisibleCatN`, `cboCatNitems` and the Cbo/Entry visibility
    /// flags.
    /// </summary>
    public class QueryTagCategoriesConfigViewModel : INotifyPropertyChanged
    {       
        /// <summary>
        /// Backing fields for `IsVisibleCboCat1` to `IsVisibleCboCat6`; they start false and only
        /// change through those setters.
        /// </summary>
        private bool visiblecbocat1;
       
        private bool visiblecbocat2;

        private bool visiblecbocat3;

        private bool visiblecbocat4;

        private bool visiblecbocat5;

        private bool visiblecbocat6;
        
        /// <summary>
        /// Backing fields for `IsVisibleEntryCat1` to `IsVisibleEntryCat6`; like the combo-box
        /// flags, they start false.
        /// </summary>
        private bool visiblentrycat1;

        private bool visiblentrycat2;

        private bool visiblentrycat3;

        private bool visiblentrycat4;
        
        private bool visiblentrycat5;
        
        private bool visiblentrycat6;

        /// <summary>
        /// Backing field for `TagNumberSearch`; it is null until that property is set.
        /// </summary>
        private string tagsearch;

        /// <summary>
        /// Selects the constructor branch: Query copies from the edit model, any other option loads
        /// labels by product type.
        /// </summary>
        private TagCategConfigOptions categoryOption;

        private Session session;

        /// <summary>
        /// Product type passed to the label lookup, but only outside Query mode; Query mode takes
        /// the product type from the edit model's first tag instead.
        /// </summary>
        private string proType;

        public string Title { get; set; }
        
        /// <summary>
        /// Stays null until `ImplementSearchBar` runs, so bindings to it see nothing before that
        /// call.
        /// </summary>
        public HHHeaderSearchBarViewModel TagCategoriesSearchViewModel { get; set; }
        
        /// <summary>
        /// Labels returned by the codes-master service. Outside Query mode their order decides
        /// which slot each one fills: index 0 is slot 1, index 5 is slot 6.
        /// </summary>
        public ObservableCollection<LabelValues> Labels { get; set; }

        /// <summary>
        /// Choice lists for slots 1 to 6. The constructor creates them empty and only appends to
        /// them, so each one holds whatever the label routing added and is never null after
        /// construction.
        /// </summary>
        public ObservableCollection<string> cboCat1items { get; set; }

        public ObservableCollection<string> cboCat2items { get; set; }

        public ObservableCollection<string> cboCat3items { get; set; }

        public ObservableCollection<string> cboCat4items { get; set; }

        public ObservableCollection<string> cboCat5items { get; set; }

        public ObservableCollection<string> cboCat6items { get; set; }
        
        /// <summary>
        /// Slot visibility flags. They are plain auto-properties set only in the constructor, and
        /// changing them raises no PropertyChanged.
        /// </summary>
        public bool IsVisibleCat1 { get; set; } 
       
        public bool IsVisibleCat2 { get; set; } 
       
        public bool IsVisibleCat3 { get; set; } 
        
        public bool IsVisibleCat4 { get; set; } 
        
        public bool IsVisibleCat5 { get; set; } 
       
        public bool IsVisibleCat6 { get; set; } 

        /// <summary>
        /// The Cbo and Entry visibility properties, and `TagNumberSearch`, share one pattern: the
        /// setter stores the value and raises PropertyChanged with the property's own name only
        /// when the value really changes.
        /// </summary>
        public bool IsVisibleCboCat1
        {
            get { return this.visiblecbocat1; }
            set
            {
                // Skipping equal values means that setting the same flag twice fires a single
                // notification, not two.
                if (this.visiblecbocat1 != value)
                {
                    this.visiblecbocat1 = value;
                    // The name string must match the property name exactly, or bindings listening
                    // for this property will not refresh.
                    this.OnPropertyChanged("IsVisibleCboCat1");
                }
            }
        }

        public bool IsVisibleCboCat2
        {
            get { return this.visiblecbocat2; }
            set
            {
                if (this.visiblecbocat2 != value)
                {
                    this.visiblecbocat2 = value;
                    this.OnPropertyChanged("IsVisibleCboCat2");
                }
            }
        }

        public bool IsVisibleCboCat3
        {
            get { return this.visiblecbocat3; }
            set
            {
                if (this.visiblecbocat3 != value)
                {
                    this.visiblecbocat3 = value;
                    this.OnPropertyChanged("IsVisibleCboCat3");
                }
            }
        }

        public bool IsVisibleCboCat4
        {
            get { return this.visiblecbocat4; }
            set
            {
                if (this.visiblecbocat4 != value)
                {
                    this.visiblecbocat4 = value;
                    this.OnPropertyChanged("IsVisibleCboCat4");
                }
            }
        }

        public bool IsVisibleCboCat5
        {
            get { return this.visiblecbocat5; }
            set
            {
                if (this.visiblecbocat5 != value)
                {
                    this.visiblecbocat5 = value;
                    this.OnPropertyChanged("IsVisibleCboCat5");
                }
            }
        }

        public bool IsVisibleCboCat6
        {
            get { return this.visiblecbocat6; }
            set
            {
                if (this.visiblecbocat6 != value)
                {
                    this.visiblecbocat6 = value;
                    this.OnPropertyChanged("IsVisibleCboCat6");
                }
            }
        }

        /// <summary>
        /// Entry-field visibility for slot 1; it follows the same change-guarded notification as
        /// the combo-box flags above.
        /// </summary>
        public bool IsVisibleEntryCat1
        {
            get { return this.visiblentrycat1; }
            set
            {
                if (this.visiblentrycat1 != value)
                {
                    this.visiblentrycat1 = value;
                    this.OnPropertyChanged("IsVisibleEntryCat1");
                }
            }
        }

        public bool IsVisibleEntryCat2
        {
            get { return this.visiblentrycat2; }
            set
            {
                if (this.visiblentrycat2 != value)
                {
                    this.visiblentrycat2 = value;
                    this.OnPropertyChanged("IsVisibleEntryCat2");
                }
            }
        }

        public bool IsVisibleEntryCat3
        {
            get { return this.visiblentrycat3; }
            set
            {
                if (this.visiblentrycat3 != value)
                {
                    this.visiblentrycat3 = value;
                    this.OnPropertyChanged("IsVisibleEntryCat3");
                }
            }
        }

        public bool IsVisibleEntryCat4
        {
            get { return this.visiblentrycat4; }
            set
            {
                if (this.visiblentrycat4 != value)
                {
                    this.visiblentrycat4 = value;
                    this.OnPropertyChanged("IsVisibleEntryCat4");
                }
            }
        }

        public bool IsVisibleEntryCat5
        {
            get { return this.visiblentrycat5; }
            set
            {
                if (this.visiblentrycat5 != value)
                {
                    this.visiblentrycat5 = value;
                    this.OnPropertyChanged("IsVisibleEntryCat5");
                }
            }
        }

        public bool IsVisibleEntryCat6
        {
            get { return this.visiblentrycat6; }
            set
            {
                if (this.visiblentrycat6 != value)
                {
                    this.visiblentrycat6 = value;
                    this.OnPropertyChanged("IsVisibleEntryCat6");
                }
            }
        }

        /// <summary>
        /// Search text for a tag number; bound views are notified only when the text differs from
        /// the stored value.
        /// </summary>
        public string TagNumberSearch
        {
            get { return this.tagsearch; }
            set
            {
                if (this.tagsearch != value)
                {
                    this.tagsearch = value;
                    this.OnPropertyChanged("TagNumberSearch");
                }
            }
        }

        /// <summary>
        /// Display names for the slot labels. They are set only when a slot is visible, so a hidden
        /// slot keeps null here.
        /// </summary>
        public string LabelNameCat1 { get; set; }

        public string LabelNameCat2 { get; set; }

        public string LabelNameCat3 { get; set; }

        public string LabelNameCat4 { get; set; }

        public string LabelNameCat5 { get; set; }

        public string LabelNameCat6 { get; set; }
        
        /// <summary>
        /// Slot values. In Query mode they are copied from the edit model only when non-empty.
        /// Otherwise they come from the codes master, and a hidden slot still receives its value.
        /// </summary>
        public string Cat1Value { get; set; }

        public string Cat2Value { get; set; }

        public string Cat3Value { get; set; }

        public string Cat4Value { get; set; }

        public string Cat5Value { get; set; }

        public string Cat6Value { get; set; }

        /// <summary>
        /// Set only in Query mode, from the edit model's tag number.
        /// </summary>
        public string TagNumber { get; set; }

        /// <summary>
        /// Set only outside Query mode, when the service returns no labels for the product type.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// True in Query mode and false otherwise; nothing else in this class changes it.
        /// </summary>
        public bool IsVisibleTagGrid {get;set;}

        /// <summary>
        /// Scratch fields reused for each slot outside Query mode. Every slot overwrites both
        /// before reading them, so one slot's result never leaks into the next. After construction
        /// they hold the values for the last slot processed.
        /// </summary>
        string strHide = string.Empty;
        string strValue = string.Empty;
        /// <summary>
        /// `editModel` defaults to null but must be supplied for Query mode, because that branch
        /// reads its members without checks. Outside Query mode it is ignored.
        /// </summary>
        public QueryTagCategoriesConfigViewModel(string proType, TagCategConfigOptions categOption, QueryTagEditViewModel editModel = null)
        {
            this.Title = "Tag Categories";
            this.categoryOption = categOption;
            this.proType = proType;
            // The six lists are created before either branch runs. Both paths can then append to
            // them, and slots with no matching label end up with empty lists rather than null.
            this.cboCat1items = new ObservableCollection<string>();
            this.cboCat2items = new ObservableCollection<string>();
            this.cboCat3items = new ObservableCollection<string>();
            this.cboCat4items = new ObservableCollection<string>();
            this.cboCat5items = new ObservableCollection<string>();
            this.cboCat6items = new ObservableCollection<string>();
            // Query mode: labels, values and the tag number all come from the edit model already
            // open.
            if (this.categoryOption == TagCategConfigOptions.Query)
            {   
                
                // The tag number is shown in the tag grid, which this branch makes visible.
                this.TagNumber = editModel.TagNumber;
                this.IsVisibleTagGrid = true;
                // A slot is hidden when the edit model has no label for it; its label name and
                // value are then left null.
                if (string.IsNullOrEmpty(editModel.Cat1Label) == true)
                {
                    this.IsVisibleCat1 = false;
                }
                else
                {
                    this.IsVisibleCat1 = true;
                    this.LabelNameCat1 = editModel.Cat1Label;
                    // An empty edit value is not copied, so Cat1Value stays null rather than
                    // becoming an empty string.
                    if (!string.IsNullOrEmpty(editModel.Cat1Value))
                    {
                        this.Cat1Value = editModel.Cat1Value;
                    }
                }

                // Slot 2 follows the same rule as slot 1, using the edit model's second label and
                // value.
                if (string.IsNullOrEmpty(editModel.Cat2Label) == true)
                {
                    this.IsVisibleCat2 = false;
                }
                else
                {
                    this.IsVisibleCat2 = true;
                    this.LabelNameCat2 = editModel.Cat2Label;
                    if (!string.IsNullOrEmpty(editModel.Cat2Value))
                    {
                        this.Cat2Value = editModel.Cat2Value;
                    }
                }

                // Slot 3 follows the same rule, using the third label.
                if (string.IsNullOrEmpty(editModel.Cat3Label) == true)
                {
                    this.IsVisibleCat3 = false;
                }
                else
                {
                    this.IsVisibleCat3 = true;
                    this.LabelNameCat3 = editModel.Cat3Label;
                    if (!string.IsNullOrEmpty(editModel.Cat3Value))
                    {
                        this.Cat3Value = editModel.Cat3Value;
                    }
                        
                }

                // Slot 4 follows the same rule, using the fourth label.
                if (string.IsNullOrEmpty(editModel.Cat4Label) == true)
                {
                    this.IsVisibleCat4 = false;
                }
                else
                {
                    this.IsVisibleCat4 = true;
                    this.LabelNameCat4 = editModel.Cat4Label;
                    if (!string.IsNullOrEmpty(editModel.Cat4Value))
                    {
                        this.Cat4Value = editModel.Cat4Value;
                    }
                }

                // Slot 5 follows the same rule, using the fifth label.
                if (string.IsNullOrEmpty(editModel.Cat5Label) == true)
                {
                    this.IsVisibleCat5 = false;
                }
                else
                {
                    this.IsVisibleCat5 = true;
                    this.LabelNameCat5 = editModel.Cat5Label;
                    if (!string.IsNullOrEmpty(editModel.Cat5Value))
                    {
                        this.Cat5Value = editModel.Cat5Value;
                    }
                }

                // Slot 6 follows the same rule, using the sixth label.
                if (string.IsNullOrEmpty(editModel.Cat6Label) == true)
                {
                    this.IsVisibleCat6 = false;
                }
                else
                {
                    this.IsVisibleCat6 = true;
                    this.LabelNameCat6 = editModel.Cat6Label;
                    if (!string.IsNullOrEmpty(editModel.Cat6Value))
                    {
                        this.Cat6Value = editModel.Cat6Value;
                    }
                }

                // The product type comes from the first tag in the edit model's tag list, and `?.`
                // passes null when that list is null or empty. The explicit cast throws
                // InvalidCastException if the service returns a collection of another runtime
                // type.
                this.Labels = (ObservableCollection<LabelValues>)DependencyService.Get<IDependencyCodesMasterActions>().GetLabelsForProType(editModel.RootEditTag.Tags.Tag?.FirstOrDefault()?.proType).Result;
                if(this.Labels.Count > 0)
                {
                    // This starting collection is replaced on every pass by the service's result;
                    // the one variable carries the choices for all six slots.
                    ObservableCollection<string> _cboCat1items = new ObservableCollection<string>();
                    foreach (LabelValues label in this.Labels)
                    {
                        // Fetches the choices for this label's sequence, blocking until the task
                        // completes. Labels with no choices are skipped entirely.
                        _cboCat1items = this.GetValuesForSequence(label.Sequence).Result;
                        if (_cboCat1items.Count > 0)
                        {
                            // Matching ignores case by upper-casing both sides, and a null edit
                            // label never matches because `?.` yields null. The else-if chain
                            // sends a label to the first slot whose name matches. For example,
                            // service label "Grade" with Cat2Label "grade" fills `cboCat2items`. A
                            // label matching no slot is dropped, and if two slots share a name
                            // only the lower-numbered one gets the choices.
                            if(label.LabelName.ToUpper() == editModel.Cat1Label?.ToUpper())
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat1items.Add(item);
                                }
                            }
                            else if(label.LabelName.ToUpper() == editModel.Cat2Label?.ToUpper())
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat2items.Add(item);
                                }
                            }
                            else if (label.LabelName.ToUpper() == editModel.Cat3Label?.ToUpper())
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat3items.Add(item);
                                }
                            }
                            else if (label.LabelName.ToUpper() == editModel.Cat4Label?.ToUpper()) 
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat4items.Add(item);
                                }
                            }
                            else if (label.LabelName.ToUpper() == editModel.Cat5Label?.ToUpper())
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat5items.Add(item);
                                }
                            }
                            else if (label.LabelName.ToUpper() == editModel.Cat6Label?.ToUpper())
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat6items.Add(item);
                                }
                            }
                        }

                    }
                }
            }
            else
            {
                // Non-Query mode: the labels for `proType` decide the slots by their position in
                // the returned list.
                IsVisibleTagGrid = false;
                // Blocks on the lookup; the cast on the next line has the same runtime-type
                // requirement as in Query mode.
                var labels = DependencyService.Get<IDependencyCodesMasterActions>().GetLabelsForProType(this.proType).Result;
                Labels = (ObservableCollection<LabelValues>)labels;
                // With no labels, every slot stays hidden (flags default to false) and the error
                // message is set instead.
                if (Labels.Count > 0)
                {
                    // Two more lookups by label name: the sequence definition, checked for "HIDE",
                    // and a value from the codes master, used as the slot's value.
                    strHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef(Labels[0].LabelName).Result;
                    strValue = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster(Labels[0].LabelName).Result;
                    
                    // A slot is hidden when its label has no code or its sequence definition
                    // equals "HIDE" in any case. For example, code "LABEL1" with definition "hide"
                    // gives a hidden slot 1 that still carries the codes-master value. Note that
                    // `strHide.ToUpper()` is only evaluated when the code is non-empty.
                    if (string.IsNullOrEmpty(Labels[0]?.Code) == true || strHide.ToUpper()=="HIDE")
                    {
                        // Both branches here and in the visible case below turn an empty
                        // codes-master value into null, so a missing value is always null, never
                        // "".
                        if (string.IsNullOrEmpty(strValue))
                        {
                            Cat1Value = null;
                        }
                        else
                        {
                            Cat1Value = strValue;
                        }
                        this.IsVisibleCat1 = false;
                    }
                    else
                    {
                        // A visible slot also gets its label name; hidden slots leave
                        // `LabelNameCat1` null.
                        this.IsVisibleCat1 = true;
                        this.LabelNameCat1 = Labels[0].LabelName;
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            Cat1Value = strValue;
                        }
                        else
                        {
                            Cat1Value = null;
                        }                   
                    }


                    // Each later slot is processed only if the list reaches that index. With three
                    // labels, slots 4 to 6 stay hidden with null values. Labels past the sixth
                    // fill no slot, although the choice loop below still visits them.
                    if (Labels.Count > 1)
                    {
                        // Slot 2 repeats the slot 1 lookup and rules using the second label.
                        strHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef(Labels[1].LabelName).Result;
                        strValue = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster(Labels[1].LabelName).Result;

                        if (string.IsNullOrEmpty(Labels[1]?.Code) == true || strHide.ToUpper() == "HIDE")
                        {   
                            if (string.IsNullOrEmpty(strValue))
                            {
                                Cat2Value = null;
                            }
                            else
                            {
                                Cat2Value = strValue;
                            }
                            
                            this.IsVisibleCat2 = false;
                        }
                        else
                        {
                            this.IsVisibleCat2 = true;
                            this.LabelNameCat2 = Labels[1].LabelName;
                            if (!string.IsNullOrEmpty(strValue))
                            {
                                Cat2Value = strValue;
                            }
                            else
                            {
                                Cat2Value = null;
                            }
                        }
                    }

                    if (Labels.Count > 2)
                    {
                        // Slot 3 repeats the lookups and rules using the third label.
                        strHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef(Labels[2].LabelName).Result;
                        strValue = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster(Labels[2].LabelName).Result;

                        if (string.IsNullOrEmpty(Labels[2]?.Code) == true || strHide.ToUpper() == "HIDE")
                        {
                            if (string.IsNullOrEmpty(strValue))
                            {
                                Cat3Value = null;
                            }
                            else
                            {
                                Cat3Value = strValue;
                            }
                            
                            this.IsVisibleCat3 = false;
                        }
                        else
                        {
                            this.IsVisibleCat3 = true;
                            this.LabelNameCat3 = Labels[2].LabelName;
                            if (!string.IsNullOrEmpty(strValue))
                            {
                                Cat3Value = strValue;
                            }
                            else
                            {
                                Cat3Value = null;
                            }
                        }
                    }

                    if (Labels.Count > 3)
                    {
                        // Slot 4 repeats the lookups and rules using the fourth label.
                        strHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef(Labels[3].LabelName).Result;
                        strValue = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster(Labels[3].LabelName).Result;

                        if (string.IsNullOrEmpty(Labels[3]?.Code) == true || strHide.ToUpper() == "HIDE")
                        {
                            if (string.IsNullOrEmpty(strValue))
                            {
                                Cat4Value = null;
                            }
                            else
                            {
                                Cat4Value = strValue;
                            }
                            
                            this.IsVisibleCat4 = false;
                        }
                        else
                        {
                            this.IsVisibleCat4 = true;
                            this.LabelNameCat4 = Labels[3].LabelName;
                            if (!string.IsNullOrEmpty(strValue))
                            {
                                Cat4Value = strValue;
                            }
                            else
                            {
                                Cat4Value = null;
                            }
                        }
                    }

                    if (Labels.Count > 4)
                    {
                        // Slot 5 repeats the lookups and rules using the fifth label.
                        strHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef(Labels[4].LabelName).Result;
                        strValue = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster(Labels[4].LabelName).Result;

                        if (string.IsNullOrEmpty(Labels[4]?.Code) == true || strHide.ToUpper() == "HIDE")
                        {
                            if (string.IsNullOrEmpty(strValue))
                            {
                                Cat5Value = null;
                            }
                            else
                            {
                                Cat5Value = strValue;
                            }
                            
                            this.IsVisibleCat5 = false;
                        }
                        else
                        {
                            this.IsVisibleCat5 = true;
                            this.LabelNameCat5 = Labels[4].LabelName;
                            if (!string.IsNullOrEmpty(strValue))
                            {
                                Cat5Value = strValue;
                            }
                            else
                            {
                                Cat5Value = null;
                            }
                        }
                    }

                    if (Labels.Count > 5)
                    {
                        // Slot 6 repeats the lookups and rules using the sixth label.
                        strHide = DependencyService.Get<IDependencyCodesMasterActions>().GetSequenceDef(Labels[5].LabelName).Result;
                        strValue = DependencyService.Get<IDependencyCodesMasterActions>().GetValueFromCodesMaster(Labels[5].LabelName).Result;

                        if (string.IsNullOrEmpty(Labels[5]?.Code) == true || strHide.ToUpper() == "HIDE")
                        {
                            if (string.IsNullOrEmpty(strValue))
                            {
                                Cat6Value = null;
                            }
                            else
                            {
                                Cat6Value = strValue;
                            }
                            
                            this.IsVisibleCat6 = false;
                        }
                        else
                        {
                            this.IsVisibleCat6 = true;
                            this.LabelNameCat6 = Labels[5].LabelName;
                            if (!string.IsNullOrEmpty(strValue))
                            {
                                Cat6Value = strValue;
                            }
                            else
                            {
                                Cat6Value = null;
                            }
                        }
                    }

                    // In this mode, choices are routed by the label's code rather than by its
                    // position or name. A label at index 0 with code "LABEL3" is shown in slot 1,
                    // but its choices go to `cboCat3items`.
                    ObservableCollection<string> _cboCat1items = new ObservableCollection<string>();
                    foreach (LabelValues label in this.Labels)
                    {
                        // Blocks on the sequence lookup for each label in turn; an empty result
                        // adds nothing to any list.
                        _cboCat1items = this.GetValuesForSequence(label.Sequence).Result;
                        if (_cboCat1items.Count > 0)
                        {
                            // Code comparison ignores case, and a null code matches none of the
                            // six branches, so its choices are dropped.
                            if (label.Code?.ToUpper() == "LABEL1")
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat1items.Add(item);
                                }
                            }
                            else if (label.Code?.ToUpper() == "LABEL2")
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat2items.Add(item);
                                }
                            }
                            else if (label.Code?.ToUpper() == "LABEL3")
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat3items.Add(item);
                                }
                            }
                            else if (label.Code?.ToUpper() == "LABEL4")
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat4items.Add(item);
                                }
                            }
                            else if (label.Code?.ToUpper() == "LABEL5")
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat5items.Add(item);
                                }
                            }
                            else if (label.Code?.ToUpper() == "LABEL6")
                            {
                                foreach (string item in _cboCat1items)
                                {
                                    this.cboCat6items.Add(item);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No labels came back, so every slot stays hidden and this text is the only
                    // result of the lookup.
                    this.ErrorMessage = "No information retrieved for this Product Type. Please try again";
                }
            }

            
        }

        /// <summary>
        /// Thin pass-through to the codes-master service that returns its task unchanged. The
        /// constructor calls it and blocks on `.Result` for each label.
        /// </summary>
        public Task<ObservableCollection<string>> GetValuesForSequence(string seq)
        {
            return DependencyService.Get<IDependencyCodesMasterActions>().GetValuesForSequence(seq);
        }

        /// <summary>
        /// Category values to restore on undo. `ExecuteUndo` uses this object both to build the
        /// post template and as the values it sends, so it must be set before that call.
        /// </summary>
        public Brironix.LumberTrack.Picking.Model.JSON.PostData.CategoriesSaveTemplate.Tag CategPreviousValues { get; set; }

        /// <summary>
        /// Posts back the categories the last save replaced.
        /// </summary>
        public async Task ExecuteUndo(string tagNumber)
        {
            // Builds the post template from the saved previous values, then posts those same
            // values back.
            var undo = new QueryTagsCategoriesPostTemplate(CategPreviousValues);
            await undo.SaveCategValues(CategPreviousValues);
            // The message shown picks the first that applies: the HTTP error text if the service
            // call failed, otherwise the first error message in the response, otherwise the
            // success text. A null error list, an empty list or a null message all fall through to
            // "Changes successfully undone.".
            await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(undo.HasServiceErrors ? undo.HTTPErrorMessage : undo.RootCategTemp.errors?.FirstOrDefault()?._errorMsg ?? "Changes successfully undone.", false, false);
        }

        /// <summary>
        /// Initializes Find Tag Search Bar component
        /// </summary>
        public void ImplementSearchBar()
        {
            // Each call replaces any earlier search-bar model, so settings made on a previous
            // instance are lost.
            this.TagCategoriesSearchViewModel = new HHHeaderSearchBarViewModel();
            this.TagCategoriesSearchViewModel.SearchButtonText = "Go";
            this.TagCategoriesSearchViewModel.SearchPlaceholder = "Search for a Tag#";
            // Turns on the search bar's text-change listener in addition to the "Go" button.
            this.TagCategoriesSearchViewModel.IsTextChangeListenerEnabled = true;
        }

        #region INotifyPropertyChanged Implementation

        // Notify change of properties during runtime
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        protected virtual void OnPropertyChanged(string property)
        {
            // Reading the event into a null check skips raising it when no view has subscribed,
            // which would otherwise throw NullReferenceException.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
}
