/*
 * Hosts the Xamarin.Forms picking app on Android. At creation it registers an XLabs resolver if
 * none is set and connects the local database. When the stored schema version does not match, it
 * compacts, backs up and upgrades the database before loading the Forms App. The App's message and
 * prompt events are shown as native AlertDialogs, and prompts get an EditText for input. Back and
 * options-item presses go first to the current HHContentPage's OnBackPress; back handling then
 * closes an open dialog, pops the navigation stack, or moves the task to the background at the
 * root page.
 */
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Brironix.LumberTrack.Common.Android;
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Text.Method;
using Android.Text;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.Utils;
using Android.Hardware;
using Xamarin.Forms.Internals;

namespace Brironix.LumberTrack.Picking.Android
{
    [global::Android.App.Activity(Theme = "@style/Theme.LumbertrackPicking", Icon = "@drawable/empty",
        ConfigurationChanges =
            ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.UiMode | ConfigChanges.SmallestScreenSize,
        ResizeableActivity = true)]
    public class MainActivity : BaseActivity
    {
        /// <summary>
        /// Both fields are assigned only in OnBackPressed from Application.Current. BackPress reads
        /// mainPage, so it relies on OnBackPressed having run first.
        /// </summary>
        App application;
        MasterDetailPage mainPage;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Brironix.LumberTrack.Common.Android.Data.IDatabaseConfig config = new DatabaseInfo(this.Assets);

            // The device, its display and a font manager built from that display are registered
            // only when no resolver exists, so a re-created activity keeps the first container.
            if (!XLabs.Ioc.Resolver.IsSet)
            {
                XLabs.Ioc.SimpleContainer baseContainer = new XLabs.Ioc.SimpleContainer();
                baseContainer.Register(t => XLabs.Platform.Device.AndroidDevice.CurrentDevice)
                    .Register(t => t.Resolve<XLabs.Platform.Device.IDevice>().Display)
                    .Register<XLabs.Forms.Services.IFontManager>(t =>
                    new XLabs.Forms.Services.FontManager(t.Resolve<XLabs.Platform.Device.IDisplay>()));
                XLabs.Ioc.Resolver.SetResolver(baseContainer.GetResolver());
            }

            // Both keep these defaults unless the schema version check fails.
            string newBakName = null;
            bool databaseUpgraded = false;
            // If Connect returns false, the version check and UI scheme load are skipped, but
            // Forms still starts.
            if (Brironix.LumberTrack.Common.Android.Data.LocalData.Connect(config))
            {
                if (!Brironix.LumberTrack.Common.Android.Data.LocalData.CheckDBVersion(ApplicationStrings.SchemaVersion))
                {
                    // The database is disconnected before compacting and backing up, then
                    // reconnected so the upgrader works on an open connection. The backup name is
                    // kept for the startup message.
                    Brironix.LumberTrack.Common.Android.Data.LocalData.Disconnect();
                    Brironix.LumberTrack.Common.Android.Data.LocalData.CompactDB();
                    newBakName = Brironix.LumberTrack.Common.Android.Data.LocalData.Backup();
                    Brironix.LumberTrack.Common.Android.Data.LocalData.Connect(config);
                    Brironix.LumberTrack.Common.Android.Data.LocalData.UpgradeDatabase(new SchemaUpgrader());
                    databaseUpgraded = true;
                }
                Brironix.LumberTrack.Common.Android.Data.Global.GetUIScheme();
            }

            global::Xamarin.Forms.Forms.Init(this, bundle);

            App application = new App();
            application.MessageShowed += OnMessageShowed;
            application.PromptDisplayed += OnPromptDisplayed;
            LoadApplication(application);

            if (databaseUpgraded)
            {
                // The upgrade message is shown once the application and its main page exist.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(string.Format("The current handheld database has been upgraded to the new application version.\nA backup has been saved as {0}", newBakName), "EndTally Startup",
                        MessageBoxButtons.OK, Xamarin.Forms.Application.Current.MainPage);
                });
            }
        }
        /// <summary>
        /// Returns false rather than throwing when Device.Flags is null.
        /// </summary>
        static bool IsFlagSet(string flagName) => Device.Flags != null && Device.Flags.Contains(flagName);

        /// <summary>
        /// Builds a native text-entry dialog for a Forms prompt and completes it through
        /// arguments.SetResult. It passes the text on accept or Enter and null on cancel.
        /// </summary>
        void OnPromptDisplayed(object sender, Brironix.LumberTrack.Common.Utils.MessageEventArgs e)
        {
            var arguments = e.PromptArguments;
            var alertDialog = new AlertDialog.Builder(this)
                .Create();
            alertDialog.SetTitle(arguments.Title);
            alertDialog.SetMessage(arguments.Message);
            FrameLayout promptContainer = new FrameLayout(this);
            var editText = new EditText(this)
            {
                Hint = arguments.Placeholder,
                Text = arguments.InitialValue
            };

            editText.EditorAction += (s, el) =>
            {
                // Continues only for an Enter key-down event or the IME Done action; any other
                // editor action returns early.
                if ((!(el.Event?.Action == KeyEventActions.Down) || el.Event?.KeyCode != Keycode.Enter) &&
                    el.ActionId != ImeAction.Done) return;

                // On Enter, empty text leaves the dialog open. The accept button instead passes
                // whatever text is present, including an empty string.
                if (!string.IsNullOrEmpty(editText.Text))
                {
                    arguments.SetResult(editText.Text);
                    alertDialog.Dismiss();
                }
            };
            // The margins are 22 density-independent pixels converted to pixels; at density 2.0
            // each becomes 44 pixels.
            var layoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent)
            {
                LeftMargin = (int)(22 * Resources.DisplayMetrics.Density),
                RightMargin = (int)(22 * Resources.DisplayMetrics.Density)
            };
            editText.LayoutParameters = layoutParams;
            editText.InputType = arguments.Keyboard.ToInputType();

            // The numeric key listener is built from the InputType assigned just above, so that
            // assignment must come first.
            if (arguments.Keyboard == Keyboard.Numeric)
            {
                editText.KeyListener = LocalizedDigitsKeyListener.Create(editText.InputType);
            }
            // A value of -1 means no limit. Otherwise a length filter caps input, so MaxLength 10
            // stops typing at ten characters.
            if (arguments.MaxLength > -1)
            {
                editText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(arguments.MaxLength) });
            }

            promptContainer.AddView(editText);

            alertDialog.SetView(promptContainer);
            alertDialog.SetButton((int)DialogButtonType.Positive, arguments.Accept, delegate
            {
                arguments.SetResult(editText.Text);
            });

            alertDialog.SetButton((int)DialogButtonType.Negative, arguments.Cancel, delegate
            {
                arguments.SetResult(null);
            });

            // Asks for the soft keyboard when the dialog window appears; after Show, focus moves
            // to the text field so typing can start at once.
            alertDialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            alertDialog.Show();
            editText.RequestFocus();
        }

        /// <summary>
        /// Shows a message as an OK-only dialog. The OK handler is empty, so dismissing the dialog
        /// is the only effect.
        /// </summary>
        void OnMessageShowed(object sender, Brironix.LumberTrack.Common.Utils.MessageEventArgs e)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetMessage(e.Message)
                .SetTitle(e.Title)
                    .SetPositiveButton("OK", OnPositiveButtonClicked);
            AlertDialog alertDialog = alert.Create();
            // Lets hardware keys drive the dialog: D-pad presses focus the OK button and Enter
            // confirms.
            alertDialog.SetOnKeyListener(new DialogListener(alertDialog, OnPositiveButtonClicked));

            // Outside touch mode, focus moves to the message text and the OK button is made
            // unfocusable, so an Enter press cannot dismiss at once. DialogListener makes the
            // button focusable again on the first D-pad press.
            alertDialog.ShowEvent += (s, ev) =>
            {
                var okButton = alertDialog.FindViewById(global::Android.Resource.Id.Button1);
                if (!okButton.IsInTouchMode)
                {
                    var content = alertDialog.FindViewById((int)global::Android.Resource.Id.Message);
                    okButton.Focusable = false;
                    content.Focusable = true;

                    content.RequestFocus();
                }
            };


            alertDialog.Show();
        }


        /// <summary>
        /// Empty callback used for the OK button and by DialogListener, so closing the dialog is
        /// its only effect.
        /// </summary>
        public void OnPositiveButtonClicked(object sender, DialogClickEventArgs e)
        {
        }

        /// <summary>
        /// The casts assume MainPage is a MasterDetailPage whose Detail is a NavigationPage; any
        /// other layout throws. The page's OnBackPress is awaited before deciding what back does.
        /// </summary>
        public override async void OnBackPressed()
        {
            application = (App)Xamarin.Forms.Application.Current;
            mainPage = (MasterDetailPage)application.MainPage;
            NavigationPage nav = (NavigationPage)mainPage.Detail;
            var contentPage = nav.CurrentPage as Brironix.LumberTrack.Common.UI.Pages.HHContentPage;
            if (contentPage != null)
                await contentPage.OnBackPress();

            // After the page's own handler runs, an open dialog is popped instead of navigating. A
            // ContentPage that is not an HHContentPage goes straight to BackPress, and other page
            // types are ignored.
            if (contentPage != null)
            {
                if (contentPage.IsDialogOpen)
                {
                    await contentPage.PopDialogAsync();
                }
                else
                {
                    BackPress();
                }
            }
            else if (nav.CurrentPage is ContentPage)
            {
                BackPress();
            }
        }

        /// <summary>
        /// With more than one page on the detail stack, the base activity's back handling runs. At
        /// the root page the task is moved to the background instead of finishing the activity.
        /// </summary>
        public void BackPress()
        {
            if (((NavigationPage)mainPage.Detail).Navigation.NavigationStack.Count > 1)
            {
                base.OnBackPressed();
            }
            else
            {
                this.MoveTaskToBack(true);
            }
        }

        /// <summary>
        /// For any menu item, the current HHContentPage's OnBackPress is queued on the main thread
        /// without being awaited, and the base result is returned right away.
        /// </summary>
        public override bool OnOptionsItemSelected(global::Android.Views.IMenuItem item)
        {
            var app = (App)Xamarin.Forms.Application.Current;
            var mainPage = (MasterDetailPage)app.MainPage;
            var detailPage = mainPage.Detail;
            NavigationPage nav = (NavigationPage)mainPage.Detail;
            var contentPage = nav.CurrentPage as Brironix.LumberTrack.Common.UI.Pages.HHContentPage;

            if (contentPage != null)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    await contentPage.OnBackPress();
                });
            }


            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Key listener for message dialogs. The first D-pad up, down, down-left or down-right
        /// press makes the OK button focusable and focuses it. After that, Enter or numpad Enter
        /// invokes the handler with button 0 and dismisses the dialog.
        /// </summary>
        class DialogListener : Java.Lang.Object, IDialogInterfaceOnKeyListener
        {
            private AlertDialog alertDialog;
            private EventHandler<DialogClickEventArgs> eventHandler;

            public DialogListener(AlertDialog alertDialog, EventHandler<DialogClickEventArgs> eventHandler)
            {
                this.alertDialog = alertDialog;
                this.eventHandler = eventHandler;
            }

            /// <summary>
            /// Cleared after the first qualifying D-pad press, so focus is handed to the button
            /// only once per dialog.
            /// </summary>
            bool firstTime = true;

            public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
            {
                try
                {
                    var content = alertDialog.FindViewById(global::Android.Resource.Id.Button1);
                    if (firstTime)
                    {
                        if (keyCode == Keycode.DpadDown || keyCode == Keycode.DpadUp || keyCode == Keycode.DpadDownLeft || keyCode == Keycode.DpadDownRight)
                        {
                            content.Focusable = true;
                            content.RequestFocus();
                            firstTime = false;
                        }
                    }
                    // In touch mode the ShowEvent handler leaves the button focusable, so Enter
                    // works immediately without a D-pad press.
                    if (content.Focusable)
                    {
                        if (keyCode == Keycode.Enter || keyCode == Keycode.NumpadEnter)
                        {
                            eventHandler?.Invoke(this, new DialogClickEventArgs(0));

                            dialog.Dismiss();
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Returns true for every key, even after a swallowed exception, so the dialog
                // consumes all key events, Back included.
                return true;
            }
        }
    }
}
