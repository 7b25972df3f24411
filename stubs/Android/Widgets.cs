// Stand-in for Mono.Android's Android.Widget members the apps call: widgets hold text, values and children, and raise their events.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context c) : base(c) { }
        public new class LayoutParams : MarginLayoutParams { public LayoutParams(int w, int h) : base(w, h) { } public LayoutParams(int w, int h, GravityFlags g) : base(w, h) { Gravity = g; } public GravityFlags Gravity { get; set; } }
    }
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context c) : base(c) { }
        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags g) => Gravity = g;
        public ViewStates WindowVisibility => Visibility;
        public new class LayoutParams : MarginLayoutParams { public LayoutParams(int w, int h) : base(w, h) { } public LayoutParams(int w, int h, float weight) : base(w, h) { Weight = weight; } public float Weight { get; set; } public GravityFlags Gravity { get; set; } }
    }
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context c) : base(c) { }
        public new class LayoutParams : MarginLayoutParams { public LayoutParams(int w, int h) : base(w, h) { } public void AddRule(LayoutRules r) { } public void AddRule(LayoutRules r, int anchor) { } }
    }
    public enum LayoutRules { AlignParentLeft = 9, AlignParentRight = 11, CenterInParent = 13, CenterVertical = 15, RightOf = 1, LeftOf = 0 }
    public class HorizontalScrollView : FrameLayout { public HorizontalScrollView(Context c) : base(c) { } }
    public class ScrollView : FrameLayout { public ScrollView(Context c) : base(c) { } }
    public class ActionMenuView : LinearLayout { public ActionMenuView(Context c) : base(c) { } }

    public partial class TextView : View
    {
        string text = "";
        public TextView(Context c) : base(c) { }
        /// <summary>
        /// Watchers and events run here only when the text actually changes, and beforeTextChanged
        /// is never called. Android's TextView calls beforeTextChanged, onTextChanged and
        /// afterTextChanged on every setText, even when the new text equals the old.
        /// </summary>
        public virtual string Text { get => text; set { var old = text; text = value ?? ""; if (old != text) RaiseTextChanged(old); } }
        public Java.Lang.ICharSequence TextFormatted { get => new Java.Lang.String(Text); set => Text = value?.ToString(); }
        public string Hint { get; set; }
        public float TextSize { get; set; } = 14;
        public Typeface Typeface { get; set; }
        public Color CurrentTextColor { get; private set; }
        public Android.Content.Res.ColorStateList TextColors => new Android.Content.Res.ColorStateList(CurrentTextColor);
        public GravityFlags Gravity { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public int MaxLines { get; private set; }
        public virtual InputTypes InputType { get; set; }
        public IKeyListener KeyListener { get; set; }
        public ITransformationMethod TransformationMethod { get; set; }
        public ImeAction ImeOptions { get; set; }
        public IInputFilter[] Filters { get; private set; } = new IInputFilter[0];
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        public bool AllCaps { get; private set; }
        public void SetText(string t, BufferType b) => Text = t;
        public void SetText(Java.Lang.ICharSequence t, BufferType b) => Text = t?.ToString();
        public void SetTextColor(Color c) => CurrentTextColor = c;
        /// <summary>
        /// The unit is ignored and TextSize keeps the raw number, whereas Android converts the size
        /// by the unit and its getTextSize reports pixels.
        /// </summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
        public void SetAllCaps(bool b) => AllCaps = b;
        public void SetSingleLine(bool b) => MaxLines = b ? 1 : 0;
        public void SetSingleLine() => MaxLines = 1;
        public void SetMaxLines(int n) => MaxLines = n;
        public void SetMinLines(int n) { }
        public void SetLines(int n) => MaxLines = n;
        public void SetFilters(IInputFilter[] f) => Filters = f;
        public void SetRawInputType(InputTypes t) => InputType = t;
        public void SetSelectAllOnFocus(bool b) { }
        public void SetHintTextColor(Color c) { }
        public void SetTypeface(Typeface t, TypefaceStyle s) => Typeface = t;
        /// <summary>
        /// An index past the end is cut to the text length here, and the two-argument overload
        /// accepts any range. Android throws IndexOutOfBoundsException for positions outside the
        /// text.
        /// </summary>
        public void SetSelection(int i) { SelectionStart = SelectionEnd = Math.Min(i, Text.Length); }
        public void SetSelection(int a, int b) { SelectionStart = a; SelectionEnd = b; }
        public void SelectAll() => SetSelection(0, Text.Length);
        public void SetCompoundDrawablesWithIntrinsicBounds(int l, int t, int r, int b) { }
        /// <summary>
        /// Counts only the newline-separated lines of the text. Android's getLineCount counts
        /// laid-out lines, wrapped ones included, and gives 0 before layout.
        /// </summary>
        public int LineCount => Text.Split('\n').Length;
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        public void AddTextChangedListener(ITextWatcher w) => watchers.Add(w);
        public void RemoveTextChangedListener(ITextWatcher w) => watchers.Remove(w);
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        void RaiseTextChanged(string old)
        {
            var s = new SpannableStringBuilder(text);
            foreach (var w in watchers.ToList()) w.OnTextChanged(s, 0, old.Length, text.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
            foreach (var w in watchers.ToList()) w.AfterTextChanged(s);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(s));
            // Each change leaves the cursor at the end of the new text. After setText on an
            // Android EditText, the cursor sits at the start.
            SelectionStart = SelectionEnd = text.Length;
        }
        public bool OnEditorAction(ImeAction a)
        {
            var e = new EditorActionEventArgs(false, a, null); EditorAction?.Invoke(this, e);
            if (!e.Handled && editorActionListener != null) return editorActionListener.OnEditorAction(this, a, null);
            return e.Handled;
        }
        IOnEditorActionListener editorActionListener;
        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorActionListener = l;
        public enum BufferType { Normal, Spannable, Editable }
        public interface IOnEditorActionListener { bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e); }
        public class EditorActionEventArgs : EventArgs { public EditorActionEventArgs(bool handled, ImeAction id, KeyEvent e) { Handled = handled; ActionId = id; Event = e; } public bool Handled { get; set; } public ImeAction ActionId { get; } public KeyEvent Event { get; } }
    }
    public class EditText : TextView { public EditText(Context c) : base(c) { Focusable = true; FocusableInTouchMode = true; } }
    public class AutoCompleteTextView : EditText { public AutoCompleteTextView(Context c) : base(c) { } }
    public class Button : TextView { public Button(Context c) : base(c) { Focusable = true; } }
    public class CompoundButton : Button
    {
        bool isChecked;
        public CompoundButton(Context c) : base(c) { }
        public bool Checked { get => isChecked; set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); } }
        public void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool c) { IsChecked = c; } public bool IsChecked { get; } }
    }
    public class Switch : CompoundButton
    {
        public Switch(Context c) : base(c) { }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
        public Android.Graphics.Drawables.Drawable ThumbDrawable { get; set; } = new Android.Graphics.Drawables.Drawable();
        public Android.Graphics.Drawables.Drawable TrackDrawable { get; set; } = new Android.Graphics.Drawables.Drawable();
    }
    public class CheckBox : CompoundButton { public CheckBox(Context c) : base(c) { } }
    public class ImageView : View
    {
        public ImageView(Context c) : base(c) { }
        public void SetImageBitmap(Bitmap b) { }
        public void SetImageDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void SetImageResource(int id) { }
        public void SetScaleType(ScaleType t) { }
        public enum ScaleType { FitCenter, CenterInside, CenterCrop }
    }
    public class ImageButton : ImageView { public ImageButton(Context c) : base(c) { } }
    public enum ToastLength { Short = 0, Long = 1 }
    public class Toast : Java.Lang.Object
    {
        string text;
        public static Toast MakeText(Context c, string text, ToastLength l) { var t = new Toast { text = text, View = new LinearLayout(c) { Background = new Android.Graphics.Drawables.Drawable() } }; ((ViewGroup)t.View).AddView(new TextView(c) { Id = Android.Resource.Id.Message }); return t; }
        public static Toast MakeText(Context c, int resId, ToastLength l) => MakeText(c, c.Resources.GetString(resId), l);
        public View View { get; set; }
        public void SetText(string t) => text = t;
        public void SetGravity(GravityFlags g, int x, int y) { }
        public void Show() => DeviceHost.Toast(text);
    }

    public interface IAdapter { int Count { get; } Java.Lang.Object GetItem(int position); long GetItemId(int position); View GetView(int position, View convertView, ViewGroup parent); }
    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        /// <summary>
        /// Does nothing in this stub. Android's BaseAdapter tells its registered observers, so an
        /// attached ListView or Spinner lays its items out again.
        /// </summary>
        public void NotifyDataSetChanged() { }
    }
    public abstract class BaseAdapter<T> : BaseAdapter { public abstract T this[int position] { get; } }
    public class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        public AdapterView(Context c) : base(c) { }
        public int SelectedItemPosition { get; protected set; } = InvalidPosition;
        /// <summary>
        /// Gives the selected position itself, whereas Android returns the adapter's item id for
        /// the selected row.
        /// </summary>
        public long SelectedItemId => SelectedItemPosition;
        public View SelectedView => GetChildAt(SelectedItemPosition - FirstVisiblePosition);
        public int FirstVisiblePosition => 0;
        public virtual int Count => (adapter as IAdapter)?.Count ?? 0;
        protected IAdapter adapter;
        public virtual void SetSelection(int position) => SelectedItemPosition = position;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        /// <summary>
        /// Returns true even with no ItemClick handler. Android returns true only when an
        /// item-click listener was called, and it also plays the click sound.
        /// </summary>
        public bool PerformItemClick(View v, int position, long id) { ItemClick?.Invoke(this, new ItemClickEventArgs(this, v, position, id)); return true; }
        public int PointToPosition(int x, int y) { for (int i = ChildCount - 1; i >= 0; i--) { var c = GetChildAt(i); if (c.Visibility == ViewStates.Visible && new Android.Graphics.Rect(c.Left, c.Top, c.Right, c.Bottom).Contains(x, y)) return FirstVisiblePosition + i; } return InvalidPosition; }
        public class ItemClickEventArgs : EventArgs { public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; } public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; } }
    }
    public class AbsListView : AdapterView
    {
        public AbsListView(Context c) : base(c) { }
        public Android.Graphics.Drawables.Drawable Selector { get; set; }
        public void SetDrawSelectorOnTop(bool b) { }
        public void SetItemChecked(int position, bool value) { if (value) SelectedItemPosition = position; }
        public ChoiceMode ChoiceMode { get; set; }
    }
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }
    public class ListView : AbsListView
    {
        public ListView(Context c) : base(c) { }
        public ListView(Context c, Android.Util.IAttributeSet attrs, int defStyle) : base(c) { }
        public int DividerHeight { get; set; }
        public bool ItemsCanFocus { get; set; }
        public IListAdapter Adapter { get => adapter as IListAdapter; set => adapter = value; }
        public void SetAdapter(IListAdapter a) => adapter = a;
        public void SetSelectionFromTop(int position, int y) => SetSelection(position);
        protected virtual void LayoutChildren() { }
        public override bool OnInterceptTouchEvent(MotionEvent e) => false;
    }
    public class Spinner : AdapterView
    {
        public Spinner(Context c) : base(c) { }
        public ISpinnerAdapter Adapter { get => adapter as ISpinnerAdapter; set => adapter = value; }
    }
    public class SearchView : LinearLayout
    {
        public SearchView(Context c) : base(c) { }
        public string Query { get; private set; }
        public void SetQuery(string q, bool submit) => Query = q;
        public string QueryHint { get; set; }
    }
    public class NumberPicker : LinearLayout
    {
        int value;
        public NumberPicker(Context c) : base(c) { AddView(new EditText(c) { Id = Android.Content.Res.Resources.AndroidIds["numberpicker_input"] }); }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        /// <summary>
        /// Any value is stored, and ValueChanged fires on every programmatic change. Android clamps
        /// or wraps the value into MinValue..MaxValue and calls its value-change listener only for
        /// changes the user makes.
        /// </summary>
        public int Value { get => value; set { var old = this.value; this.value = value; if (old != value) ValueChanged?.Invoke(this, new ValueChangeEventArgs(this, old, value)); } }
        public bool WrapSelectorWheel { get; set; }
        string[] displayed;
        public virtual string[] GetDisplayedValues() => displayed;
        public virtual void SetDisplayedValues(string[] v) => displayed = v;
        public virtual void SetFormatter(IFormatter f) { }
        public event EventHandler<ValueChangeEventArgs> ValueChanged;
        public event EventHandler<ScrollEventArgs> Scroll;
        public interface IFormatter { string Format(int value); }
        public class ValueChangeEventArgs : EventArgs { public ValueChangeEventArgs(NumberPicker p, int o, int n) { Picker = p; OldVal = o; NewVal = n; } public NumberPicker Picker { get; } public int OldVal { get; } public int NewVal { get; } }
        public class ScrollEventArgs : EventArgs { public ScrollEventArgs(NumberPicker p, NumberPickerScrollState s) { ScrollState = s; } public NumberPickerScrollState ScrollState { get; } }
    }
    public enum NumberPickerScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }
    public partial class DatePicker : FrameLayout
    {
        public DatePicker(Context c) : base(c) { }
        public int Year { get; private set; } = DateTime.Today.Year;
        public int Month { get; private set; } = DateTime.Today.Month - 1;
        public int DayOfMonth { get; private set; } = DateTime.Today.Day;
        public void UpdateDate(int y, int m, int d) { Year = y; Month = m; DayOfMonth = d; }
        public DateTime DateTime { get => new DateTime(Year, Month + 1, DayOfMonth); set => UpdateDate(value.Year, value.Month - 1, value.Day); }
        /// <summary>
        /// The listener is dropped, so no date change is ever reported to it. Android keeps the
        /// listener and calls it when the date changes.
        /// </summary>
        public void Init(int y, int m, int d, IOnDateChangedListener l) => UpdateDate(y, m, d);
        public long MinDate { get; set; }
        public long MaxDate { get; set; }
        public interface IOnDateChangedListener { void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth); }
    }
    public class TimePicker : FrameLayout
    {
        public TimePicker(Context c) : base(c) { }
        public int Hour { get; set; }
        public int Minute { get; set; }
        public Java.Lang.Integer CurrentHour { get => new Java.Lang.Integer(Hour); set => Hour = value.IntValue(); }
        public Java.Lang.Integer CurrentMinute { get => new Java.Lang.Integer(Minute); set => Minute = value.IntValue(); }
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object { public ColorStateList(Android.Graphics.Color c) { DefaultColor = c; } public int DefaultColor { get; } public static ColorStateList ValueOf(Android.Graphics.Color c) => new ColorStateList(c); }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object { public bool JavaScriptEnabled { get; set; } public bool BuiltInZoomControls { get; set; } public bool DisplayZoomControls { get; set; } public bool LoadWithOverviewMode { get; set; } public bool UseWideViewPort { get; set; } public bool AllowFileAccess { get; set; } public bool AllowFileAccessFromFileURLs { get; set; } public bool AllowUniversalAccessFromFileURLs { get; set; } }
    public partial class WebView : Android.Widget.FrameLayout
    {
        public WebView(Context c) : base(c) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public void LoadUrl(string url) { Url = url; DeviceHost.OpenedUris.Add(url); }
    }
}
