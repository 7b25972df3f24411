/*
 * Shows a code, a sequence and a value either as read-only labels or as editable entries with OK
 * and Cancel buttons. The Mode property drives the whole view: each Mode change re-runs the switch
 * that toggles visibility and seeds the entry text. Cancel resets Mode to ReadOnly before
 * notifying listeners, while OK only notifies, so the owner decides when to leave Edit or New.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public partial class HHFlyerLayout : StackLayout
    {
        public enum ViewMode
        {
            ReadOnly,
            Edit,
            New
        }

        /// <summary>
        /// Defaults to ReadOnly, which matches the labels-only layout applied by the default switch
        /// branch.
        /// </summary>
        public static readonly BindableProperty ModeProperty = BindableProperty.Create("Mode", typeof(ViewMode), typeof(HHFlyerLayout), ViewMode.ReadOnly, BindingMode.OneWay);

        private double btnHeight;

        public event EventHandler CancelClicked;
        public event EventHandler OkClicked;

        /// <summary>
        /// Reads the rendered height of the button row, so it is meaningful only after the view has
        /// been laid out.
        /// </summary>
        public double ButtonsHeight { get { return flyButtons.Height; } }

        public ViewMode Mode
        {
            get { return (ViewMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        public HHFlyerLayout()
        {
            InitializeComponent();
            // Subscribing before the Mode assignment below means any Mode change from here on
            // reaches the layout switch.
            this.PropertyChanged += HHFlyerLayout_PropertyChanged;
            Mode = ViewMode.ReadOnly;
            okButton.Clicked += OkButton_Clicked;
            cancelButton.Clicked += CancelButton_Clicked;
        }

        /// <summary>
        /// Resetting to ReadOnly first hides the entries and buttons before CancelClicked runs; the
        /// event forwards the button as sender, not this layout.
        /// </summary>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            Mode = ViewMode.ReadOnly;
            if (CancelClicked != null)
                CancelClicked(sender, e);
        }

        /// <summary>
        /// Mode is left unchanged, so an OkClicked handler must read the entries and set Mode
        /// itself; the sender is the OK button.
        /// </summary>
        private void OkButton_Clicked(object sender, EventArgs e)
        {
            if (OkClicked != null)
                OkClicked(sender, e);
        }

        private void HHFlyerLayout_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ModeProperty.PropertyName)
            {
                switch (Mode)
                {
                    // ReadOnly jumps to default, which applies the labels-only layout.
                    case ViewMode.ReadOnly:
                        goto default;
                    // Edit keeps the code as a label but makes sequence and value editable,
                    // copying the current label texts into the entries so editing starts from the
                    // shown values.
                    case ViewMode.Edit:
                        entryCode.IsVisible = false;
                        labelCodeVal.IsVisible = true;
                        entrySequence.IsVisible = true;
                        labelSequenceValue.IsVisible = false;
                        entryValue.IsVisible = true;
                        labelValValue.IsVisible = false;
                        okButton.IsVisible = true;
                        cancelButton.IsVisible = true;
                        entryCode.Text = labelCodeVal.Text;
                        entrySequence.Text = labelSequenceValue.Text;
                        entryValue.Text = labelValValue.Text;
                        break;
                    // New shows all three entries, including the code, and clears their text so a
                    // fresh record starts empty.
                    case ViewMode.New:
                        entryCode.IsVisible = true;
                        labelCodeVal.IsVisible = false;
                        entryCode.Text = string.Empty;
                        entrySequence.IsVisible = true;
                        labelSequenceValue.IsVisible = false;
                        entrySequence.Text = string.Empty;
                        entryValue.IsVisible = true;
                        labelValValue.IsVisible = false;
                        entryValue.Text = string.Empty;
                        okButton.IsVisible = true;
                        cancelButton.IsVisible = true;
                        break;
                    default:
                        entryCode.IsVisible = false;
                        labelCodeVal.IsVisible = true;
                        entrySequence.IsVisible = false;
                        labelSequenceValue.IsVisible = true;
                        entryValue.IsVisible = false;
                        labelValValue.IsVisible = true;
                        okButton.IsVisible = false;
                        cancelButton.IsVisible = false;
                        break;
                }
            }
        }
    }
}
