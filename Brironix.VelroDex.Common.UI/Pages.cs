/*
 * VelroDexContentPage keeps a hidden ContentView that serves two purposes: it holds the busy label
 * driven by Processing, and it holds the one in-page dialog tracked in PushedDialogView between
 * PushDialogAsync and PopDialogAsync. The back button first closes an open dialog and otherwise
 * pops the page, and popping a page disposes it. OnSizeAllocated turns each new size into a
 * portrait or landscape orientation and raises the orientation events only when that orientation
 * flips. MasterDetailMenuPage rebuilds its side-menu items from the application whenever the menu
 * opens or the app reports a menu change. For a tapped item it either swaps the detail page or
 * pushes a new page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.UI
{
    /// <summary>
    /// Base page of the VelroDex apps: navigation helpers, a busy overlay, in-page dialogs and network/orientation hooks.
    /// </summary>
    public class VelroDexContentPage : ContentPage, IVelroDexPage, IDisposable
    {
        public const double OVERLAY_CONTENT_PADDING = 20;
        public event EventHandler FocusOnFirstEntryRequested;
        /// <summary>
        /// Carries the pushed view together with the disappearing action given to PushDialogAsync,
        /// which may be null.
        /// </summary>
        public event EventHandler<Tuple<View, Action>> DialogPushed;
        public event EventHandler<View> DialogPoped;
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        /// <summary>
        /// Starts hidden and is added to the page's layout only while a dialog is pushed;
        /// ShowBusyContent reuses the same view for the busy text.
        /// </summary>
        protected ContentView overlayView = new ContentView { IsVisible = false };
        /// <summary>The shade the overlay shows behind dialogs.</summary>
        protected ShadowLayout shadowLayout = new ShadowLayout { BackgroundColor = Color.FromRgba(0, 0, 0, 0.4) };
        bool processing;
        /// <summary>
        /// Set by each PushDialogAsync and run by PopDialogAsync; a second push before a pop
        /// replaces the first one's action.
        /// </summary>
        Action dialogDisappearing;

        public VelroDexContentPage() : this(true) { }
        public VelroDexContentPage(bool hasBackButton)
        {
            NavigationPage.SetHasBackButton(this, hasBackButton);
            // Init is virtual and called from this base constructor, so an override runs before a
            // derived constructor's body; derived field initializers have already run, but values
            // set in that body have not.
            Init();
        }

        protected virtual void Init() { }
        /// <summary>
        /// Null when no application instance exists, so callers must allow for a missing session.
        /// </summary>
        protected virtual ISession Session => VelroDexApplication.Instance?.GetSession();
        /// <summary>Seconds a service call may take.</summary>
        protected int ConnectionTimeOut => VelroDexApplication.Instance?.Wstimeout ?? 30;
        public bool IsDirty { get; set; }
        /// <summary>The page keeps portrait whatever the device turns to.</summary>
        public bool ForcedToPortraitOrientation { get; set; }
        /// <summary>
        /// Depends only on PushedDialogView, which PopDialogAsync clears.
        /// </summary>
        public bool IsDialogOpen => PushedDialogView != null;
        public View PushedDialogView { get; private set; }
        public double PreviousWidth { get; set; }
        public double PreviousHeight { get; set; }
        /// <summary>
        /// Starts at the enum default, Vertical, so a first portrait allocation raises no
        /// orientation event and a first landscape one does.
        /// </summary>
        public StackOrientation LastOrientation { get; set; }
        public bool HasEntries { set { } }
        public List<Button> Buttons { get; set; } = new List<Button>();
        public List<IListViewController> VelroDexLists { get; set; } = new List<IListViewController>();
        public string ProcessingText { get; set; } = "Processing...";
        public bool Processing
        {
            get => processing;
            // The setter touches UI state directly; from a background thread go through
            // SetProcessingAsync.
            set { processing = value; IsBusy = value; ShowBusyContent(value); }
        }

        protected virtual void ShowBusyContent(bool value)
        {
            // The busy label is created lazily and only when the overlay is empty, so while a
            // dialog occupies the overlay this only toggles the overlay's visibility.
            if (overlayView.Content == null && value) overlayView.Content = new Label { Text = ProcessingText };
            overlayView.IsVisible = value;
        }

        /// <summary>
        /// Runs the setter on the main thread; the returned task completes once the setter has run.
        /// </summary>
        public Task SetProcessingAsync(bool value) => Device.InvokeOnMainThreadAsync(() => Processing = value);
        public void SetTitle(string title) => Title = title;
        public void SetBinding(BindableProperty targetProperty, string path, BindingMode mode) => SetBinding(targetProperty, new Binding(path, mode));

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance. The subscription is paired with the removal in
            // OnDisappearing, so hidden pages get no network events and the static event does not
            // keep them reachable.
            VelroDexApplication.Instance?.UpdateParentVelroDexControls(this);
            Connectivity.ConnectivityChanged += OnNetworkStateChanged;
            // Focus is requested only after the app has updated the page's controls.
            OnResolvingFocus();
        }
        protected override void OnDisappearing()
        {
            Connectivity.ConnectivityChanged -= OnNetworkStateChanged;
            base.OnDisappearing();
        }
        protected virtual void OnResolvingFocus() => FocusOnFirstEntryRequested?.Invoke(this, EventArgs.Empty);
        /// <summary>Hands the focus back to the page, as when it appears.</summary>
        public void ResetFocus() => OnResolvingFocus();
        /// <summary>Runs the page's first visible, enabled primary button.</summary>
        public void FindPrimaryButton()
        {
            // FindAll yields the page first and then its logical descendants, so the first match
            // in that order wins; when none qualifies, button is null and the conditional call
            // does nothing.
            var button = this.FindAll<VelroDexButton>().Cast<VelroDexButton>().FirstOrDefault(b => b.Kind == VelroDexButton.ButtonKind.Primary && b.IsVisible && b.IsEnabled);
            ((IButtonController)button)?.SendClicked();
        }
        protected virtual void OnNetworkStateChanged(object sender, ConnectivityChangedEventArgs e) { }
        protected virtual void OnOrientationChanged(object sender, OrientationChangedEventArgs args) { }
        /// <summary>
        /// The subclass hook runs before outside listeners are told.
        /// </summary>
        public void OnOrientationChangedEx(object sender, OrientationChangedEventArgs args) { OnOrientationChanged(sender, args); OrientationChanged?.Invoke(sender, args); }
        public void InvalidateDialogOrientation() { }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // A repeated allocation of the same size is ignored; a new size with the same shape
            // updates the stored size but raises nothing.
            if (width == PreviousWidth && height == PreviousHeight) return;
            PreviousWidth = width; PreviousHeight = height;
            // For example, 400x800 gives Vertical and 800x400 gives Horizontal; a square size
            // counts as Vertical.
            var orientation = width > height ? StackOrientation.Horizontal : StackOrientation.Vertical;
            if (orientation != LastOrientation) { LastOrientation = orientation; OnOrientationChangedEx(this, new OrientationChangedEventArgs(orientation)); }
        }

        /// <summary>
        /// Always returns true so the platform never handles back on its own; PressBackButton
        /// decides what happens.
        /// </summary>
        protected override bool OnBackButtonPressed() { PressBackButton(); return true; }
        public virtual async void PressBackButton()
        {
            if (IsDialogOpen) { await PopDialogAsync(); return; }
            // Pops only when this page is on top of a stack of at least two, so a root page or a
            // page not on top ignores back.
            if (Navigation.NavigationStack.Count > 1 && Navigation.NavigationStack.Last() == this) await PopOnNavigation();
        }

        public Task PushOnNavigation(Page pushedPage, bool animated = true) => Navigation.PushAsync(pushedPage, animated);
        /// <summary>
        /// Disposes only after the pop has finished.
        /// </summary>
        public async Task PopOnNavigation(bool animated = true) { await Navigation.PopAsync(animated); Dispose(); } // a page left is done with
        public async Task PushOnNavigationAndRemoveLast(Page pushedPage, bool animated = true)
        {
            // Pushing before removing keeps the stack from becoming empty, and back from the new
            // page then skips this one.
            await Navigation.PushAsync(pushedPage, animated);
            Navigation.RemovePage(this);
        }

        /// <summary>Shows a view over the page until PopDialogAsync; its buttons close it.</summary>
        public Task PushDialogAsync(View dialogView, Action appearing = null, DialogMode dialogMode = DialogMode.Alert, Action<View> pushAnimation = null, Action dissapearing = null)
        {
            // State is recorded before the view is mounted, so IsDialogOpen is already true when
            // the appearing action and listeners run.
            PushedDialogView = dialogView;
            dialogDisappearing = dissapearing;
            overlayView.Content = dialogView;
            overlayView.IsVisible = true;
            // Content that is not a Layout<View>, such as a ScrollView, is wrapped in a Grid. The
            // overlay then shares the grid's single cell and covers it.
            if (!(Content is Layout<View>)) Content = new Grid { Children = { Content } }; // a scrolled page gets a layer for the overlay
            // The Contains check keeps repeated pushes from adding the overlay twice.
            if (Content is Layout<View> layout && !layout.Children.Contains(overlayView)) layout.Children.Add(overlayView);
            appearing?.Invoke();
            pushAnimation?.Invoke(dialogView);
            DialogPushed?.Invoke(this, Tuple.Create(dialogView, dissapearing));
            // Completes at once; the task does not wait for the dialog to close.
            return Task.CompletedTask;
        }
        /// <summary>A dialog whose cancel button runs <paramref name="cancelButtonDelegate"/>.</summary>
        public Task PushDialogAsync(View dialogView, Action appearing, DialogMode mode, Func<Task> cancelButtonDelegate)
            => PushDialogAsync(dialogView, appearing, mode, null, cancelButtonDelegate == null ? (Action)null : () => cancelButtonDelegate());
        public Task PopDialogAsync(Action<View> popAnimation = null)
        {
            var view = PushedDialogView;
            // Does nothing when no dialog is open, so back presses and dialog buttons can call it
            // freely.
            if (view == null) return Task.CompletedTask;
            // The animation is only started here; the view is detached straight after, without
            // waiting for it.
            popAnimation?.Invoke(view);
            PushedDialogView = null;
            overlayView.IsVisible = false;
            overlayView.Content = null;
            // Only the overlay is removed; a Grid wrapper added by PushDialogAsync stays as the
            // page's Content.
            if (Content is Layout<View> layout) layout.Children.Remove(overlayView);
            // The disappearing action runs after the dialog is gone; listeners of DialogPoped get
            // the removed view.
            dialogDisappearing?.Invoke();
            DialogPoped?.Invoke(this, view);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called by PopOnNavigation after the pop; subclasses override it to release what the page
        /// holds.
        /// </summary>
        public virtual void Dispose() { }
    }

    /// <summary>A VelroDex page that shows the connection state under its title.</summary>
    public class VelroDexContentPageWithStatusBar : VelroDexContentPage
    {
        public VelroDexContentPageWithStatusBar() : base(true) { }
        public VelroDexContentPageWithStatusBar(bool hasBackButton) : base(hasBackButton) { }
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool IncludeStatusBar { get; set; } = true;
    }

    public class VelroDexTabbedPage : TabbedPage
    {
        public bool IsLoaded { get; private set; }
        /// <summary>
        /// Set on the first appearance and never reset.
        /// </summary>
        protected override void OnAppearing() { base.OnAppearing(); IsLoaded = true; }
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;
        public event EventHandler<string> RefreshSelectedTabRequested;
        /// <summary>While set, the platform does not follow tab selections (the tabs are being refreshed).</summary>
        public bool LockTabs { get; set; }
        public void RefreshSelectedTab(string title) => RefreshSelectedTabRequested?.Invoke(this, title);
        public void OnOrientationChangedEx(object sender, OrientationChangedEventArgs args) => OrientationChanged?.Invoke(sender, args);
        protected virtual ISession Session => VelroDexApplication.Instance?.GetSession();
        protected override bool OnBackButtonPressed() { PressBackButton(); return true; }
        /// <summary>
        /// Unlike the content page, pops whenever the stack holds more than one page, without
        /// checking which page is on top.
        /// </summary>
        public virtual async void PressBackButton() { if (Navigation.NavigationStack.Count > 1) await Navigation.PopAsync(); }
    }

    public interface IMainMenu { }

    public static class AndroidPlatformConfiguration
    {
        /// <summary>Whether the app's activity is an AppCompat one; the VelroDex activities are not unless the platform sets it.</summary>
        public static bool AppCompat { get; set; }
        /// <summary>
        /// Returns the static flag whatever configuration it is called on.
        /// </summary>
        public static bool IsAppCompat(this IPlatformElementConfiguration<Xamarin.Forms.PlatformConfiguration.Android, Page> config) => AppCompat;
    }

    public class MasterPageItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
        /// <summary>The item needs a connection to the server.</summary>
        public bool Online { get; set; }
        /// <summary>
        /// Title is also what ListViewExtensions.SearchItemByKeyword matches through ToString.
        /// </summary>
        public override string ToString() => Title;
    }

    /// <summary>The side menu's page: the list of menu items.</summary>
    public class MenuPage : ContentPage
    {
        public MenuPage(ListView list) { ListView = list; Content = list; }
        public ListView ListView { get; }
    }

    /// <summary>The app's frame: the side menu the app builds (SetOptionsMenu) and the detail page.</summary>
    public class MasterDetailMenuPage : MasterDetailPage
    {
        readonly ListView menu = new ListView { StyleId = "menuList" };
        public MasterDetailMenuPage()
        {
            Title = VelroDexApplication.Instance.ApplicationName;
            // Each menu row is a TextCell showing the item's Title.
            menu.ItemTemplate = new DataTemplate(() => { var c = new TextCell(); c.SetBinding(TextCell.TextProperty, nameof(MasterPageItem.Title)); return c; });
            menu.ItemTapped += OnItemTapped;
            Master = new MenuPage(menu) { Title = "Menu" };
            Detail = new ContentPage();
            // Rebuilt every time the menu opens, so items reflect the app's current state.
            IsPresentedChanged += (s, e) => { if (IsPresented) RefreshMenu(); };
            VelroDexApplication.Instance.ApplicationMenuChanged += (s, e) => RefreshMenu();
        }
        /// <summary>
        /// The application builds the item list and receives this page to do so.
        /// </summary>
        void RefreshMenu() => menu.ItemsSource = VelroDexApplication.Instance.SetOptionsMenu(this);

        public Task PushDetail(Page page, bool animated = true)
        {
            // Replaces the detail instead of pushing it, so it leaves no back history.
            Detail = page;
            Title = page.Title;
            if (page is ContentPage content) VelroDexApplication.Instance.UpdateParentVelroDexControls(content);
            IsPresented = false;
            // The menu is rebuilt so items that depend on the new page or the session are up to
            // date.
            RefreshMenu();
            return Task.CompletedTask;
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clears the row highlight; the tapped item arrives in e.Item.
            menu.SelectedItem = null;
            if (!(e.Item is MasterPageItem item)) return;
            IsPresented = false;
            var session = VelroDexApplication.Instance.GetSession();
            // Choosing the logon screen signs the session off and swaps the detail instead of
            // pushing, so back cannot return to signed-in pages.
            if (item.TargetType == typeof(LogonScreen))
            {
                session?.Logoff();
                await PushDetail(new LogonScreen(), false);
                return;
            }
            // TargetType must be a Page type with a public parameterless constructor, otherwise
            // CreateInstance or the cast throws.
            var page = (Page)Activator.CreateInstance(item.TargetType);
            await Navigation.PushAsync(page);
        }

        protected override bool OnBackButtonPressed()
        {
            // While the menu is open, back only closes it.
            if (IsPresented) { IsPresented = false; return true; }
            // Otherwise the detail page handles back; the result is false when there is no detail.
            return Detail?.SendBackButtonPressed() ?? false;
        }
    }
}
