/*
 * Holds the display state for a tag search screen: the tag number text, a visibility flag for a
 * grid of new elements and a Tag of previous category values. Each setter raises PropertyChanged
 * only when the new value differs from the stored one. The constructor fills in a label text and
 * an empty Tag, so CategPreviousValues is not null after construction.
 */
#region

using System.ComponentModel;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.CategoriesSaveTemplate;

#endregion

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class CategoriesTemplateSearchViewModel : INotifyPropertyChanged
    {
        #region FIELDS

        private Tag categprev;

        private string tag;
        private bool isvisiblegrid;

        #endregion

        #region PROPERTIES

        public string TagNumber
        {
            get { return tag; }

            set
            {
                if (tag != value)
                {
                    tag = value;
                    OnPropertyChanged(nameof(TagNumber));
                }
            }
        }

        public bool IsVisibleGridNewelements
        {
            get { return isvisiblegrid; }

            set
            {
                if (isvisiblegrid != value)
                {
                    isvisiblegrid = value;
                    OnPropertyChanged("IsVisibleGridNewelements");
                }
            }
        }

        public Tag CategPreviousValues
        {
            get { return categprev; }

            set
            {
                // With the != test, assigning the same Tag again raises no notification.
                if (categprev != value)
                {
                    categprev = value;
                    OnPropertyChanged(nameof(CategPreviousValues));
                }
            }
        }

        #endregion

        #region CONSTRUCTOR

        public CategoriesTemplateSearchViewModel()
        {
            // These assignments go through the setters, but no handler can be attached during
            // construction, so no subscriber receives these events.
            this.TagNumber = "Last scanned Tag #:";
            this.CategPreviousValues = new Tag();
        }

        #endregion

        #region INTERFACE

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
