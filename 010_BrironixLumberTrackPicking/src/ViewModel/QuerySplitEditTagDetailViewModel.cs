/*
 * Holds a tag's width, length, grade, count and max as strings for a split edit screen, and raises
 * PropertyChanged when any of those five changes. The constructor picks the mode from the tag
 * detail option. For Unique it copies the five values from the given QueryTagEditViewModel; for
 * any other option it leaves them null. The source model is not kept, so edits made here never
 * flow back to it, and ClearValues resets the five fields.
 */
using Brironix.LumberTrack.Picking.Views;

namespace Brironix.LumberTrack.Picking.ViewModel
{    /// <summary>
    /// Unique Header data model to split every tag in a particular pallet
    /// </summary>
    public class QuerySplitEditTagDetailViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Each of the five value setters ignores an equal string. Otherwise it stores the string
        /// and raises PropertyChanged with the property's name.
        /// </summary>
        public string Width
        {
            get { return width; }
            set
            {
                if (width != value)
                {
                    width = (string)value;
                    OnPropertyChanged("Width");
                }
            }
        }
        string width;
        public string Length
        {
            get { return length; }
            set
            {
                if (length != value)
                {
                    length = (string)value;
                    OnPropertyChanged("Length");
                }
            }
        }
        string length;
        public string Grade
        {
            get { return grade; }
            set
            {
                if (grade != value)
                {
                    grade = (string)value;
                    OnPropertyChanged("Grade");
                }
            }
        }
        string grade;
        public string Count
        {
            get { return count; }
            set
            {
                if (count != value)
                {
                    count = (string)value;
                    OnPropertyChanged("Count");
                }
            }
        }
        string count;
        public string Max
        {
            get { return max; }
            set
            {
                if (max != value)
                {
                    max = (string)value;
                    OnPropertyChanged("Max");
                }
            }
        }
        string max;
        /// <summary>
        /// Title, Enabled and EnabledCount are plain properties assigned in the constructor, and
        /// they raise no notification.
        /// </summary>
        public string Title
        {
            get;
            set;
        }
        public bool Enabled
        {
            get;
            set;
        }
        public bool EnabledCount
        {
            get;
            set;
        }
        public QuerySplitEditTagDetailViewModel(TagDetailEditSave.TagDetailOption tagDetailOption, QueryTagEditViewModel mainModel)
        {

            // For Unique, Enabled is false, EnabledCount is true and the five values start from
            // the source model. Any other option sets both flags true and leaves the values null.
            if (tagDetailOption == TagDetailEditSave.TagDetailOption.Unique)
            {
                Enabled = false;
                EnabledCount = true;
                this.Width = mainModel.Width;
                this.Length = mainModel.Length;
                this.Grade = mainModel.Grade;
                this.Count = mainModel.Count;
                this.Max = mainModel.Max;
            }
            else
            {
                Enabled = true;
                EnabledCount = true;
            }
            this.Title = "Split";

        }

        /// <summary>
        /// Sets all five values to the empty string. Each one that was null or non-empty counts as
        /// changed and raises PropertyChanged, while a field that is already empty stays silent.
        /// </summary>
        public void ClearValues()
        {
            this.Width = string.Empty;
            this.Length = string.Empty;
            this.Grade = string.Empty;
            this.Count = string.Empty;
            this.Max = string.Empty;
        }

        /// <summary>
        /// Property Change handler
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Same local-copy pattern as the event handler above; raising with no subscribers does
        /// nothing.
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
