/*
 * Extends the search bar with a bindable Keyboard and two flags, IsComplete and IsClosed, that
 * turn assignments into events. Setting either flag to true raises its event (Completed or Close)
 * with true as the argument, while setting it to false only stores the value.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class CustomSearchBar : SearchBar
    {
        private Keyboard keyboard;
        private bool isComplete;
        private bool isClosed;

        public event EventHandler<bool> Completed;

        public event EventHandler<bool> Close;

        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create("Keyboard", typeof(Keyboard), typeof(HHHeaderSearchBar), null, BindingMode.OneWay);

        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set
            {
                SetValue(KeyboardProperty, value);
                keyboard = value;
                OnPropertyChanged("Keyboard");
            }
        }

        /// <summary>
        /// Completed fires on every assignment of true, even when the flag was already true, so a
        /// handler must tolerate repeated calls; assigning false raises nothing.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return isComplete;
            }
            set
            {
                if (isComplete != value)
                {
                    isComplete = value;
                }
                if (value)
                {
                    Completed?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// Same pattern as IsComplete: each true assignment raises Close, and false is stored
        /// silently.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return isClosed;
            }
            set
            {
                if (isClosed != value)
                {
                    isClosed = value;
                }
                if (value)
                {
                    Close?.Invoke(this, value);
                }
            }
        }

    }
}
