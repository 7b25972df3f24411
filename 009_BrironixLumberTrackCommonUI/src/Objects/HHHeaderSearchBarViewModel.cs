/*
 * Backs a header search bar. It holds the search text, cancel text, description, keyboard and a
 * format-error flag, and raises PropertyChanged when these change. It derives the button caption
 * and description visibility from them. Search and cancel actions are kept as delegates for the
 * view to invoke.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Objects
{
    public class HHHeaderSearchBarViewModel : INotifyPropertyChanged
    {
        #region ***** private properties *****
        string searchText;
        string cancelText;
        string searchButtonText;
        Xamarin.Forms.Keyboard keyboard;
        string searchdesc;
        bool invalidFormat;
        #endregion

        public Xamarin.Forms.Keyboard Keyboard
        {
            get { return keyboard; }
            set
            {
                // Only a real change is stored and announced, so assigning the same value raises
                // no event.
                if (keyboard != value)
                {
                    keyboard = value;
                    OnPropertyChanged("Keyboard");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string SearchText
        {
            get { return searchText; }
            set
            {
                if (searchText != value)
                {
                    searchText = value;
                    OnPropertyChanged("SearchText");
                    // SearchButtonText is computed from SearchText, so its binding is told to
                    // re-read too.
                    OnPropertyChanged("SearchButtonText");
                }
            }
        }

        public string CancelText
        {
            get { return cancelText; }
            set
            {
                if (cancelText != value)
                {
                    cancelText = value;
                    OnPropertyChanged("CancelText");
                    // The caption falls back to CancelText when there is no search text, so it is
                    // refreshed here as well.
                    OnPropertyChanged("SearchButtonText");
                }
            }
        }

        public string SearchDescription
        {
            get { return searchdesc; }
            set
            {
                if (searchdesc != value)
                {
                    searchdesc = value;
                    OnPropertyChanged("SearchDescription");
                    OnPropertyChanged("IsDescriptionVisible");
                }
            }
        }

        /// <summary>
        /// This property raises no change notice of its own; the SearchDescription setter raises
        /// it when the description changes.
        /// </summary>
        public bool IsDescriptionVisible
        {
            get { return !String.IsNullOrEmpty(SearchDescription); }
        }

        /// <summary>
        /// Plain auto-property with no change notice, so bindings are not told about later changes.
        /// </summary>
        public String SearchPlaceholder { get; set; }

        public string SearchButtonText
        {
            get
            {
                // Examples: SearchText "42" with no custom caption gives "Search"; empty
                // SearchText with CancelText "Close" gives "Close"; with both unset the result is
                // "Cancel".
                if (!String.IsNullOrEmpty(SearchText))
                    return searchButtonText ?? "Search";
                if (CancelText != null)
                    return CancelText;
                return "Cancel";
            }
            // Setting the custom caption raises no notice, and the caption only shows while
            // SearchText is non-empty.
            set { searchButtonText = value; }
        }

        public bool InvalidFormat
        {
            get { return invalidFormat; }
            set
            {
                if (invalidFormat != value)
                {
                    invalidFormat = value;
                    OnPropertyChanged("InvalidFormat");
                }
            }
        }

        public bool IsTextChangeListenerEnabled { get; set; }

        protected virtual void OnPropertyChanged(string property)
        {
            // Nothing is raised when no handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// These are held for callers to invoke; this class never calls them.
        /// </summary>
        public Action OnSearchDelegate { get; set; }
        public Action OnCancelDelegate { get; set; }

        public HHHeaderSearchBarViewModel()
        {
        }
    }
}
