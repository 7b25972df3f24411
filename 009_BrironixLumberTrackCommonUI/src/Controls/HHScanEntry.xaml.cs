/*
 * Wraps a text entry and a scan button in a frame, keeping the bindable Text property and the
 * inner entry's text in step in both directions. OnTextChanged copies edits into Text.
 * OnPropertyChanged pushes Text back to the entry through SetBindingContext, with the change
 * handler detached so the copy does not loop. The constructor hides the scan button unless the
 * camera-scan setting is on and a camera exists. A button press checks camera permission, scans
 * into an empty entry, and then raises the entry's completion, which OnCustomEntryCompleted
 * handles before raising this control's Completed.
 */
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    /// <summary>
    /// Esta warpper control para poner el Entry y otros campo (Boton scan)
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HHScanEntry : Frame
    {
        #region Variables
        private Entry entry;
        /// <summary>
        /// Holds one text value and is assigned as the inner entry's BindingContext by
        /// SetBindingContext.
        /// </summary>
        private class TextContext
        {
            public string TextBinded { get; private set; }
            public TextContext(string text)
            {
                TextBinded = text;
            }
        }
        private Frame frame;
        private Color CurrentColorFrame;
        /// <summary>
        /// True only when the service's camera-scan setting is on and the device has a camera;
        /// ScanProcess reads it to decide whether to call the scanner.
        /// </summary>
        bool useCam;
        bool HasCamera;

        #endregion
        #region Constructors
        /// <summary>
        /// Raised by OnCustomEntryCompleted once any scan has finished, and by any assignment to
        /// IsCompleted.
        /// </summary>
        public event EventHandler Completed;
        public HHScanEntry()
        {
            InitializeComponent();
            // Waits synchronously on the service's camera-scan setting while the control is
            // constructed.
            useCam = DependencyService.Get<IDependencyWebServicePortalData>().CameraScan().Result;
            HasCamera = DependencyService.Get<IDependencyWebServicePortalData>().HasCamera();
            // Either check on its own hides the button and collapses its size; a missing camera
            // also forces useCam false, so ScanProcess never calls the scanner.
            if(!HasCamera)
            {
                useCam = false;
                scanButton.IsVisible = false;
                scanButton.WidthRequest = 0;
                scanButton.HeightRequest = 0;
            }
            if (!useCam)
            {
                scanButton.IsVisible = false;
                scanButton.WidthRequest = 0;
                scanButton.HeightRequest = 0;
            }

            var content = this.Content;
            entry = this.customEntry;
            this.entry.TextChanged += this.OnTextChanged;
            this.BindingContextChanged += this.OnBindingContextChanged;
            this.Entry.Focused += this.OnEntryFocused;
            this.Entry.Unfocused += this.OnEntryFocused;
            this.scanButton.Clicked += this.OnScanButtonClicked;
            this.customEntry.Completed += this.OnCustomEntryCompleted;
            this.Padding = new Thickness(0);
        }

        /// <summary>
        /// When the user completes an empty entry, tries a scan and writes the result into it
        /// before raising Completed. BeginInvokeOnMainThread does not wait for its lambda, so the
        /// completion source lets this handler wait until that lambda has run.
        /// </summary>
        async void OnCustomEntryCompleted(object sender, EventArgs e)
        {
            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();

            // set the delay to be separate from the method that runs in the main thread
            await Task.Run(() =>
            {
                try
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        bool isEmpty = string.IsNullOrEmpty(Entry.Text);
                        if (isEmpty)
                        {
                            Entry myEntry = customEntry;
                            var testResults = await ScanProcess();
                            myEntry.Text = testResults;
                        }
                        // Reached after the scan has finished, or at once if the entry already
                        // held text; the bool itself is not read afterwards.
                        taskCompletionSource.SetResult(isEmpty);
                    });
                }

                catch (Exception exc)
                {
                    // Catches only errors raised while queuing the call; errors thrown inside the
                    // lambda occur later on the main thread.
                    taskCompletionSource.SetException(exc);
                }
            });
            await taskCompletionSource.Task;
            Completed?.Invoke(sender, e);
        }
        async void OnEntryCompleted(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Entry.Text))
                await ScanProcess();
        }

        async void OnScanButtonClicked(object sender, System.EventArgs e)
        {
            // Asks the current page for camera permission; if it is refused, the handler returns
            // without scanning or raising completion.
            bool isAllowedCam = await ((HHContentPage)((ILumberTrackApp)Application.Current).CurrentPage).IsAllowToUse<CameraPermission>(true);

            if (!isAllowedCam)
            {
                return;
            }
            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
            // set the delay to be separate from the method that runs in the main thread
            await Task.Run(() =>
            {
                try
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        bool isEmpty = string.IsNullOrEmpty(Entry.Text);
                        if (isEmpty)
                        {
                            Entry myEntry = customEntry;
                            var testResults = await ScanProcess();
                            myEntry.Text = testResults;
                        }
                        taskCompletionSource.SetResult(isEmpty);
                    });
                }

                catch (Exception exc)
                {
                    taskCompletionSource.SetException(exc);
                }
            });
            // SendCompleted raises customEntry.Completed, so OnCustomEntryCompleted runs next. If
            // the scan returned an empty string, the entry is still empty and that handler scans
            // once more before raising Completed.
            await taskCompletionSource.Task;
            ((IEntryController)customEntry).SendCompleted();
        }

        /// <summary>
        /// Returns the scanned code, or an empty string when useCam is false, in which case the
        /// scanner is never called. The scan runs on the main thread, and the completion source
        /// keeps the background task from returning before textVal is assigned.
        /// </summary>
        public Task<string> ScanProcess()
        {
            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
            return Task.Run(async () =>
            {
                var textVal = string.Empty;
                if (useCam)
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        textVal = await DependencyService.Get<IDependencyWebServicePortalData>().ScanCode();
                        taskCompletionSource.SetResult(true);
                    });
                else
                    taskCompletionSource.SetResult(false);
                await taskCompletionSource.Task;
                return textVal;

            });
        }


        #endregion
        #region Methods

        public void RequestFocus()
        {
            entry.Focus();
        }

        private void OnEntryFocused(object sender, FocusEventArgs e)
        {
            try
            {
                if ((e.IsFocused))
                {
                    this.CurrentColorFrame = Color.Transparent;
                    this.frame.OutlineColor = Color.Transparent;
                }
                else
                {
                    this.frame.OutlineColor = Color.Transparent;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Replaces the entry's context with a new TextContext whenever the current one is not a
        /// TextContext. Otherwise it replaces it only when the entry's text differs from the new
        /// value. Example: entry text "A" with new "A" keeps the context, while new "B" replaces
        /// it. A null entry text counts as different, and a null context yields TextContext(null).
        /// </summary>
        private void SetBindingContext(object context)
        {
            var newTextValue = context?.ToString();
            if (!(entry.BindingContext is TextContext))
            {
                entry.BindingContext = new TextContext(newTextValue);
            }
            else
            {
                if (!(entry.Text?.Equals(newTextValue) ?? false))
                {
                    entry.BindingContext = new TextContext(newTextValue);
                }
            }
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            this.SetBindingContext(this.Text);
        }
        #endregion

        #region Properties
        // Read by the platform renderer: whether focus opens the soft keyboard.
        public bool HasSoftInput { get; set; } = true;
        public Keyboard Keyboard
        {
            set
            {
                entry.Keyboard = value;
            }
        }
        public bool IsPassword
        {
            set
            {
                this.entry.IsPassword = value;
            }
        }

        /// <summary>
        /// Writes and raises a change only when the value actually differs, so OnPropertyChanged
        /// resynchronises the entry once per real change.
        /// </summary>
        public String Text
        {
            get { return (String)GetValue(TextProperty); }
            set
            {
                if (this.Text != value)
                {
                    base.SetValue(TextProperty, value);
                    this.OnPropertyChanged();
                }
            }
        }
        public static BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(HHScanEntry), String.Empty, BindingMode.TwoWay);

        public String FontSize
        {
            get { return (String)GetValue(FontSizeProperty); }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }
        public static BindableProperty FontSizeProperty =
            BindableProperty.Create("FontSize", typeof(string), typeof(HHScanEntry), String.Empty, BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((HHScanEntry)bindable).FontSize = newValue?.ToString();
            });

        // A message about the value entered, shown to the user when set.
        string error;
        public string Error
        {
            get => error;
            // Stores the value and shows it in a message box; a null or empty value is stored
            // without any message.
            set { error = value; if (!string.IsNullOrEmpty(value)) MessageBox.Show(value); }
        }

        public Entry Entry
        {
            get
            {
                return this.entry;
            }
            set
            {
                this.entry = value;
            }
        }

        /// <summary>
        /// Copies user edits into Text only while the entry is enabled and the two differ. Example:
        /// Text "" with typed "12" sets the context and Text to "12", and OnPropertyChanged then
        /// finds them equal.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (entry.IsEnabled && this.Text != entry.Text)
            {
                this.SetBindingContext(e.NewTextValue);

                this.Text = entry.Text;
            }
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == TextProperty.PropertyName)
            {
                // Detaching the handler during the update stops the context change from
                // re-entering OnTextChanged and writing back into Text.
                this.entry.TextChanged -= this.OnTextChanged;

                this.SetBindingContext(this.Text);

                this.entry.TextChanged += this.OnTextChanged;
            }
        }

        /// <summary>
        /// Each change is forwarded to the inner entry's placeholder.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create("Placeholder", typeof(string), typeof(HHScanEntry), String.Empty, BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((HHScanEntry)bindable).Entry.Placeholder = newValue?.ToString();
            });
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        /// <summary>
        /// Write-only trigger: assigning any value, true or false, raises Completed with the inner
        /// entry as sender.
        /// </summary>
        public bool IsCompleted
        {
            set
            {
                if (Completed != null)
                    Completed(this.Entry, EventArgs.Empty);
            }
        }

        public static BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(Command), typeof(HHScanEntry), null, BindingMode.OneWay);

        public Command Command
        {
            get { return (Command)base.GetValue(CommandProperty); }
            set { base.SetValue(CommandProperty, value); }
        }

        public static BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(HHScanEntry), null, BindingMode.OneWay);

        public object CommandParameter
        {
            get { return base.GetValue(CommandParameterProperty); }
            set { base.SetValue(CommandParameterProperty, value); }
        }
        #endregion


    }


}
