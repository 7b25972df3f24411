/*
 * A base page that moves the Layout a subclass sets as Content into a shared AbsoluteLayout, so
 * that a loading overlay, a snackbar strip at the bottom and dialog layers can be stacked above
 * it. The constructor builds these overlay views and creates one permission object for each
 * IPermissionRequest<T> interface the page's runtime type implements. OnParentSet then swaps the
 * content into the absolute layout. Processing, dialog and snackbar changes all run their UI work
 * on the main thread, and the awaitable ones complete only after that queued work has run.
 * IsDialogOpen tracks whether a dialog layer is showing, and SetProcessingAsync and ValidateScreen
 * both check it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    public class HHContentPage : ContentPage, IContent, IContentPDF, IPermissionRequest<CameraPermission>
    {
        #region Members
        /// <summary>
        /// Initialized from an application resource when the type is first used, so
        /// Application.Current and this resource key must exist by then; a missing key throws
        /// during type initialization.
        /// </summary>
        private static Color OVERLAY_CONTENT_COLOR = Color.FromHex(Application.Current.Resources["str-CepicorAqua"].ToString());
        private static Thickness OVERLAY_CONTENT_PADDING = new Thickness(30, 30, 30, 30);
        /// <summary>
        /// Starting scale for the loading content and for alert dialogs as they grow to 1. It is
        /// also the scale they shrink back to when hidden or popped.
        /// </summary>
        private const double INITIAL_ANIMATION_SCALE = 0.8;
        private const double INITIAL_ANIMATION_OPACITY = 1;
        /// <summary>
        /// Base animation time in milliseconds. Alerts use 1.5 times this (150 ms) and header-style
        /// dialogs use 4 times (400 ms).
        /// </summary>
        private const int OVERLAY_ANIMATION_TIME = 100;
        private const double OPACITY = 1;
        /// <summary>
        /// Registered with ContentPage as its owner type. IsProcessing reads this value, and both
        /// processing setters write it only after the overlay has been updated.
        /// </summary>
        public static BindableProperty ProcessingProperty = BindableProperty.Create("Processing", typeof(bool), typeof(ContentPage), default(bool), BindingMode.OneWay);
        public bool IsValid { get; set; } = true;
        public event EventHandler<string> KeyPressedOnContent;
        /// <summary>
        /// Each handler receives the same completion source, and ValidateScreen awaits its task for
        /// the result. If no handler ever sets a result, ValidateScreen never returns.
        /// </summary>
        public event EventHandler<TaskCompletionSource<bool>> OnValidation;
        /// <summary>
        /// Raised by PopDialogAsync after the dialog layer is removed and before IsDialogOpen is
        /// cleared, so handlers still see the dialog as open.
        /// </summary>
        public event EventHandler DialogPopped;
        public List<IParameter> Parameters { get; set; }
        public bool HasAllPermissionsAllowed { get; private set; }

        /// <summary>
        /// Backing value that both processing setters compare against, so a request for the current
        /// state does nothing.
        /// </summary>
        private bool isProcessing;

        private Label messageLabel;
        private StackLayout loadingLayout;
        protected AbsoluteLayout absoluteLayout;
        /// <summary>
        /// Full-page layer that holds the framed loading layout. It is only visible while
        /// processing.
        /// </summary>
        private ContentView overlayView;

        /// <summary>
        /// Layer of the most recently pushed dialog. Each push replaces this reference, so
        /// PopDialogAsync can only remove the latest layer.
        /// </summary>
        private ContentView transparentContentView;
        /// <summary>
        /// Bottom-anchored snackbar host that ignores input. DisplaySnackbarXaml creates its Label
        /// the first time it runs.
        /// </summary>
        private ContentView overlayViewMessage;
        private ActivityIndicator loadingSpinner;
        /// <summary>
        /// Toolbar items taken off the page while the spinner is active, kept so they can be put
        /// back afterwards.
        /// </summary>
        private List<ToolbarItem> toolbarItems;
        /// <summary>
        /// Validation delegate from the last call to ValidateScreen(Func&lt;bool&gt;). The
        /// parameterless overload reuses it.
        /// </summary>
        private Func<bool> validation;
        /// <summary>
        /// Element given to ValidationSubscription, kept so OnDisappearing unhooks the same
        /// element.
        /// </summary>
        private VisualElement element;
        /// <summary>
        /// One instance for each IPermissionRequest&lt;T&gt; that the runtime type implements;
        /// CreatePermissions fills it.
        /// </summary>
        private IList<IPermission> permission;

        public bool IsKeySenderBlocked { get; set; }

        /// <summary>
        /// Direction carried by the "FocuserIndexChangedEvent" message to move a simulated focus
        /// across FakeFocuserContent.
        /// </summary>
        public enum FakeFocuserAction
        {
            ToLeft,
            ToRight
        }

        /// <summary>
        /// The getter reads the bindable property at once, but the setter only queues its work on
        /// the main thread. Reading straight after a set can therefore still return the old value.
        /// </summary>
        public bool IsProcessing
        {
            get
            {
                return (bool)GetValue(ProcessingProperty);
            }
            set
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Because the check uses the backing field, setting the same value again does
                    // not restart the overlay animation.
                    if (isProcessing != value)
                    {
                        LoadingSpinner(value);
                        isProcessing = value;
                        SetValue(ProcessingProperty, value);
                    }
                });
            }
        }

        /// <summary>
        /// Task.Run unwraps the completion task returned by its lambda, so the returned task ends
        /// only after the main-thread block has run. Unlike the IsProcessing setter, this does
        /// nothing while a dialog is open, but it still completes.
        /// </summary>
        public Task SetProcessingAsync(bool value = true)
        {
            var completion = new TaskCompletionSource<bool>();
            return Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (isProcessing != value && !IsDialogOpen)
                    {
                        await LoadSpinnerAsync(value);

                        isProcessing = value;
                        SetValue(ProcessingProperty, value);
                    }
                    // The result is set whether or not anything changed, so awaiting callers
                    // always resume.
                    completion.SetResult(true);
                });
                return completion.Task;
            });
        }

        public bool IsDirty { get; set; }
        public bool IsDialogOpen { get; private set; }

        /// <summary>
        /// Last valid index of FakeFocuserContent. For example, three views give 2, an empty list
        /// gives -1, and a null list gives 0.
        /// </summary>
        protected virtual int MaxFocuserIndex
        {
            get
            {
                return FakeFocuserContent?.Count - 1 ?? 0;
            }
        }

        protected virtual int FocuserIndex { get; set; }

        /// <summary>
        /// Subclasses supply the views the focuser moves between. The base returns null.
        /// </summary>
        protected virtual IList<View> FakeFocuserContent { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Permissions are discovered first, then the overlay views are built. They are not yet
        /// attached to the page; PrepareBaseLayout later places the page content beneath them.
        /// </summary>
        public HHContentPage() : base()
        {
            CreatePermissions();
            toolbarItems = new List<ToolbarItem>();
            Style = new Style(typeof(ContentPage));

            loadingSpinner = new ActivityIndicator()
            {
                IsVisible = false,
                IsRunning = false,
                Color = Color.Black
            };

            loadingSpinner.HorizontalOptions = LayoutOptions.CenterAndExpand;
            loadingSpinner.VerticalOptions = LayoutOptions.Center;

            loadingLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = OVERLAY_CONTENT_COLOR,
                Opacity = OPACITY,
                Padding = new Thickness(50, 25, 50, 25)
            };

            loadingLayout.Children.Add(loadingSpinner);
            loadingLayout.Children.Add(new Label
            {
                Text = "Loading...",
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });

            var messageFrame = new Frame()
            {
                Content = loadingLayout,
                HasShadow = true,
                OutlineColor = Color.FromHex("#C0F0F0F0"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Black,
                Opacity = OPACITY
            };

            // Hidden until LoadingSpinner shows it. Its frame wraps loadingLayout, which holds the
            // spinner and its label.
            overlayView = new ContentView()
            {
                IsVisible = false,
                BackgroundColor = Color.FromHex("#59EEF2F5"),
                Padding = new Thickness(50, 0, 50, 0),
                Content = messageFrame
            };

            overlayViewMessage = new ContentView()
            {
                IsVisible = false,
                InputTransparent = true
            };

            // Proportional bounds of (0,0,1,1) with all flags make the overlay fill the whole
            // absolute layout.
            AbsoluteLayout.SetLayoutBounds(overlayView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlayView, AbsoluteLayoutFlags.All);

            // Proportional position (0.5, 1.0) centers the host horizontally on the bottom edge.
            // The width is proportional at full width and the height sizes to the content.
            AbsoluteLayout.SetLayoutBounds(overlayViewMessage, new Rectangle(0.5, 1.0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(overlayViewMessage, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            // The overlay is added before the snackbar host so the snackbar draws above it.
            // PrepareBaseLayout later inserts the page content at index 0, below both.
            var newAbsoluteLayout = new AbsoluteLayout();
            newAbsoluteLayout.Children.Add(overlayView);
            newAbsoluteLayout.Children.Add(overlayViewMessage);
            absoluteLayout = newAbsoluteLayout;

            // Binds ProcessingProperty two-way to a property named Processing on the
            // BindingContext, so a view model can drive or observe the processing state.
            this.SetBinding(ProcessingProperty, ProcessingProperty.PropertyName, mode: BindingMode.TwoWay);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Saves and removes the page's toolbar items while the spinner is shown;
        /// InactiveLoadingSpinner restores them and hides the overlay.
        /// </summary>
        private void ActiveLoadingSpinner()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Clearing first keeps a second activation from saving the same items twice.
                toolbarItems.Clear();
                toolbarItems.AddRange(ToolbarItems);
                ToolbarItems.Clear();

                overlayView.IsVisible = true;
                loadingSpinner.IsVisible = true;
                loadingSpinner.IsRunning = true;
            });
        }

        private void InactiveLoadingSpinner()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Restores the saved items without clearing the saved list; the next activation
                // clears it.
                foreach (ToolbarItem toolbarItem in toolbarItems)
                    ToolbarItems.Add(toolbarItem);

                loadingSpinner.IsRunning = false;
                loadingSpinner.IsVisible = false;
                overlayView.IsVisible = false;
            });
        }

        /// <summary>
        /// Must run on the main thread, and both callers arrange that. When showing, it starts the
        /// content at scale 0.8 and opacity 0 so AnimateOverlayContent can grow and fade it in.
        /// </summary>
        private void LoadingSpinner(bool value)
        {
            // Puts the loading layout back as the overlay's content before the overlay is shown or
            // hidden.
            overlayView.Content = loadingLayout;
            overlayView.Content.Scale = value ? INITIAL_ANIMATION_SCALE : 1;
            overlayView.Content.Opacity = value ? 0 : 1;
            overlayView.IsVisible = value;
            loadingSpinner.IsRunning = value;
            loadingSpinner.IsVisible = value;
            ShowBusyContent(value);
        }

        /// <summary>
        /// Default validation that always succeeds. Subclasses override it with real checks.
        /// </summary>
        public virtual Task<bool> ValidateScreenAsync()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Uses the same unwrap pattern: the task ends once LoadingSpinner has run on the main
        /// thread. The animations it starts are not awaited.
        /// </summary>
        private Task LoadSpinnerAsync(bool value)
        {
            var completion = new TaskCompletionSource<bool>();
            return Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    LoadingSpinner(value);
                    completion.SetResult(true);
                });
                return completion.Task;  
            });
        }

        /// <summary>
        /// Returns the snackbar label only while it is showing. It returns null before the first
        /// snackbar and after the label is hidden.
        /// </summary>
        public Label GetSnackbarXaml()
        {
            var view = overlayViewMessage.Content as Label;

            return (view != null && view.IsVisible) ? view : null;
        }

        /// <summary>
        /// If a snackbar is already visible, only its text changes and the running timer keeps it
        /// up longer. Otherwise the host is shown, the label slides in from below, and a timer
        /// checks every `seconds` seconds. The label hides on the first tick that finds the text
        /// unchanged since the previous tick. For example, with seconds 2 and a new text "Saved"
        /// where oldText was "", the tick at 2 s records "Saved" and the tick at 4 s hides it.
        /// </summary>
        public async Task DisplaySnackbarXaml(string text, int seconds = 2)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // The host only ever holds the Label set below, so this cast gives null before the
                // first snackbar.
                var label = (Label)overlayViewMessage.Content;
                if (!(label != null && label.IsVisible))
                {
                    // This completes on the host's first size change, or at once if the label
                    // already has a height. The slide-in offset below then uses a real height.
                    var taskCompletionSource = new TaskCompletionSource<bool>();
                    overlayViewMessage.IsVisible = true;

                    // TrySetResult lets later size changes fire this handler without throwing.
                    EventHandler sizeSubsription = (s, e) => taskCompletionSource.TrySetResult(true);

                    overlayViewMessage.SizeChanged += sizeSubsription;
                    if (overlayViewMessage.Content != null)
                    {
                        label = (Label)overlayViewMessage.Content;
                        label.Text = text;
                    }
                    else
                    {
                        label = new Label
                        {
                            Padding = 10,
                            Opacity = 0.8,
                            BackgroundColor = Color.Black,
                            Text = text,
                            TextColor = Color.White
                        };

                        overlayViewMessage.Content = label;
                    }

                    // A label reused from an earlier snackbar already has a height, and the host
                    // may not resize, so there is nothing to wait for.
                    if (label.Height > 0)
                        taskCompletionSource.TrySetResult(true);

                    await taskCompletionSource.Task;

                    // A zero-length move to just below its own height plus 10 places the label
                    // off-screen before it becomes visible. It then slides up over 150 ms.
                    await label.TranslateTo(label.X, label.Height + 10, 0);
                    label.IsVisible = true;
                    await label.TranslateTo(label.X, 0, 150, Easing.Linear);

                    Device.StartTimer(new TimeSpan(0, 0, seconds), () =>
                    {
                        // Compares against the text recorded on the previous tick. Showing the
                        // same text again therefore hides it on the first tick, after a single
                        // interval.
                        if (oldText.Equals(((Label)overlayViewMessage.Content).Text))
                        {
                            label.TranslateTo(label.X, label.Height + 10, 150, Easing.Linear).ContinueWith((t) =>
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    label.IsVisible = false;
                                });
                            });
                            // Returning false stops the timer after the slide-out starts. The
                            // label is hidden once the 150 ms move finishes.
                            return false;
                        }
                        else
                        {
                            oldText = ((Label)overlayViewMessage.Content).Text;
                            // Records the changed text and returns the host's visibility; true
                            // repeats the check after another interval.
                            return overlayViewMessage.IsVisible;
                        }
                    });
                }
                else
                {
                    ((Label)overlayViewMessage.Content).Text = text;
                }
            }
        }

        #endregion
        /// <summary>
        /// Last snackbar text seen by the timer. It starts empty and is shared by every snackbar
        /// this page shows.
        /// </summary>
        private string oldText = "";
        #region Private Methods
        /// <summary>
        /// When showing, the overlay is attached before the animation is queued. When hiding, the
        /// animation is queued first.
        /// </summary>
        private void ShowBusyContent(bool value)
        {
            if (value)
            {
                ShowHiddenFrame(value);
                AnimateOverlayContent(value);
            }
            else
            {
                AnimateOverlayContent(value);
                ShowHiddenFrame(value);
            }
        }

        /// <summary>
        /// Queued on the main thread and not awaited, so callers continue before the 100 ms scale
        /// and fade finish.
        /// </summary>
        private void AnimateOverlayContent(bool value)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.WhenAll(overlayView.Content.ScaleTo(value ? 1 : INITIAL_ANIMATION_SCALE, OVERLAY_ANIMATION_TIME, Easing.SpringOut),
                                   overlayView.Content.FadeTo(value ? 1 : 0, OVERLAY_ANIMATION_TIME, Easing.Linear));
            });
        }

        /// <summary>
        /// Works only when showing. An exact AbsoluteLayout content that lacks the overlay gets it
        /// added directly; any other Layout goes through PrepareBaseLayout. That call does nothing
        /// when Content is already absoluteLayout.
        /// </summary>
        private void ShowHiddenFrame(bool show)
        {
            if (show)
            {
                var currentContent = Content as Layout;
                if (currentContent != null)
                {
                    // The GetType() equality test matches AbsoluteLayout itself, not subclasses.
                    // Subclassed layouts go to PrepareBaseLayout instead.
                    if (currentContent.GetType() == typeof(AbsoluteLayout) && !((AbsoluteLayout)currentContent).Children.Where(w => w == overlayView).Any())
                        ((AbsoluteLayout)currentContent).Children.Add(overlayView);
                    else
                        PrepareBaseLayout();
                }
            }
        }

        /// <summary>
        /// In split mode, every IAutoAdjustableFontElement in the added subtree has its font
        /// adjusted. Apps that do not implement ILumberTrackApp skip this.
        /// </summary>
        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            var currentApp = Xamarin.Forms.Application.Current as ILumberTrackApp;
            if (currentApp != null && currentApp.IsInSplitMode)
            {
                var itemToAdjust = child.FindChildrenOfType<IAutoAdjustableFontElement>();

                foreach (var item in itemToAdjust)
                    (item as IAutoAdjustableFontElement).AdjustFontSize(true);
            }
        }

        /// <summary>
        /// The content is wrapped before the base call, so the overlay structure is in place when
        /// the page gets its parent.
        /// </summary>
        protected override void OnParentSet()
        {
            PrepareBaseLayout();
            base.OnParentSet();
        }

        /// <summary>
        /// Moves a Layout content, stretched to full size, to index 0 of absoluteLayout beneath the
        /// overlays. Non-Layout content is left as it is, and the overlays then stay off the page.
        /// </summary>
        protected void PrepareBaseLayout()
        {
            if (Content == null)
                return;

            if (Content != absoluteLayout)
            {
                var currentContent = Content as Layout;

                if (currentContent != null)
                {

                    // Content is switched first, so the old layout is no longer the page's content
                    // when it becomes a child of absoluteLayout.
                    Content = absoluteLayout;

                    AbsoluteLayout.SetLayoutBounds(currentContent, new Rectangle(0, 0, 1, 1));
                    AbsoluteLayout.SetLayoutFlags(currentContent, AbsoluteLayoutFlags.All);
                    ((AbsoluteLayout)absoluteLayout).Children.Insert(0, currentContent);
                }
            }

        }
        /// <summary>
        /// Marks the page dirty on every binding-context change of the subscribed element. Nothing
        /// in this class resets IsDirty.
        /// </summary>
        private void RaiseDirty(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        protected void UnsubscribeFocuserIndex()
        {
            MessagingCenter.Unsubscribe<object, FakeFocuserAction>(this, "FocuserIndexChangedEvent");
            MessagingCenter.Unsubscribe<object>(this, "FocuserIndexTappedEvent");
        }

        /// <summary>
        /// Steps the index one place and clamps it to the range. With a max of 2, ToRight from 2
        /// stays at 2; ToLeft from 0 stays at 0.
        /// </summary>
        protected virtual int GetNextFakeFocuserIndex(FakeFocuserAction focuserAction)
        {
            if (focuserAction == FakeFocuserAction.ToRight)
                if (FocuserIndex < MaxFocuserIndex)
                    FocuserIndex++;

            if (focuserAction == FakeFocuserAction.ToLeft)
                if (FocuserIndex > 0)
                    FocuserIndex--;

            return FocuserIndex;
        }

        /// <summary>
        /// Used by OnAppearing with a null action. The overload subscribes only when given an
        /// action, so no focuser handlers are registered unless a subclass supplies one.
        /// </summary>
        protected virtual void SubscribeFocuserIndex()
        {
            SubscribeFocuserIndex(null);
        }

        protected virtual void SubscribeFocuserIndex(System.Action actionIndexTapped)
        {
            if (actionIndexTapped != null)
            {
                // Each message moves the index and pulses the view at that index to 1.2 and back,
                // 50 ms each way. An exception while computing the index or reading
                // FakeFocuserContent, such as when the list is null, is caught and the message
                // ignored.
                MessagingCenter.Subscribe<object, FakeFocuserAction>(this, "FocuserIndexChangedEvent", (s, f) =>
                {
                    try
                    {
                        int index = GetNextFakeFocuserIndex(f);
                        var view = FakeFocuserContent[index] as HHIconButton;
                        this.InvalidateMeasure();
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await view.ScaleTo(1.2, 50, Easing.Linear);
                            await view.ScaleTo(1, 50, Easing.Linear);
                        });
                    }
                    catch (Exception)
                    {
                    }
                }, null);

                // A tap message runs the subclass action without changing the focuser index.
                MessagingCenter.Subscribe<object>(this, "FocuserIndexTappedEvent", (s) =>
                {
                    actionIndexTapped();
                }, null);
            }
        }

        /// <summary>
        /// Records the element even when it is null, so a later call replaces the one
        /// OnDisappearing will unhook.
        /// </summary>
        protected virtual void ValidationSubscription(VisualElement element)
        {
            this.element = element;
            if (element != null)
            {
                element.BindingContextChanged += RaiseDirty;
            }
        }

        public virtual void ValidationUnsubscription(VisualElement element)
        {
            if (element != null)
            {
                element.BindingContextChanged -= RaiseDirty;
            }
        }

        /// <summary>
        /// Re-runs validation with the delegate from the last call to
        /// ValidateScreen(Func&lt;bool&gt;).
        /// </summary>
        public virtual async Task<bool> ValidateScreen()
        {
            return await ValidateScreen(validation);
        }

        /// <summary>
        /// An open dialog is popped and the call returns false without validating. A failing
        /// delegate sets IsValid to false. Otherwise OnValidation handlers decide through the
        /// shared completion source, and with no handlers the result is true.
        /// </summary>
        public virtual async Task<bool> ValidateScreen(Func<bool> validation)
        {
            if (IsDialogOpen)
            {
                await PopDialogAsync();
                return false;
            }
            this.validation = validation;
            if (validation != null && !validation())
            {
                IsValid = false;
                return false;
            }
            var completion = new TaskCompletionSource<bool>();
            var x = completion.Task;
            OnValidation?.Invoke(this, completion);
            // This null check runs after the invoke: with no subscribers, nobody else can complete
            // the task, so it completes here.
            if (OnValidation == null)
                completion.SetResult(true);
            IsValid = await x;
            return IsValid;
        }
        #endregion

        #region Dialog
        /// <summary>
        /// A Header request while a header dialog is open only swaps the header content, with no
        /// animation; with another dialog open it is pushed as a new header. IsDialogOpen is set
        /// only after the show animation ends.
        /// </summary>
        public async Task PushDialogAsync(View dialogView, System.Action appearing = null, DialogMode dialogMode = DialogMode.Alert)
        {
            var completion = new TaskCompletionSource<bool>();
            // A header request while a header layer exists only swaps that layer's content and
            // returns at once.
            if (IsDialogOpen && dialogMode == DialogMode.Header && GetHeaderView() != null)
            {
                UpdateHeaderView(dialogView);
                return;
            }
            // Awaiting the unwrapped Task.Run means this returns after the animation has finished,
            // IsDialogOpen is set and the appearing callback has run.
            await Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    switch (dialogMode)
                    {
                        case DialogMode.Alert:
                            // An alert is a framed view with a close button, shown on a new layer.
                            // It fades in and scales from 0.8 to 1 over 150 ms.
                            var transparentAlert = CreateAlertView(dialogView);
                            CreateBaseDialogTransparency(transparentAlert);
                            transparentAlert.Opacity = 0;

                            var paddingSizeScreenConverter = new PaddingSizeScreenConverter();
                            // The layer's padding is the Thickness that PaddingSizeScreenConverter
                            // returns for "45".
                            transparentContentView.Padding = (Thickness)paddingSizeScreenConverter.Convert("45", typeof(Thickness), null, null);
                            
                            transparentAlert.Scale = INITIAL_ANIMATION_SCALE;
                            await Task.WhenAll(transparentAlert.FadeTo(1, (uint)(OVERLAY_ANIMATION_TIME * 1.5), Easing.Linear),
                                transparentAlert.ScaleTo(1, (uint)(OVERLAY_ANIMATION_TIME * 1.5), Easing.SpringOut));
                            break;
                        case DialogMode.ModalNonDismissable:
                        case DialogMode.OkCancel:
                        case DialogMode.Header:
                            // A height request of -1 clears any fixed height, so the header sizes
                            // to its content.
                            dialogView.HeightRequest = -1;
                            var transparentLayoutStack = CreateHeaderView(dialogView);
                            dialogView.Opacity = 0;
                            dialogView.BackgroundColor = Color.Black;
                            CreateBaseDialogTransparency(transparentLayoutStack);
                            await Task.Delay(50);
                            // After the 50 ms pause, the header fades in and drops into place
                            // together over 400 ms.
                            await Task.WhenAll(
                                dialogView.FadeTo(1, (uint)OVERLAY_ANIMATION_TIME * 4, Easing.Linear),
                                 dialogView.DoFallDownEffect(16, (uint)OVERLAY_ANIMATION_TIME * 4, Easing.SpringOut)
                                );
                            break;
                        default:
                            throw new Exception("This dialog mode has not been implemented");
                    }
                    // Set only after the animation, so a push made during the animation is not
                    // treated as a header swap.
                    IsDialogOpen = true;
                    appearing?.Invoke();
                    completion.SetResult(true);
                });
                return completion.Task;
            });
        }

        /// <summary>
        /// Requires a pushed dialog, because transparentContentView is null until the first push.
        /// It fades and shrinks the latest layer over 150 ms, then removes it.
        /// </summary>
        public Task PopDialogAsync()
        {
            var completion = new TaskCompletionSource<bool>();
            return Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var lastElement = transparentContentView.Content;
                    var lastelementY = lastElement.Y;

                    await Task.WhenAll(
                                            lastElement.FadeTo(0, (uint)(OVERLAY_ANIMATION_TIME * 1.5), Easing.Linear),
                                            lastElement.ScaleTo(INITIAL_ANIMATION_SCALE, (uint)(OVERLAY_ANIMATION_TIME * 1.5), Easing.SpringIn));

                    // Only the latest layer is removed. Layers from earlier pushes stay in
                    // absoluteLayout.
                    absoluteLayout.Children.Remove(transparentContentView);
                    DialogPopped?.Invoke(this, new EventArgs());
                    IsDialogOpen = false;
                    completion.SetResult(true);
                });
                return completion.Task;
            });
        }

        /// <summary>
        /// Builds a RelativeLayout with the dialog in a frame inset by a third of the close
        /// button's height, and the close button pinned to the top-right corner overlapping the
        /// frame. For a 30-unit-high button, the frame sits at (10,10) with width parent.Width-20
        /// and height parent.Height-10, and the button's y is 10-10 = 0.
        /// </summary>
        private Layout CreateAlertView(View dialogView)
        {
            var converter = new TextFontSizeScreenConverter();
            var relativeLayout = new RelativeLayout()
            {
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Frame backgroundFrame = new Frame
            {
                Content = dialogView,
                HasShadow = true,
                OutlineColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Black,
                Opacity = OPACITY,
                Padding = 0,
                Margin = 0
            };
            // The icon size is whatever TextFontSizeScreenConverter returns for 32.
            var fontSize = (double)converter.Convert(32d, typeof(double), false, null);
            var xIcon = new HHIconLabel
            {
                Text = Application.Current.Resources["fa-times-circle-o"].ToString(),
                TextColor = Color.Black,
                FontSize = fontSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Filled white glyph 2 points smaller than the outline icon, placed beneath it to fill
            // its interior.
            var blankBackground = new HHIconLabel
            {
                Text = Application.Current.Resources["fa-circle"].ToString(),
                TextColor = Color.White,
                FontSize = xIcon.FontSize - 2,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var currentOnTop = new Grid
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            currentOnTop.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            currentOnTop.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // blankBackground is added before xIcon so the icon draws on top in the shared single
            // cell.
            currentOnTop.Children.Add(blankBackground);
            currentOnTop.Children.Add(xIcon);
            Grid.SetRow(blankBackground, 0);
            Grid.SetColumn(xIcon, 0);
            Grid.SetRow(xIcon, 0);
            Grid.SetColumn(xIcon, 0);

            var gestureXIcon = new TapGestureRecognizer()
            {
                NumberOfTapsRequired = 1
            };
            // A tap plays the click effect on both glyphs. When xIcon's effect reports true, it
            // waits 100 ms and then pops the dialog.
            gestureXIcon.Tapped += async (sender, e) =>
            {
                await Task.WhenAll(xIcon.DoClickEffect().ContinueWith(async (t) =>
                {
                    if (t.Result)
                    {
                        await Task.Delay(OVERLAY_ANIMATION_TIME);
                        await this.PopDialogAsync();
                    }
                }), blankBackground.DoClickEffect());
            };
            currentOnTop.GestureRecognizers.Add(gestureXIcon);

            relativeLayout.Children.Add(backgroundFrame,
                                             Constraint.RelativeToParent((parent) =>
                                             {
                                                 return currentOnTop.Height / 3;
                                             }),
                                             Constraint.RelativeToParent((parent) =>
                                             {
                                                 return currentOnTop.Height / 3;
                                             }),
                                             Constraint.RelativeToParent((parent) =>
                                             {
                                                 return parent.Width - currentOnTop.Height / 3 * 2;
                                             }),
                                             Constraint.RelativeToParent((parent) =>
                                             {
                                                 return parent.Height - currentOnTop.Height / 3;
                                             })
                                        );
            relativeLayout.Children.Add(currentOnTop,
                                            Constraint.RelativeToParent((parent) =>
                                            {
                                                return parent.Width - currentOnTop.Width;
                                            }),
                                            Constraint.RelativeToParent((parent) =>
                                            {
                                                return backgroundFrame.Y - currentOnTop.Height / 3;
                                            }));
            return relativeLayout;
        }

        /// <summary>
        /// Each call adds a new full-size layer on top of absoluteLayout and makes it the layer
        /// PopDialogAsync will remove.
        /// </summary>
        private void CreateBaseDialogTransparency(Layout transparentLayout)
        {
            transparentContentView = new ContentView()
            {
                IsVisible = false,
                BackgroundColor = Color.FromHex("#C0F8F6F0"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            AbsoluteLayout.SetLayoutBounds(transparentContentView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(transparentContentView, AbsoluteLayoutFlags.All);

            absoluteLayout.Children.Add(transparentContentView);
            transparentLayout.Opacity = 1;
            transparentContentView.Content = transparentLayout;
            transparentContentView.IsVisible = true;
        }

        /// <summary>
        /// Nests the dialog as AbsoluteLayout, then StackLayout, then dialogView. GetHeaderView and
        /// UpdateHeaderView find header dialogs by this shape.
        /// </summary>
        private Layout CreateHeaderView(View dialogView)
        {
            // This local variable hides the absoluteLayout field; the field is not changed here.
            var absoluteLayout = new AbsoluteLayout();
            var transparentLayout = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand };
            transparentLayout.Children.Add(dialogView);

            AbsoluteLayout.SetLayoutBounds(transparentLayout, new Rectangle(0.5, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(transparentLayout, AbsoluteLayoutFlags.All);

            absoluteLayout.Children.Add(transparentLayout);
            return absoluteLayout;
        }

        /// <summary>
        /// Finds the first ContentView in absoluteLayout, matched by exact type, whose content is
        /// an AbsoluteLayout whose first child is a StackLayout. Alert layers hold a RelativeLayout
        /// and the loading and snackbar hosts hold a Frame and a Label, so only header-style layers
        /// match.
        /// </summary>
        public View GetHeaderView()
        {
            if (IsDialogOpen)
            {
                var transparentLayout = absoluteLayout.Children
                                                      .Where(x => x.GetType() == typeof(ContentView))
                                                      .Cast<ContentView>()
                                                          .Where(cv => cv.Content is AbsoluteLayout)
                                                          .Select(s => s.Content)
                                                      .Cast<AbsoluteLayout>()
                                                          .Where(x => x.Children?.FirstOrDefault() is StackLayout)
                                                          .Select(s => s.Children?.FirstOrDefault())
                                                      .Cast<StackLayout>()
                                                      .FirstOrDefault();

                return transparentLayout;
            }
            return null;
        }

        /// <summary>
        /// Uses the same search as GetHeaderView, so callers need a header layer to exist. The
        /// header's contents are replaced, and an IDialogView is given a black background at 0.7
        /// opacity.
        /// </summary>
        private void UpdateHeaderView(View dialogView)
        {
            var transparentLayout = absoluteLayout.Children
                                                      .Where(x => x.GetType() == typeof(ContentView))
                                                      .Cast<ContentView>()
                                                          .Where(cv => cv.Content is AbsoluteLayout)
                                                          .Select(s => s.Content)
                                                      .Cast<AbsoluteLayout>()
                                                          .Where(x => x.Children?.FirstOrDefault() is StackLayout)
                                                          .Select(s => s.Children?.FirstOrDefault())
                                                      .Cast<StackLayout>()
                                                      .FirstOrDefault();

            transparentLayout.Children.Clear();
            transparentLayout.Children.Add(dialogView);

            if (dialogView is IDialogView)
            {
                dialogView.BackgroundColor = Color.Black;
                dialogView.Opacity = 0.7;
            }
        }
        #endregion

        /// <summary>
        /// Default back handling returns true. Subclasses override it to change this.
        /// </summary>
        public virtual Task<bool> OnBackPress()
        {
            return Task.Run(() => { return true; });
        }

        protected virtual void OnKeyPressedOnContent(string e)
        {
            KeyPressedOnContent?.Invoke(this, e);
        }

        /// <summary>
        /// Looks for the first permission of exactly TPermission that is not yet allowed. If none
        /// is found, the result says whether the page declares that type at all: true when it is
        /// already allowed, false when it is undeclared. Otherwise the first platform permission is
        /// requested with its reason. A refusal optionally shows an error box, and any exception
        /// gives false.
        /// </summary>
        public async Task<bool> IsAllowToUse<TPermission>(bool showMessageIfNotAllowed = true) where TPermission : IPermission
        {
            var dep = DependencyService.Get<IDependencyPermission>() as IDependencyPermission;
            return await Task.Run(async () =>
            {
                bool result = false;
                try
                {
                    var perm = permission
                                .Where(w => w.GetType() == typeof(TPermission) && !w.IsAllowed)
                                .FirstOrDefault();
                    if (perm == null)
                        return permission.Any(w => w.GetType() == typeof(TPermission));
                    result = await dep.RequestPermission(perm.Permission.FirstOrDefault(), perm.Reason).Task;
                    if (!result && showMessageIfNotAllowed)
                        await MessageBox.Show("Unable to complete this process. " + perm.Name + " permission has not been enabled.", "ERROR!", MessageBoxButtons.OK, this);
                    perm = null;
                }
                catch (Exception)
                {
                    result = false;
                }
                return result;
            });
        }

        /// <summary>
        /// Requires Application.Current to implement ILumberTrackApp, since the as-cast result is
        /// used without a null check.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            var currentApp = Xamarin.Forms.Application.Current as ILumberTrackApp;
            currentApp.CurrentPage = this;

            ValidationSubscription(null);
            SubscribeFocuserIndex();
        }

        /// <summary>
        /// Unhooks the element recorded by ValidationSubscription and removes both focuser message
        /// subscriptions.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ValidationUnsubscription(element);
            UnsubscribeFocuserIndex();
        }

        /// <summary>
        /// Uses reflection over the runtime type's interfaces. This class implements
        /// IPermissionRequest&lt;CameraPermission&gt;, so every page gets a CameraPermission, and a
        /// subclass that adds IPermissionRequest&lt;X&gt; also gets an X.
        /// </summary>
        public void CreatePermissions()
        {
            permission = new List<IPermission>();
            var typePerm = GetType().GetTypeInfo().ImplementedInterfaces?.ToList();
            var permissionList = typePerm?.Where(x => x.GetTypeInfo().IsGenericType && x.GetGenericTypeDefinition() == typeof(IPermissionRequest<>))
                                         .ToList();

            foreach (var per in permissionList)
            {
                // Needs each permission type to have a public parameterless constructor, and looks
                // the type up again by its full name.
                IPermission instance = Activator.CreateInstance(Type.GetType(per.GenericTypeArguments.FirstOrDefault().FullName)) as IPermission;
                permission.Add(instance);
            }
        }
    }

}
