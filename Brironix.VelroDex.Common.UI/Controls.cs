/*
 * Defines the shared Xamarin.Forms controls and behaviours that VelroDex screens are built from:
 * buttons, labels, entries, pickers, lists and cells, layouts, camera and signature views. Most of
 * them add properties and events that platform renderers or pages raise and handle. The state they
 * keep themselves is small: the scan cache and history, the picker's key map, a cell's content and
 * the signature image. Barcode text flows from the entry's Completed, or from Invoke, into
 * BarcodeScanningInput.OnScanned, which drops blanks and repeats before raising BarcodeScanned;
 * the history input listens to that event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.UI
{
    /// <summary>
    /// Carries the old and new value of a change; EnableSort and EnableShadow report their flag
    /// through it.
    /// </summary>
    public class DataChangeEventArgs<T> : EventArgs
    {
        public DataChangeEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
        public T OldValue { get; }
        public T NewValue { get; }
    }

    public class VelroDexButton : Button
    {
        public enum ButtonKind { Primary, PrimaryAccent, Secondary, Danger, Large, Default }
        /// <summary>
        /// Bindable, so bindings can set it; the default is Primary.
        /// </summary>
        public static readonly BindableProperty KindProperty = BindableProperty.Create(nameof(Kind), typeof(ButtonKind), typeof(VelroDexButton), ButtonKind.Primary);
        public ButtonKind Kind { get => (ButtonKind)GetValue(KindProperty); set => SetValue(KindProperty, value); }
        public string Icon { get; set; }
        public AutoAdjustFontSizeTypes AutoAdjustFontSizeSupport { get; set; }
        public void RequestFocus() => Focus();
    }

    public class MainMenuButton : VelroDexButton
    {
        /// <summary>
        /// BGcolor and TxtColor are aliases for the button's own colours, while IconColor is only
        /// stored.
        /// </summary>
        public Color BGcolor { get => BackgroundColor; set => BackgroundColor = value; }
        public Color TxtColor { get => TextColor; set => TextColor = value; }
        public Color IconColor { get; set; }
    }

    public class VelroDexLabel : Label, IAutoAdjustableFontElement
    {
        public static readonly BindableProperty AutoAdjustFontSizeSupportProperty = BindableProperty.Create(nameof(AutoAdjustFontSizeSupport), typeof(AutoAdjustFontSizeTypes), typeof(VelroDexLabel), AutoAdjustFontSizeTypes.Default);
        public AutoAdjustFontSizeTypes AutoAdjustFontSizeSupport { get => (AutoAdjustFontSizeTypes)GetValue(AutoAdjustFontSizeSupportProperty); set => SetValue(AutoAdjustFontSizeSupportProperty, value); }
        public bool AutoSizeMinimum { get; set; }
        /// <summary>
        /// Asks layout to measure the label again, for example after its font size has changed.
        /// </summary>
        public void Invalidate() => InvalidateMeasure();
    }

    public class FALabel : Label { }

    public class VelroDexEditor : Editor
    {
        public int Length { get => MaxLength; set => MaxLength = value; }
        public void RequestFocus() => Focus();
        public void ClearFocus() => Unfocus();
        /// <summary>The editor has no cursor position here; focusing it leaves the cursor after the text.</summary>
        public void SetCursorAtTheEnd() => Focus();
    }

    public class BaseEntry : Entry
    {
        bool selectAllOnFocus;
        /// <summary>
        /// Selecting all on focus is off until SelectAllOnFocus(true) is called.
        /// </summary>
        public BaseEntry() { Focused += (s, e) => { if (selectAllOnFocus) SelectAllText(); }; }
        /// <summary>Someone handles Completed, so Enter on a hardware keyboard completes the entry.</summary>
        public bool HasCompleteSuscription => completed != null;
        /// <summary>
        /// A private copy of the subscribers, because the base event's handler list cannot be read
        /// from here; HasCompleteSuscription tests it.
        /// </summary>
        event EventHandler completed;
        /// <summary>
        /// Each handler goes into both the private copy and the base event, so the base still
        /// raises it and the copy counts it; removal mirrors this.
        /// </summary>
        public new event EventHandler Completed { add { completed += value; base.Completed += value; } remove { completed -= value; base.Completed -= value; } }
        public bool InstantSoftKeyboard { get; set; } = true;
        public bool PermissiveNumericKeyboard { get; set; }
        public void SelectAllOnFocus(bool value) => selectAllOnFocus = value;
        /// <summary>
        /// Selects from position 0 across the whole text; null text gives a selection length of 0.
        /// </summary>
        public void SelectAllText() { CursorPosition = 0; SelectionLength = Text?.Length ?? 0; }
        public event EventHandler SoftKeyboardRequested;
        /// <summary>
        /// Focuses first and then raises SoftKeyboardRequested for whoever shows the keyboard.
        /// </summary>
        public void RequestSoftKeyboard() { Focus(); SoftKeyboardRequested?.Invoke(this, EventArgs.Empty); }
        public void RequestFocus() => Focus();
        public void SetFocus() => Focus();
        /// <summary>
        /// Puts the caret after the last character with nothing selected: "ABC" gives position 3.
        /// </summary>
        public void SetCursorAtTheEnd() { CursorPosition = Text?.Length ?? 0; SelectionLength = 0; }
    }

    /// <summary>An entry that takes typed or scanned barcodes and reports them on Completed.</summary>
    public class BarcodeScanningEntry : BaseEntry
    {
        public bool IsKeyboardNumericByBehavior { get; set; }
        public bool IsHardwareScan { get; private set; }
        public void SetBarcodeHDWScan(bool value) => IsHardwareScan = value;
        /// <summary>
        /// SendCompleted is the Entry method that raises Completed, so handlers run as if Enter had
        /// been pressed.
        /// </summary>
        public void ForceSendCompleted() => SendCompleted();
        public event EventHandler Clicked;
        public void InvokeClick() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class BarcodeScanningInput : StackLayout
    {
        /// <summary>
        /// Every code accepted while UseCache is on; nothing here removes codes, so a repeated code
        /// is ignored for the life of the control.
        /// </summary>
        readonly List<string> cache = new List<string>();
        public event EventHandler<string> BarcodeScanned;
        public event EventHandler ScanningStarted;
        public event EventHandler ScanningCancelled;
        public event EventHandler ScanningInputCleared;
        public int MaxLength { get; set; } = 255;
        /// <summary>Ends a hardware scan: what the entry holds is taken as the scanned code.</summary>
        public void Invoke() { ScanningStarted?.Invoke(this, EventArgs.Empty); OnScanned(Entry.Text); }
        /// <summary>Calls back once the scan in progress has been handed to BarcodeScanned (which runs on the caller's thread).</summary>
        public void WaitForHDWScanProcessCompletion(Action completed) => Device.BeginInvokeOnMainThread(completed);
        /// <summary>
        /// Empties the entry but keeps the cache, so a code scanned before is still ignored
        /// afterwards.
        /// </summary>
        public void Clear() { Entry.Text = string.Empty; ScanningInputCleared?.Invoke(this, EventArgs.Empty); }
        public void CancelScanning() => ScanningCancelled?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// Created with the control and added as its only child by the constructor.
        /// </summary>
        public BarcodeScanningEntry Entry { get; } = new BarcodeScanningEntry { StyleId = "barcodeEntry", HorizontalOptions = LayoutOptions.FillAndExpand };
        public BarcodeScanningInput()
        {
            Children.Add(Entry);
            // Enter in the entry, or ForceSendCompleted, lands in OnScanned with the entry's
            // current text.
            Entry.Completed += (s, e) => OnScanned(Entry.Text);
        }
        public bool UseCache { get; set; } = true;
        public string PlaceHolderText { get => Entry.Placeholder; set => Entry.Placeholder = value; }
        public Keyboard Keyboard { get => Entry.Keyboard; set => Entry.Keyboard = value; }
        /// <summary>
        /// Order matters: blanks are rejected first, then the untrimmed code is checked against the
        /// cache and added, and only then is it raised trimmed. Example: " A1 " and then "A1" are
        /// different cache keys, so both pass and each raises "A1".
        /// </summary>
        public void OnScanned(string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return;
            if (UseCache && cache.Contains(code)) return;
            if (UseCache) cache.Add(code);
            BarcodeScanned?.Invoke(this, code.Trim());
        }
        /// <summary>
        /// Hides the base member; focus and unfocus act on the inner entry.
        /// </summary>
        public new void ClearFocus() => Entry.Unfocus();
        public void RequestFocus() => Entry.Focus();
    }

    public class SwitchCustom : Switch { }

    public class VelroDexPicker : Picker
    {
        /// <summary>
        /// Maps codes to display texts; the picker's Items mirror its Values in enumeration order.
        /// </summary>
        Dictionary<int, string> itemsSource;
        public AutoAdjustFontSizeTypes AutoAdjustFontSizeSupport { get; set; }
        public Thickness Padding { get; set; }
        /// <summary>Code/text pairs: the texts are shown, SelectedKey is the code of the chosen one.</summary>
        public new Dictionary<int, string> ItemsSource
        {
            get => itemsSource;
            // Setting a map replaces all items; null leaves the picker empty.
            set { itemsSource = value; Items.Clear(); if (value != null) foreach (var v in value.Values) Items.Add(v); }
        }
        public int SelectedKey
        {
            // Takes the key at the same position as the selected text, relying on Keys and Values
            // enumerating in matching order. Example: {10:"Oak", 20:"Pine"} with "Pine" chosen
            // (index 1) gives 20. No map or no selection gives -1.
            get => itemsSource == null || SelectedIndex < 0 ? -1 : itemsSource.Keys.ElementAt(SelectedIndex);
            // A key missing from the map, or no map at all, gives -1 and clears the selection.
            set => SelectedIndex = itemsSource == null ? -1 : itemsSource.Keys.ToList().IndexOf(value);
        }
        public event EventHandler<double> FontResized;
        public event EventHandler<FontAttributes> FontAttributesChanged;
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Base handling runs first, then the font events report the new value.
            if (propertyName == FontSizeProperty.PropertyName) FontResized?.Invoke(this, FontSize);
            else if (propertyName == FontAttributesProperty.PropertyName) FontAttributesChanged?.Invoke(this, FontAttributes);
        }
    }

    public class VelroDexBaseTimePicker : TimePicker
    {
        public event EventHandler Cancelled;
        public event EventHandler TimeChanged;
        public string AlertTitle { get; set; }
        public TimeSpan? LowerLimit { get; set; }
        public TimeSpan? UpperLimit { get; set; }
        public string LowerLimitWarningText { get; set; }
        /// <summary>The platform picker calls this when the user sets a time.</summary>
        public void SendTimeChange()
        {
            // Example: with LowerLimit 08:00 and 07:30 picked, the alert shows the warning text
            // followed by 08:00 in short time format, and Cancelled is raised instead of
            // TimeChanged. The alert is not awaited, so Cancelled fires while it is still open.
            if (LowerLimit.HasValue && Time < LowerLimit.Value)
            {
                Alert.DisplayCustomAlert(AlertTitle, LowerLimitWarningText + DateTime.Today.Add(LowerLimit.Value).ToString("t"), "OK");
                Cancelled?.Invoke(this, EventArgs.Empty);
                return;
            }
            TimeChanged?.Invoke(this, EventArgs.Empty);
        }
        public void SendCancellation() => Cancelled?.Invoke(this, EventArgs.Empty);
    }

    public class VelroDexTimePicker : VelroDexBaseTimePicker, IVelroDexTimePicker
    {
        /// <summary>
        /// Today's date combined with the picked time.
        /// </summary>
        public DateTime DateTime => DateTime.Today.Add(Time);
        public void OpenPickerDialog() => Focus();
    }

    public class VelroDexList : ListView
    {
        /// <summary>
        /// RetainElement keeps a cell for each item instead of recycling cells between rows.
        /// </summary>
        public VelroDexList() : base(ListViewCachingStrategy.RetainElement) { }
        /// <summary>Rows alternate their background colour.</summary>
        public bool AlternateRowColor { get; set; }
        /// <summary>
        /// Uses the given sequence itself as ItemsSource.
        /// </summary>
        public void AssignList(IEnumerable items, bool refresh = false) => ItemsSource = items;
        public event EventHandler FocusRequested;
        public event EventHandler SelectorHided;
        /// <summary>Enter in the list runs the page's primary button unless this is off.</summary>
        public bool ExecutePrimaryButtonOnEnter { get; set; } = true;
    }

    /// <summary>A list whose selected row is expanded to show its DynamicContent.</summary>
    public class VelroDexListView : VelroDexList
    {
        /// <summary>
        /// Only cells the list has already made, keeping the VelroDexViewCell ones.
        /// </summary>
        IEnumerable<VelroDexViewCell> Cells => ((ITemplatedItemsView<Cell>)this).TemplatedItems.OfType<VelroDexViewCell>();
        public void ExpandCell(object bindingContext)
        {
            SelectedItem = bindingContext;
            // Expands and shows the dynamic content of each cell whose BindingContext equals the
            // item, and collapses all others.
            foreach (var c in Cells) c.IsExpanded = c.ShowDynamicContent = Equals(c.BindingContext, bindingContext);
        }
        public void ContractCell()
        {
            // Collapses only the cells currently marked expanded.
            foreach (var c in Cells.Where(c => c.IsExpanded)) c.IsExpanded = c.ShowDynamicContent = false;
        }
    }

    /// <summary>A row showing its static content; the row actions (DynamicContent) are given on Android as context actions.</summary>
    public class VelroDexViewCell : ViewCell
    {
        /// <summary>
        /// Holds StaticContent first and DynamicContent after it while that is shown.
        /// </summary>
        readonly StackLayout layout = new StackLayout { Spacing = 0 };
        View staticContent;
        public VelroDexViewCell() { View = layout; }
        public Color BackgroundColor { get => layout.BackgroundColor; set => layout.BackgroundColor = value; }
        public View StaticContent
        {
            get => staticContent;
            // Removes the previous static view and inserts the new one at index 0, so it stays
            // above any dynamic content.
            set { if (staticContent != null) layout.Children.Remove(staticContent); staticContent = value; if (value != null) layout.Children.Insert(0, value); }
        }
        public View DynamicContent { get; set; }
        public bool IsExpanded { get; set; }
        public bool ShowDynamicContent
        {
            // True only when DynamicContent exists and sits in the layout.
            get => DynamicContent != null && layout.Children.Contains(DynamicContent);
            // Does nothing without DynamicContent or when the state already matches, so the view
            // is never added twice.
            set { if (DynamicContent == null || value == ShowDynamicContent) return; if (value) layout.Children.Add(DynamicContent); else layout.Children.Remove(DynamicContent); }
        }
    }

    public class VelroDexListCell : ViewCell
    {
        /// <summary>
        /// Scans ItemsSource on each read to find the item's position; -1 outside a ListView, or
        /// when the item is absent.
        /// </summary>
        public int ItemsContextSourcePosition => (Parent as ListView)?.ItemsSource?.Cast<object>().ToList().IndexOf(BindingContext) ?? -1;
        public Color AlternatingBackgroundColor { get; set; } = Color.FromHex("#F5F5F5");
        public void ChangeBackgroundColor(Color color) { if (View != null) View.BackgroundColor = color; }
    }

    /// <summary>A list whose rows can be dragged to a new place while sorting is on.</summary>
    public class VelroDexDragSortListView : VelroDexList, IDraggable, IDroppable
    {
        bool enableSort;
        public event EventHandler OnDragStarted;
        public event EventHandler OnDragFinished;
        public event EventHandler OnDropped;
        public event EventHandler<DataChangeEventArgs<bool>> EnableSortFlagChanged;
        public bool RestrictDepartedReorder { get; set; }
        public void StartDragging(object element) => OnDragStarted?.Invoke(this, EventArgs.Empty);
        public void StopDragging(object element) => OnDragFinished?.Invoke(this, EventArgs.Empty);
        public void Drop(object element) => OnDropped?.Invoke(this, EventArgs.Empty);
        /// <summary>Rows are dragged in the list's own copy, so the caller's sequence keeps its order.</summary>
        public new void AssignList(IEnumerable items, bool refresh = false) => ItemsSource = new System.Collections.ObjectModel.ObservableCollection<object>(items?.Cast<object>() ?? new object[0]);
        public bool EnableSort
        {
            get => enableSort;
            // Raises EnableSortFlagChanged only on a real change, with the old and new values.
            set { if (enableSort == value) return; var old = enableSort; enableSort = value; EnableSortFlagChanged?.Invoke(this, new DataChangeEventArgs<bool>(old, value)); }
        }
    }

    public class ShadowLayout : StackLayout
    {
        /// <summary>
        /// Xamarin.Forms calls propertyChanged only when the value changes, whether it was set by a
        /// binding or by the setter.
        /// </summary>
        public static readonly BindableProperty EnableShadowProperty = BindableProperty.Create(nameof(EnableShadow), typeof(bool), typeof(ShadowLayout), false,
            propertyChanged: (b, o, n) => ((ShadowLayout)b).EnableShadowChanged?.Invoke(b, new DataChangeEventArgs<bool>((bool)o, (bool)n)));
        public event EventHandler<DataChangeEventArgs<bool>> EnableShadowChanged;
        public bool EnableShadow { get => (bool)GetValue(EnableShadowProperty); set => SetValue(EnableShadowProperty, value); }
        public bool HideHorizontalLimits { get; set; }
        public bool HideVerticalLimits { get; set; }
    }

    public class FocusableStackLayout : StackLayout { }

    public class InputModeAdjusterView : ContentView, ISoftInputModeAdjuster
    {
        public bool InvalidateAdjustOnLittleSpace { get; set; }
        public event EventHandler<bool> ContentPageDialogChanged;
        public event EventHandler OrientationChanged;
    }

    public class PopupContentView : ContentView, ISoftInputModeAdjuster
    {
        public bool InvalidateAdjustOnLittleSpace { get; set; }
        public event EventHandler<bool> ContentPageDialogChanged;
        public event EventHandler OrientationChanged;
    }

    /// <summary>Keeps a numeric scanning input to digits once the numeric keyboard is replaced by raw number input.</summary>
    public class BarcodeScanningBehavior : Behavior<StackLayout>
    {
        /// <summary>
        /// Hooks only a BarcodeScanningInput's inner entry; any other StackLayout is left alone.
        /// </summary>
        protected override void OnAttachedTo(StackLayout bindable) { base.OnAttachedTo(bindable); if (bindable is BarcodeScanningInput input) input.Entry.TextChanged += OnTextChanged; }
        protected override void OnDetachingFrom(StackLayout bindable) { if (bindable is BarcodeScanningInput input) input.Entry.TextChanged -= OnTextChanged; base.OnDetachingFrom(bindable); }
        /// <summary>
        /// Strips every non-digit: "12a3" becomes "123". Setting Text raises TextChanged again, but
        /// the text is then all digits, so no further set follows.
        /// </summary>
        void OnTextChanged(object sender, TextChangedEventArgs e) { var digits = new string((e.NewTextValue ?? string.Empty).Where(char.IsDigit).ToArray()); if (digits != (e.NewTextValue ?? string.Empty)) ((Entry)sender).Text = digits; }
    }

    /// <summary>A picker shown as a frame; it asks its platform renderer to open the picking dialog.</summary>
    public class BasePicker : Frame
    {
        public event EventHandler PickerDialogOpened;
        /// <summary>
        /// Only raises the event; whoever handles it opens the dialog.
        /// </summary>
        public void OpenPickerDialog() => PickerDialogOpened?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>A control that takes Enter in a popup before the primary button when nothing has focus.</summary>
    public interface IKeyboardablePopupPriority { }

    /// <summary>A button showing an icon-font glyph.</summary>
    public class IconButton : Button { }

    /// <summary>A label that acts as a link: Enter or a tap sends Tapped.</summary>
    public class VelroDexLinkLabel : Label
    {
        public static readonly BindableProperty IsTextUnderlinedProperty = BindableProperty.Create(nameof(IsTextUnderlined), typeof(bool), typeof(VelroDexLinkLabel), false);
        public bool IsTextUnderlined { get => (bool)GetValue(IsTextUnderlinedProperty); set => SetValue(IsTextUnderlinedProperty, value); }
        public event EventHandler Tapped;
        public System.Windows.Input.ICommand Command { get; set; }
        /// <summary>
        /// Tapped is raised first, then Command runs with the BindingContext as its parameter when
        /// CanExecute allows it.
        /// </summary>
        public void SendTapped() { Tapped?.Invoke(this, EventArgs.Empty); if (Command?.CanExecute(BindingContext) == true) Command.Execute(BindingContext); }
    }

    /// <summary>A scanning input that remembers what was scanned and offers it back, filtered by what is typed.</summary>
    public class BarcodeHistoryScanningInput : BarcodeScanningInput
    {
        /// <summary>
        /// Most recent code first, with no duplicates.
        /// </summary>
        readonly List<string> history = new List<string>();
        List<string> matches = new List<string>();
        string typedText = string.Empty;
        int index = -1;
        /// <summary>
        /// Moves a code to the front. BarcodeScanned only fires for codes OnScanned accepts, so
        /// with UseCache on, a code enters the history once and is not moved again.
        /// </summary>
        public BarcodeHistoryScanningInput() { BarcodeScanned += (s, code) => { history.Remove(code); history.Insert(0, code); }; }
        public bool IsHistoryShowed { get; private set; }
        /// <summary>
        /// An empty list while the menu is hidden.
        /// </summary>
        public IReadOnlyList<string> ShownHistory => IsHistoryShowed ? matches : new List<string>();
        /// <summary>
        /// Must run before FilterHistory, which matches against this text, and before
        /// DismissHistoryMenu, which puts it back.
        /// </summary>
        public void SaveTextBeforeShowHistoryMenu() => typedText = Entry.Text ?? string.Empty;
        /// <summary>
        /// Case-insensitive prefix match that resets the browsing position. Example: typed "ab"
        /// over ["AB12", "X9", "abc"] gives ["AB12", "abc"] and true. Empty typed text matches
        /// everything but returns false.
        /// </summary>
        public bool FilterHistory() { matches = history.Where(h => h.StartsWith(typedText, StringComparison.OrdinalIgnoreCase)).ToList(); index = -1; return typedText.Length > 0 && matches.Count > 0; }
        public void ShowHistoryMenu() => IsHistoryShowed = true;
        public void CloseHistoryMenu() => IsHistoryShowed = false;
        public void DismissHistoryMenu() { Entry.Text = typedText; IsHistoryShowed = false; }
        /// <summary>
        /// Steps down the match list into the entry's text and stops at the last match.
        /// </summary>
        public void GoNextHistory() { if (index < matches.Count - 1) Entry.Text = matches[++index]; }
        /// <summary>
        /// Steps back up; going above the first match returns to index -1 and restores the typed
        /// text.
        /// </summary>
        public void GoPreviousHistory() { if (index > 0) Entry.Text = matches[--index]; else { index = -1; Entry.Text = typedText; } }
    }

    /// <summary>A camera view: the platform renderer shows the preview, takes the picture and hands back the processed result.</summary>
    public class VelroDexCamera : View
    {
        public event EventHandler TakePictureRequested;
        public event EventHandler<bool> FlashRequested;
        public event EventHandler<Objects.PictureTakenEventArgs> PictureTaken;
        public bool HasFlash { get; set; }
        public int CompressionQuality { get; set; } = 80;
        public int PictureMaxDimension { get; set; } = 1600;
        public int ThumbnailsSize { get; set; } = 200;
        public int ThumbnailQuality { get; set; } = 60;
        public void TakePicture() => TakePictureRequested?.Invoke(this, EventArgs.Empty);
        public void SwitchFlash(bool on) => FlashRequested?.Invoke(this, on);
        /// <summary>
        /// Last known position, or null when none is known or the lookup throws.
        /// </summary>
        public async Task<Xamarin.Essentials.Location> GetGpsInfo() { try { return await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync(); } catch (Exception) { return null; } }
        /// <summary>
        /// Awaits the processing task and then raises PictureTaken; as async void, the caller does
        /// not wait for it.
        /// </summary>
        public async void Invoke(Task<Objects.PictureTakenEventArgs> picture) => PictureTaken?.Invoke(this, await picture);
    }

    /// <summary>Where a signature is drawn; the platform renderer keeps the strokes and makes the image when asked to accept.</summary>
    public class SignatureLayout : BoxView
    {
        /// <summary>
        /// Null until SetImage gives data, which is what IsBlank tests.
        /// </summary>
        byte[] image;
        public event Func<object, EventArgs, Task> SignatureAccepted;
        public object Strokes { get; set; }
        public bool IsBlank => image == null;
        public void SetImage(byte[] data) => image = data;
        public async Task AcceptSignature()
        {
            // Awaits each handler in turn, in subscription order; a plain multicast call would
            // return only the last handler's task.
            if (SignatureAccepted != null) foreach (Func<object, EventArgs, Task> h in SignatureAccepted.GetInvocationList()) await h(this, EventArgs.Empty);
        }
        /// <summary>
        /// The stored bytes, or null when blank, as an already completed task.
        /// </summary>
        public Task<byte[]> GetImageAsync() => Task.FromResult(image);
    }
}

namespace Brironix.VelroDex.Common.UI.Behaviors
{
    /// <summary>Marks a tally entry that shows its own validity colour, so the focus highlight leaves its colour alone.</summary>
    public class EntryTallyColorValidation : Behavior<Entry> { }

    public class StringLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }
        protected override void OnAttachedTo(Entry bindable) { base.OnAttachedTo(bindable); bindable.TextChanged += OnTextChanged; }
        protected override void OnDetachingFrom(Entry bindable) { bindable.TextChanged -= OnTextChanged; base.OnDetachingFrom(bindable); }
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Cuts longer text to MaxLength: with 5, "ABCDEF" becomes "ABCDE". A MaxLength of 0 or
            // less sets no limit.
            if (MaxLength > 0 && e.NewTextValue?.Length > MaxLength) ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
        }
    }
}
