/*
 * Base scan control that keeps focus on its entry and, on each Completed event, trims the text and
 * passes it to the subclass's Validate. A Scanned flag drops further Completed events while one
 * validation is awaited; afterwards the entry is cleared, the flag reset and focus restored.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public abstract partial class HHScanViewBase : StackLayout
    {
	    public HHScanViewBase()
		{
			InitializeComponent();
		    scanEntry.Entry.Completed += Entry_Completed;
		    scanEntry.Entry.Focused += ScanEntry_Focused;
            scanEntry.Entry.TextChanged += Entry_TextChanged;
        }

        void Entry_TextChanged(object sender, TextChangedEventArgs e) {
            // Emptying the entry by hand also reopens it for a new scan.
            if (scanEntry.Entry.Text == string.Empty)
                Scanned = false;
        }

        void ScanEntry_Focused(object sender, FocusEventArgs e) {
            // Refocusing whenever focus is lost keeps input going to this entry.
            if (!e.IsFocused)
                scanEntry.Entry.Focus();
        }

        private bool Scanned { get; set; }

        async void Entry_Completed(object sender, EventArgs e) {
            var scanText = scanEntry.Text?.Trim();
            // A Completed raised while Validate is still awaited is ignored.
            if (Scanned)
                return ;
            Scanned = true;
            await Validate(scanText);
            // Clearing the text and resetting Scanned lets the next scan be accepted, even when
            // the text was already empty and TextChanged does not fire.
            scanEntry.Text = string.Empty;
            Scanned = false;
            scanEntry.Entry.Focus();
        }

        public void Appears()
        {
            scanEntry.Entry.Focus();
        }

        protected abstract Task<bool> Validate(string scannedText);
	}
}
