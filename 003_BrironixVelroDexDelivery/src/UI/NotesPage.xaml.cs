/*
 * Edits one MobileNote held as the page's binding context and reports the result through
 * MobileNotesChanged, either before or after popping the page. Text changes in the editor set
 * IsDirty, and OnAppearing clears it. The back button and the Cancel button share one path, which
 * may ask whether to save and then reuse the add path. A blank note is reported as null. On phones
 * the page is set to portrait, and the navigation service is called again when the page
 * disappears.
 */
using System;
using Brironix.VelroDex.Delivery.Objects;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Objects;
using Device = Xamarin.Forms.Device;
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Util;

namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotesPage : VelroDexContentPage
    {
        public event EventHandler<MobileNotesChangedEventArgs>? MobileNotesChanged;
        INavigationPage? navPage;
        /// <summary>
        /// Captured before binding, so the cancel path can put this text back on the bound note
        /// when edits are discarded.
        /// </summary>
        private string? OriginalNoteText { get; set; }
        public NotesPage() : this(new MobileNote())
        {
        }
        public NotesPage(MobileNote mobileNote) : base(false)
        {
            InitializeComponent();

            this.OriginalNoteText = mobileNote.NoteText;

            BindingContext = mobileNote;

            cancelButton.Clicked += OnCancel;
            addButton.Clicked += OnAddNote;

            this.velrodexEditor.TextChanged += OnTextChanged;

            if (On<Xamarin.Forms.PlatformConfiguration.Android>().IsAppCompat())
                SetTitle("Notes");

            navPage = DependencyService.Get<INavigationPage>(DependencyFetchTarget.GlobalInstance);
            if (Device.Idiom == TargetIdiom.Phone)
            {
                navPage!.SetPortraitOrientation(); //for some reason ui not setting correctly in orientationchanged handler.
                if (Device.RuntimePlatform == Device.iOS)
                    ForcedToPortraitOrientation = true;
            }
        }
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsDirty = true;
        }

        public override void PressBackButton()
        {
            // The back button takes the same path as Cancel, including the save prompt.
            OnCancel(this, EventArgs.Empty);
        }
        async void OnAddNote(object sender, EventArgs e)
        {
            MobileNote mobileNote = (MobileNote)BindingContext;
            // Whitespace-only text such as "   " trims to empty, so listeners receive null instead
            // of a note.
            if (string.IsNullOrEmpty(mobileNote.NoteText?.Trim()))
                mobileNote = null;

            // Listeners are notified before the pop here, but after it in the cancel path.
            MobileNotesChanged?.Invoke(sender, new MobileNotesChangedEventArgs(mobileNote));

            await PopOnNavigation(true);
        }
        async void OnCancel(object sender, EventArgs e)
        {
            this.velrodexEditor.ClearFocus();

            // The prompt appears only for non-empty text that was edited. An emptied note skips
            // the prompt and goes straight to discard.
            bool saveChanges = !string.IsNullOrEmpty(velrodexEditor.Text) && IsDirty;

            if (saveChanges)
                saveChanges = await Alert.DisplayAlertPrompt("Confirm", "Do you want to save changes?", "Yes", "No");

            if (saveChanges)
                OnAddNote(sender, e);
            else
            {
                MobileNote mobileNote = (MobileNote)BindingContext;
                // Listeners still receive the note object, not null, when edits are discarded.
                if (IsDirty)
                    mobileNote.NoteText = this.OriginalNoteText;
                await PopOnNavigation(true);
                this.MobileNotesChanged?.Invoke(this, new MobileNotesChangedEventArgs(mobileNote));
            }
        }
        
        protected override void OnAppearing()
        {
            // Cleared on each appearance, so only text changes after the page shows count as
            // edits.
            IsDirty = false;

            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                //let's start keybrd minimized(CONTROLS DONT JUMP UP IN iOS)
                if (this.velrodexEditor.IsFocused)
                {
                    this.velrodexEditor.ClearFocus();
                }
                this.velrodexEditor.RequestFocus();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs on every disappearance, on any idiom, after the base handler.
            navPage!.OrientationChanged();
        }
    }
}
