/*
 * Wraps a Picker in a Frame and keeps the frame's visibility, enabled state and Text in step with
 * it. The constructor takes the XAML Grid content and its second child and subscribes to the
 * picker's selection and property changes. It also binds the picker's IsVisible two-way to an
 * IsVisible property of the picker's binding context. Selecting an item raises
 * SelectedIndexChanged and then copies the item into Text. Focus requests and the focus-mode flag
 * go to icont_InvDesc1, while ShowDialog only raises OnPickerDialog for a handler to act on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public partial class HHPicker : Frame
    {
        #region Bindable properties
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(HHPicker), string.Empty, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
        });
        #endregion

        Grid grid;
        Frame frame2;

        bool focusableOnTouchMode;

        public HHPicker()
        {
            InitializeComponent();

            grid = Content as Grid;
            // Requires the XAML content to be a Grid with at least two children.
            frame2 = grid.Children[1] as Frame;

			internalPicker.SelectedIndexChanged += OnSelectedIndexChanged;
			internalPicker.PropertyChanged += Picker_PropertyChanged;

			internalPicker.SetBinding(Picker.IsVisibleProperty, VisualElement.IsVisibleProperty.PropertyName, BindingMode.TwoWay);

            icont_InvDesc1.Focused += Icont_InvDesc1_Focused;
            icont_InvDesc1.Unfocused += Icont_InvDesc1_Focused;
        }
        
        public String Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                if (Text != value)
                {
                    SetValue(TextProperty, value);
                    OnPropertyChanged("Text");
                }
            }
        }

        public void RequestFocus()
        {
            icont_InvDesc1.Focus();
        }

        public event EventHandler<bool> FocusableOnTouchModeChanged;
              

        public bool FocusableInTouchMode
        {
            get => focusableOnTouchMode;
            set
            {
                // Raised only on an actual change, with icont_InvDesc1 as sender.
                if (FocusableInTouchMode != value)
                {
                    this.focusableOnTouchMode = value;
                    FocusableOnTouchModeChanged?.Invoke(icont_InvDesc1, value);
                }
            }
        }

        private void Icont_InvDesc1_Focused(object sender, FocusEventArgs e)
        {
        }

        void Picker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(VisualElement.IsVisibleProperty.PropertyName))
            {
                // When the picker hides or is disabled, the whole frame follows.
                this.IsVisible = (sender as Picker).IsVisible;
            }

            if (e.PropertyName.Equals(VisualElement.IsEnabledProperty.PropertyName))
            {
                this.IsEnabled = (sender as Picker).IsEnabled;
            }
        }

        public int Count
        {
            get { return internalPicker.Items?.Count() ?? 0; }
        }

        public event EventHandler SelectedIndexChanged;
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(sender, e);

            // Handlers above still see the previous Text; with no selection, Text becomes null.
            this.Text = Picker.SelectedItem?.ToString();
        }

        public IList<string> Items => internalPicker.Items;

        /// <summary>
        /// The setter changes both controls, while the getter reads only the picker.
        /// </summary>
        public double TextSize { get => internalPicker.FontSize; set => internalPicker.FontSize = icont_InvDesc1.FontSize = value; }

        /// <summary>
        /// Returns a copy, so changes to it do not reach the picker's items.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> GetPicker() => new System.Collections.ObjectModel.ObservableCollection<string>(Items);

        public int SelectedIndex
        {
            get => internalPicker.SelectedIndex;
            set
            {
                internalPicker.SelectedIndex = value;
            }
        }

        public string Title
        {
            get => internalPicker.Title;
            set
            {
                internalPicker.Title = value;
            }
        }

        public Picker Picker
        {
            get => internalPicker;
            // Handlers hooked in the constructor stay on the picker created by
            // InitializeComponent.
            set => internalPicker = value;
        }

        public string GetText()
        {
            // SelectedIndex must be a valid index into Items.
            return Items[SelectedIndex];
        }

        public event EventHandler OnPickerDialog;

        public void ShowDialog()
        {
            OnPickerDialog?.Invoke(internalPicker, null);
        }

    }
}
