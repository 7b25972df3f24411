/*
 * A header search control that passes typed or camera-scanned text to a view model's search or
 * cancel delegates. The constructor reads the application type and camera settings, and hides the
 * scan button when there is no camera or camera scanning is off. Three inputs lead into
 * ProcessTagNum: the scan button, the entry's Completed event and the search button. Each of them
 * shows an "Invalid Format" alert instead when the entry's validator behavior reports invalid text
 * and the session is offline. The SearchText field holds the text captured at the start of each
 * action, so the entry can be refilled if it was cleared in between.
 */
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Behaviors;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI.Utils;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HHHeaderSearchBar : Grid, INotifyPropertyChanged
    {
        /// <summary>
        /// Backs Keyboard; the setter also keeps a copy in the keyboard field and raises a property
        /// change.
        /// </summary>
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(HHHeaderSearchBar));

        Keyboard keyboard;
        bool isComplete = false;
        /// <summary>
        /// Set once in the constructor from the application's settings; only Tablet enables the
        /// scan-when-empty paths in the scan and completion handlers.
        /// </summary>
        private ApplicationType AppType;
        /// <summary>
        /// Forced to false when no camera is present; ScanProcess only calls the scanner while this
        /// is true.
        /// </summary>
        bool useCam = false;
        bool HasCamera = false;

        public event EventHandler<bool> Completed;

        /// <summary>
        /// Re-raised from the inner entry's Close event with the same bool value.
        /// </summary>
        public event EventHandler<bool> Close;

        public Keyboard Keyboard
        {
            get
            {
                return (Keyboard)GetValue(KeyboardProperty);
            }
            set
            {
                SetValue(KeyboardProperty, value);
                keyboard = value;
                this.OnPropertyChanged(nameof(Keyboard));
            }
        }

        /// <summary>
        /// Read straight from the inner search entry's state.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return SearchEntry.IsComplete;
            }
        }

        public bool IsClosed
        {
            get
            {
                return SearchEntry.IsClosed;
            }
        }

        /// <summary>
        /// The BindingContext cast to the view model type; ProcessTagNum dereferences it, so a view
        /// model must be set before any search action runs.
        /// </summary>
        public HHHeaderSearchBarViewModel ViewModel
        {
            get
            {
                return (HHHeaderSearchBarViewModel)this.BindingContext;
            }
            set
            {
                this.BindingContext = value;
            }
        }

        /// <summary>
        /// Snapshot of the entry text taken when a search action starts; ProcessTagNum writes it
        /// back into the entry if the entry has been emptied since.
        /// </summary>
        private string SearchText = string.Empty;

        public HHHeaderSearchBar()
        {
            InitializeComponent();
            
            // Application.Current must implement ILumberTrackApp or this cast throws.
            AppType = ((ILumberTrackApp)Application.Current).SettingsType;

            // .Result blocks the constructor until the camera-scan setting is returned.
            useCam = DependencyService.Get<IDependencyWebServicePortalData>().CameraScan().Result;
            HasCamera = DependencyService.Get<IDependencyWebServicePortalData>().HasCamera();

            // Either check hides the scan button and collapses its width; a missing camera also
            // clears useCam.
            if (!HasCamera)
            {
                useCam = false;
                this.scanButton.IsVisible = false;
                this.scanButton.WidthRequest = 0;
            }

            if (!useCam)
            {
                this.scanButton.IsVisible = false;
                this.scanButton.WidthRequest = 0;
            }

            // Focusing the grid passes focus on to the entry.
            Focused += new EventHandler<FocusEventArgs>(Grid_Focused);
            SearchEntry.Completed += HHHeaderSearchBar_Completed;
            SearchEntry.Close += SearchEntry_Close;

            scanButton.Clicked += ScanButton_Clicked;
        }

        /// <summary>
        /// The argument becomes the scan button's visibility and is forced to false when there is
        /// no camera or scanning is disabled; for example, camera present, scanning on and false
        /// passed gives a hidden button.
        /// </summary>
        public HHHeaderSearchBar(bool HideScanCam) : this()
        {
            if (!HasCamera || !useCam)
                HideScanCam = false;

            this.scanButton.IsVisible = HideScanCam;
        }

        private async void ScanButton_Clicked(object sender, EventArgs e)
        {
            // Finds the first tag character validator attached to the entry, if there is one.
            var validator = SearchEntry.Behaviors?.Where(w => w is HHIconEntryTagCharacterValidatorBehavior).FirstOrDefault() as HHIconEntryTagCharacterValidatorBehavior;
            var IsConnected = ((LumberTrackApplication)Application.Current).Session.IsConnected;
            // Invalid text is only rejected while offline; when the session is connected, it still
            // goes on to processing.
            if (validator != null && !validator.IsValid && IsConnected == false)
            {
                // ErrorStop chooses between an error sound with a platform alert and the app's own
                // message box.
                if (((LumberTrackApplication)Application.Current).Session.ErrorStop)
                {
                    SoundPlayer.PlayError();
                    await Application.Current.MainPage.DisplayAlert("LumberTrack Picking", "Invalid Format", "OK");
                }
                else
                {
                    await MessageBox.Alert("Invalid Format", false, false, true);
                }
            }
            else
            {
                this.SearchText = SearchEntry.Text;
                if (this.AppType == ApplicationType.Tablet)
                {
                    // The completion source lets this handler wait until the queued main-thread
                    // work, including any scan, has finished before the text is processed.
                    var taskCompletionSource = new TaskCompletionSource<bool>();
                    await Task.Run(() =>
                    {
                        try
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // Only an empty entry triggers a scan, and the scanned text is
                                // written into the entry.
                                var task = string.IsNullOrEmpty(SearchEntry.Text);
                                if (task)
                                {
                                    var searchBar = SearchEntry;
                                    searchBar.Text = await ScanProcess();
                                }
                                taskCompletionSource.SetResult(task);
                            });
                        }
                        catch (Exception taskException)
                        {
                            taskCompletionSource.SetException(taskException);
                        }
                    });

                    await taskCompletionSource.Task;
                }
                // Passing false means an empty entry does not invoke the cancel delegate.
                this.ProcessTagNum(false);
            }
        }

        private void SearchEntry_Close(object sender, bool e)
        {
            Close?.Invoke(this, e);
        }

        /// <summary>
        /// Runs the platform scan on the main thread, then returns the captured text once the
        /// completion source is signalled.
        /// </summary>
        public Task<string> ScanProcess()
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();

            return Task.Run(async () =>
            {
                var textVal = string.Empty;
                if (useCam)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        textVal = await DependencyService.Get<IDependencyWebServicePortalData>().ScanCode();
                        taskCompletionSource.SetResult(true);
                    });
                }
                await taskCompletionSource.Task;
                return textVal;
            });
        }

        /// <summary>
        /// Same flow as the scan button, but the tablet scan only runs while the scan button is
        /// visible, and emptiness is tested on the SearchText snapshot just taken.
        /// </summary>
        private async void HHHeaderSearchBar_Completed(object sender, bool e)
        {
            var IsConnected = ((LumberTrackApplication)Application.Current).Session.IsConnected;
            var searchBar = SearchEntry.Behaviors?.Where(w => w is HHIconEntryTagCharacterValidatorBehavior).FirstOrDefault() as HHIconEntryTagCharacterValidatorBehavior;
            if (searchBar != null && !(bool)(searchBar?.IsValid) && searchBar.IsValid == false && IsConnected == false)
            {
                if (((LumberTrackApplication)Application.Current).Session.ErrorStop)
                {
                    SoundPlayer.PlayError();
                    await Application.Current.MainPage.DisplayAlert("LumberTrack Picking", "Invalid Format", "OK");
                }
                else
                {
                    await MessageBox.Alert("Invalid Format", false, false, true);
                }
            }
            else
            {
                this.SearchText = SearchEntry.Text;
                if (this.AppType == ApplicationType.Tablet && this.scanButton.IsVisible)
                {
                    var taskCompletionSource = new TaskCompletionSource<bool>();
                    await Task.Run(() =>
                    {
                        try
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                var isEmpty = string.IsNullOrEmpty(this.SearchText);
                                if (isEmpty)
                                {
                                    ((CustomSearchBar)SearchEntry).Text = await ScanProcess();
                                }
                                taskCompletionSource.SetResult(isEmpty);
                            });
                        }
                        catch (Exception taskException)
                        {
                            taskCompletionSource.SetException(taskException);
                        }
                    });

                    await taskCompletionSource.Task;
                }
                this.ProcessTagNum(false);
            }
        }
        
        /// <summary>
        /// Chains through the bool constructor, so by default the scan button is shown whenever a
        /// camera is present and scanning is enabled.
        /// </summary>
        public HHHeaderSearchBar(HHHeaderSearchBarViewModel viewModel, bool showScanCam = true) : this(showScanCam)
        {
            this.ViewModel = viewModel;
        }
        private async void SearchButtonClicked(object sender, EventArgs e)
        {
            var button = (HHButton)sender;

            // The button label is trimmed and upper-cased so that a button reading "Close" skips
            // validation; a null label leaves text null.
            var text = button.Text?.Trim()?.ToUpper();
            var IsConnected = ((LumberTrackApplication)Application.Current).Session.IsConnected;
            var searchBar = SearchEntry.Behaviors?.Where(w => w is HHIconEntryTagCharacterValidatorBehavior).FirstOrDefault() as HHIconEntryTagCharacterValidatorBehavior;
            if (searchBar != null && !(bool)(searchBar?.IsValid) && text != "CLOSE" && IsConnected == false)
            {
                if (((LumberTrackApplication)Application.Current).Session.ErrorStop)
                {
                    SoundPlayer.PlayError();
                    await Application.Current.MainPage.DisplayAlert("LumberTrack Picking", "Invalid Format", "OK");
                }
                else
                {
                    await MessageBox.Alert("Invalid Format", false, false, true);
                }
            }
            else
            {
                this.SearchText = SearchEntry.Text;
                // Passing true lets an empty entry invoke the cancel delegate.
                this.ProcessTagNum(true);
            }
        }
        /// <summary>
        /// If both the entry and the snapshot are empty, nothing happens unless the call came from
        /// a click, which cancels. Otherwise the entry is refilled from the snapshot and non-empty
        /// text is copied into the view model, which then searches or cancels. Example: entry ""
        /// and snapshot "A12" put "A12" in the entry and the view model, then invoke the search
        /// delegate.
        /// </summary>
        void ProcessTagNum(bool isClicked)
        {
            if (string.IsNullOrEmpty(SearchEntry.Text) && string.IsNullOrEmpty(this.SearchText))
            {
                if (isClicked) ViewModel.OnCancelDelegate?.Invoke();
            }
            else
            {
                if (string.IsNullOrEmpty(SearchEntry.Text))
                {
                    SearchEntry.Text = this.SearchText;
                }

                if (!string.IsNullOrEmpty(SearchEntry.Text))
                {
                    ViewModel.SearchText = SearchEntry.Text;
                }
                // Cancel runs if the view model's text is still empty after the copy.
                if (string.IsNullOrEmpty(ViewModel.SearchText))
                {
                    ViewModel.OnCancelDelegate?.Invoke();
                }
                else
                {
                    ViewModel.OnSearchDelegate?.Invoke();
                    // Focus goes back to the entry so the next value can be entered.
                    SearchEntry.Focus();
                }
            }
        }

        private void Grid_Focused(object sender, FocusEventArgs e)
        {
            SearchEntry.Focus();
        }
        /// <summary>
        /// Only refocuses the entry; its text is left in place.
        /// </summary>
        public void Reset()
        {
            SearchEntry.Focus();
        }
        public void Hide() => IsVisible = false;
    }
}
