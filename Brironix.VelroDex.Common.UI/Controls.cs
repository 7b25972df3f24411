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
    public class DataChangeEventArgs<T> : EventArgs
    {
        public DataChangeEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
        public T OldValue { get; }
        public T NewValue { get; }
    }

    public class VelroDexButton : Button
    {
        public enum ButtonKind { Primary, PrimaryAccent, Secondary, Danger, Large }
        public static readonly BindableProperty KindProperty = BindableProperty.Create(nameof(Kind), typeof(ButtonKind), typeof(VelroDexButton), ButtonKind.Primary);
        public ButtonKind Kind { get => (ButtonKind)GetValue(KindProperty); set => SetValue(KindProperty, value); }
        public string Icon { get; set; }
        public AutoAdjustFontSizeTypes AutoAdjustFontSizeSupport { get; set; }
        public void RequestFocus() => Focus();
    }

    public class MainMenuButton : VelroDexButton
    {
        public Color BGcolor { get => BackgroundColor; set => BackgroundColor = value; }
        public Color TxtColor { get => TextColor; set => TextColor = value; }
        public Color IconColor { get; set; }
    }

    public class VelroDexLabel : Label, IAutoAdjustableFontElement
    {
        public static readonly BindableProperty AutoAdjustFontSizeSupportProperty = BindableProperty.Create(nameof(AutoAdjustFontSizeSupport), typeof(AutoAdjustFontSizeTypes), typeof(VelroDexLabel), AutoAdjustFontSizeTypes.Default);
        public AutoAdjustFontSizeTypes AutoAdjustFontSizeSupport { get => (AutoAdjustFontSizeTypes)GetValue(AutoAdjustFontSizeSupportProperty); set => SetValue(AutoAdjustFontSizeSupportProperty, value); }
        public bool AutoSizeMinimum { get; set; }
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
        public BaseEntry() { Focused += (s, e) => { if (selectAllOnFocus) SelectAllText(); }; }
        /// <summary>Someone handles Completed, so Enter on a hardware keyboard completes the entry.</summary>
        public bool HasCompleteSuscription => completed != null;
        event EventHandler completed;
        public new event EventHandler Completed { add { completed += value; base.Completed += value; } remove { completed -= value; base.Completed -= value; } }
        public bool InstantSoftKeyboard { get; set; } = true;
        public bool PermissiveNumericKeyboard { get; set; }
        public void SelectAllOnFocus(bool value) => selectAllOnFocus = value;
        public void SelectAllText() { CursorPosition = 0; SelectionLength = Text?.Length ?? 0; }
        public void RequestSoftKeyboard() => Focus();
        public void RequestFocus() => Focus();
        public void SetFocus() => Focus();
        public void SetCursorAtTheEnd() { CursorPosition = Text?.Length ?? 0; SelectionLength = 0; }
    }

    /// <summary>An entry that takes typed or scanned barcodes and reports them on Completed.</summary>
    public class BarcodeScanningEntry : BaseEntry
    {
        public bool IsKeyboardNumericByBehavior { get; set; }
        public bool IsHardwareScan { get; private set; }
        public void SetBarcodeHDWScan(bool value) => IsHardwareScan = value;
        public void ForceSendCompleted() => SendCompleted();
    }

    public class BarcodeScanningInput : StackLayout
    {
        readonly List<string> cache = new List<string>();
        public event EventHandler<string> BarcodeScanned;
        public BarcodeScanningEntry Entry { get; } = new BarcodeScanningEntry { StyleId = "barcodeEntry", HorizontalOptions = LayoutOptions.FillAndExpand };
        public BarcodeScanningInput()
        {
            Children.Add(Entry);
            Entry.Completed += (s, e) => OnScanned(Entry.Text);
        }
        public bool UseCache { get; set; } = true;
        public string PlaceHolderText { get => Entry.Placeholder; set => Entry.Placeholder = value; }
        public Keyboard Keyboard { get => Entry.Keyboard; set => Entry.Keyboard = value; }
        public void OnScanned(string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return;
            if (UseCache && cache.Contains(code)) return;
            if (UseCache) cache.Add(code);
            BarcodeScanned?.Invoke(this, code.Trim());
        }
        public new void ClearFocus() => Entry.Unfocus();
        public void RequestFocus() => Entry.Focus();
    }

    public class SwitchCustom : Switch { }

    public class VelroDexPicker : Picker
    {
        Dictionary<int, string> itemsSource;
        public AutoAdjustFontSizeTypes AutoAdjustFontSizeSupport { get; set; }
        public Thickness Padding { get; set; }
        /// <summary>Code/text pairs: the texts are shown, SelectedKey is the code of the chosen one.</summary>
        public new Dictionary<int, string> ItemsSource
        {
            get => itemsSource;
            set { itemsSource = value; Items.Clear(); if (value != null) foreach (var v in value.Values) Items.Add(v); }
        }
        public int SelectedKey
        {
            get => itemsSource == null || SelectedIndex < 0 ? -1 : itemsSource.Keys.ElementAt(SelectedIndex);
            set => SelectedIndex = itemsSource == null ? -1 : itemsSource.Keys.ToList().IndexOf(value);
        }
    }

    public class VelroDexBaseTimePicker : TimePicker { }

    public class VelroDexTimePicker : VelroDexBaseTimePicker, IVelroDexTimePicker
    {
        public event EventHandler Cancelled;
        public event EventHandler TimeChanged;
        public string AlertTitle { get; set; }
        public TimeSpan? LowerLimit { get; set; }
        public string LowerLimitWarningText { get; set; }
        public DateTime DateTime => DateTime.Today.Add(Time);
        public void OpenPickerDialog() => Focus();
        /// <summary>The platform picker calls this when the user sets a time.</summary>
        public void SendTimeChange()
        {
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

    public class VelroDexList : ListView
    {
        public VelroDexList() : base(ListViewCachingStrategy.RetainElement) { }
        /// <summary>Rows alternate their background colour.</summary>
        public bool AlternateRowColor { get; set; }
        public void AssignList(IEnumerable items, bool refresh = false) => ItemsSource = items;
    }

    public class VelroDexListView : VelroDexList { }

    /// <summary>A row showing its static content; the row actions (DynamicContent) are given on Android as context actions.</summary>
    public class VelroDexViewCell : ViewCell
    {
        readonly StackLayout layout = new StackLayout { Spacing = 0 };
        View staticContent;
        public VelroDexViewCell() { View = layout; }
        public Color BackgroundColor { get => layout.BackgroundColor; set => layout.BackgroundColor = value; }
        public View StaticContent
        {
            get => staticContent;
            set { if (staticContent != null) layout.Children.Remove(staticContent); staticContent = value; if (value != null) layout.Children.Insert(0, value); }
        }
        public View DynamicContent { get; set; }
    }

    public class VelroDexListCell : ViewCell
    {
        public int ItemsContextSourcePosition => (Parent as ListView)?.ItemsSource?.Cast<object>().ToList().IndexOf(BindingContext) ?? -1;
        public Color AlternatingBackgroundColor { get; set; } = Color.FromHex("#F5F5F5");
        public void ChangeBackgroundColor(Color color) { if (View != null) View.BackgroundColor = color; }
    }

    /// <summary>A list whose rows can be dragged to a new place while sorting is on.</summary>
    public class VelroDexDragSortListView : VelroDexList
    {
        bool enableSort;
        public event EventHandler OnDragStarted;
        public event EventHandler OnDragFinished;
        public event EventHandler OnDropped;
        public event EventHandler<DataChangeEventArgs<bool>> EnableSortFlagChanged;
        public bool RestrictDepartedReorder { get; set; }
        public bool EnableSort
        {
            get => enableSort;
            set { if (enableSort == value) return; var old = enableSort; enableSort = value; EnableSortFlagChanged?.Invoke(this, new DataChangeEventArgs<bool>(old, value)); }
        }
        /// <summary>Moves the row at <paramref name="from"/> to <paramref name="to"/> as a drag and drop does.</summary>
        public void Move(int from, int to)
        {
            if (!(ItemsSource is IList list)) return;
            OnDragStarted?.Invoke(this, EventArgs.Empty);
            var item = list[from]; list.RemoveAt(from); list.Insert(to, item);
            OnDropped?.Invoke(this, EventArgs.Empty);
            OnDragFinished?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ShadowLayout : StackLayout
    {
        public static readonly BindableProperty EnableShadowProperty = BindableProperty.Create(nameof(EnableShadow), typeof(bool), typeof(ShadowLayout), false,
            propertyChanged: (b, o, n) => ((ShadowLayout)b).EnableShadowChanged?.Invoke(b, new DataChangeEventArgs<bool>((bool)o, (bool)n)));
        public event EventHandler<DataChangeEventArgs<bool>> EnableShadowChanged;
        public bool EnableShadow { get => (bool)GetValue(EnableShadowProperty); set => SetValue(EnableShadowProperty, value); }
        public bool HideHorizontalLimits { get; set; }
    }

    public class FocusableStackLayout : StackLayout { }

    public class InputModeAdjusterView : ContentView, ISoftInputModeAdjuster
    {
        public bool InvalidateAdjustOnLittleSpace { get; set; }
        public event EventHandler<bool> ContentPageDialogChanged;
        public event EventHandler OrientationChanged;
    }

    public class PopupContentView : ContentView { }

    /// <summary>Where a signature is drawn; the platform renderer keeps the strokes and makes the image when asked to accept.</summary>
    public class SignatureLayout : BoxView
    {
        byte[] image;
        public event Func<object, EventArgs, Task> SignatureAccepted;
        public object Strokes { get; set; }
        public bool IsBlank => image == null;
        public void SetImage(byte[] data) => image = data;
        public async Task AcceptSignature()
        {
            if (SignatureAccepted != null) foreach (Func<object, EventArgs, Task> h in SignatureAccepted.GetInvocationList()) await h(this, EventArgs.Empty);
        }
        public Task<byte[]> GetImageAsync() => Task.FromResult(image);
    }
}

namespace Brironix.VelroDex.Common.UI.Behaviors
{
    public class StringLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }
        protected override void OnAttachedTo(Entry bindable) { base.OnAttachedTo(bindable); bindable.TextChanged += OnTextChanged; }
        protected override void OnDetachingFrom(Entry bindable) { bindable.TextChanged -= OnTextChanged; base.OnDetachingFrom(bindable); }
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (MaxLength > 0 && e.NewTextValue?.Length > MaxLength) ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
        }
    }
}
