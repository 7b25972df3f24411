/*
 * Presents the six tag category labels and values of a QueryTagEditViewModel for editing, reading
 * them once in the constructor and writing every changed value straight back to that model. The
 * constructor must store the model before it assigns any value, because each value setter writes
 * through to it. Labels, visibility flags and the tag number are copied once and raise no change
 * notification, so later changes on the source model do not show here. Only the six values notify
 * bound controls.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.Views;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// Unique Header data model to edit every tag in a particular pallet
    /// </summary>
    public class QueryEditTagsCategoriesViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Source model shared with the caller. The constructor reads from it and every value
        /// setter writes to it, so it must be non-null before any CatNValue is set.
        /// </summary>
        QueryTagEditViewModel MainModelEdit;
        /// <summary>
        /// Captions for the six categories, copied from the source model once. A null or empty
        /// caption hides its category.
        /// </summary>
        public string Cat1Label
        {
            get;
            set; 
        }
        public string Cat2Label
        {
            get;
            set;
        }
        public string Cat3Label
        {
            get;
            set;
        }
        public string Cat4Label
        {
            get;
            set;
        }
        public string Cat5Label
        {
            get;
            set;
        }
        public string Cat6Label
        {
            get;
            set;
        }
        /// <summary>
        /// Each value setter does nothing when the new string equals the stored one. Otherwise it
        /// stores the string, notifies bindings and then copies it to the source model, so
        /// listeners run before the source model is updated.
        /// </summary>
        public string Cat1Value
        {
            get { return cat1value; }
            set
            {
                if (cat1value != value)
                {
                    cat1value = (string)value;
                    OnPropertyChanged("Cat1Value");
                    MainModelEdit.Cat1Value = cat1value;
                    
                }
            }
        }
        public string Cat2Value
        {
            get { return cat2value; }
            set
            {
                if (cat2value != value)
                {
                   cat2value = (string)value;
                    OnPropertyChanged("Cat2Value");
                    MainModelEdit.Cat2Value = cat2value;
                }
            }
        }
        public string Cat3Value
        {
            get { return cat3value; }
            set
            {
                if (cat3value != value)
                {
                    cat3value = (string)value;
                    OnPropertyChanged("Cat3Value");
                    MainModelEdit.Cat3Value = cat3value;
                }
            }
        }
        public string Cat4Value
        {
            get { return cat4value; }
            set
            {
                if (cat4value != value)
                {
                    cat4value = (string)value;
                    OnPropertyChanged("Cat4Value");
                    MainModelEdit.Cat4Value = cat4value;
                }
            }
        }
        public string Cat5Value
        {
            get { return cat5value; }
            set
            {
                if (cat5value != value)
                {
                    cat5value = (string)value;
                    OnPropertyChanged("Cat5Value");
                    MainModelEdit.Cat5Value = cat5value;
                }
            }
        }
        public string Cat6Value
        {
            get { return cat6value; }
            set
            {
                if (cat6value != value)
                {
                    cat6value = (string)value;
                    OnPropertyChanged("Cat6Value");
                    MainModelEdit.Cat6Value = cat6value;
                }
            }
        }
        /// <summary>
        /// Backing fields start null. In the constructor a non-null source value therefore counts
        /// as a change and is written back unchanged to the source model, while a null one is
        /// skipped.
        /// </summary>
        string cat1value;
        string cat2value;
        string cat3value;
        string cat4value;
        string cat5value;
        string cat6value;
        /// <summary>
        /// The visibility flags default to false and only the constructor turns them on.
        /// </summary>
        public bool VisibleCat1
        {
            get;
            set;
        }
        public bool VisibleCat2
        {
            get;
            set;
        }
        public bool VisibleCat3
        {
            get;
            set;
        }
        public bool VisibleCat4
        {
            get;
            set;
        }
        public bool VisibleCat5
        {
            get;
            set;
        }
        public bool VisibleCat6
        {
            get;
            set;
        }
        public string TagNumber
        {
            get;
            set;
        }
        public QueryEditTagsCategoriesViewModel(QueryTagEditViewModel mainModel)
        {
            // Assigned first because the value setters below dereference it.
            MainModelEdit = mainModel;
            this.Cat1Label = MainModelEdit.Cat1Label;
            this.Cat2Label = MainModelEdit.Cat2Label;
            this.Cat3Label = MainModelEdit.Cat3Label;
            this.Cat4Label = MainModelEdit.Cat4Label;
            this.Cat5Label = MainModelEdit.Cat5Label;
            this.Cat6Label = MainModelEdit.Cat6Label;

            // These go through the setters rather than the fields, so the change check and the
            // write-back to the source model apply here too.
            this.Cat1Value = MainModelEdit.Cat1Value;
            this.Cat2Value = MainModelEdit.Cat2Value;
            this.Cat3Value = MainModelEdit.Cat3Value;
            this.Cat4Value = MainModelEdit.Cat4Value;
            this.Cat5Value = MainModelEdit.Cat5Value;
            this.Cat6Value = MainModelEdit.Cat6Value;

            //Visibility of categories

            if (string.IsNullOrEmpty(this.Cat1Label) == false)
            {
                // A category is shown only when its caption is non-empty. For example, a Cat3Label
                // of "" or null leaves VisibleCat3 false.
                VisibleCat1 = true;

            }
            if (string.IsNullOrEmpty(this.Cat2Label) == false)
            {
                VisibleCat2 = true;

            }
            if (string.IsNullOrEmpty(this.Cat3Label) == false)
            {
                VisibleCat3 = true;

            }
            if (string.IsNullOrEmpty(this.Cat4Label) == false)
            {
                VisibleCat4 = true;

            }
            if (string.IsNullOrEmpty(this.Cat5Label) == false)
            {
                VisibleCat5 = true;

            }
            if (string.IsNullOrEmpty(this.Cat6Label) == false)
            {
                VisibleCat6 = true;

            }
            // Copied once, and it raises no notification.
            this.TagNumber = MainModelEdit.TagNumber;
        }
        /// <summary>
        /// Property Change handler
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the event delegate to a local before the null check. A subscriber removed on
        /// another thread between the check and the call then cannot cause a
        /// NullReferenceException.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            var handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }

        }

    }
}
