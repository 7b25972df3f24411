// Stand-in for Xamarin.Forms.Platform.Android's renderers the apps derive from: they take their element and raise OnElementChanged; nothing draws.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

[assembly: ExportRenderer(typeof(Page), typeof(PageRenderer))]
[assembly: ExportRenderer(typeof(ContentPage), typeof(PageRenderer))]
[assembly: ExportRenderer(typeof(MasterDetailPage), typeof(MasterDetailRenderer))]
[assembly: ExportRenderer(typeof(NavigationPage), typeof(NavigationRenderer))]
[assembly: ExportRenderer(typeof(TabbedPage), typeof(TabbedRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.Button), typeof(ButtonRenderer))]
[assembly: ExportRenderer(typeof(Label), typeof(LabelRenderer))]
[assembly: ExportRenderer(typeof(Entry), typeof(EntryRenderer))]
[assembly: ExportRenderer(typeof(Editor), typeof(EditorRenderer))]
[assembly: ExportRenderer(typeof(Frame), typeof(FrameRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(ListViewRenderer))]
[assembly: ExportRenderer(typeof(SearchBar), typeof(SearchBarRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.Switch), typeof(SwitchRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.ScrollView), typeof(ScrollViewRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(WebViewRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(DatePickerRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.TimePicker), typeof(TimePickerRenderer))]
[assembly: ExportRenderer(typeof(Picker), typeof(PickerRenderer))]
[assembly: ExportCell(typeof(ViewCell), typeof(ViewCellRenderer))]

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }
    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement o, VisualElement n) : base(o, n) { }
    }
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }
        AView View { get; }
        ViewGroup ViewGroup { get; }
        event EventHandler<VisualElementChangedEventArgs> ElementChanged;
        void SetElement(VisualElement element);
        void UpdateLayout();
    }
    public interface IPickerRenderer { void OnClick(); }
    public class FormsViewGroup : ViewGroup { public FormsViewGroup(Context c) : base(c) { } }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context ?? Forms.Context) { }
        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public AView View => this;
        public ViewGroup ViewGroup => this;
        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;
        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChangedTyped;
        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);
        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null) { element.PropertyChanged += OnElementPropertyChanged; Platform.SetRenderer(element, this); }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }
        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
            ElementChanged?.Invoke(this, new VisualElementChangedEventArgs(e.OldElement, e.NewElement));
            ElementChangedTyped?.Invoke(this, e);
        }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
        public virtual void UpdateLayout() { }
        /// <summary>
        /// Android's renderers lay out their child views here. This stub positions nothing, so each
        /// view keeps only the bounds set on it directly.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : Xamarin.Forms.View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }
        [Obsolete] protected ViewRenderer() : base(Forms.Context) { }
        public TNativeView Control { get; private set; }
        protected virtual TNativeView CreateNativeControl() => null;
        protected void SetNativeControl(TNativeView control) { if (Control != null) RemoveView(Control); Control = control; if (control != null) AddView(control); }
        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null) { var c = CreateNativeControl(); if (c != null) SetNativeControl(c); }
            base.OnElementChanged(e);
        }
    }
    public class ViewRenderer : ViewRenderer<Xamarin.Forms.View, AView> { public ViewRenderer(Context context) : base(context) { } }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context) { }
        [Obsolete] public PageRenderer() : base(Forms.Context) { }
    }
    public partial class MasterDetailRenderer : VisualElementRenderer<MasterDetailPage>
    {
        public MasterDetailRenderer(Context context) : base(context) { }
        [Obsolete] public MasterDetailRenderer() : base(Forms.Context) { }
    }
    public class NavigationRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationRenderer(Context context) : base(context) { }
        [Obsolete] public NavigationRenderer() : base(Forms.Context) { }
        /// <summary>
        /// Android's navigation renderer also handles push, insert, remove and pop-to-root requests
        /// and swaps the shown page. This stub reacts to pop requests only.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            if (e.OldElement != null) ((INavigationPageController)e.OldElement).PopRequested -= OnPopped;
            if (e.NewElement != null) ((INavigationPageController)e.NewElement).PopRequested += OnPopped;
            base.OnElementChanged(e);
        }
        // As Android's renderer handles the pop request first, the page leaves the screen while it is still on the stack.
        void OnPopped(object sender, Xamarin.Forms.Internals.NavigationRequestedEventArgs e) => e.Page.SendDisappearing();
    }
    public class TabbedRenderer : VisualElementRenderer<TabbedPage>
    {
        public TabbedRenderer(Context context) : base(context) { }
        [Obsolete] public TabbedRenderer() : base(Forms.Context) { }
        protected virtual void SwitchContent(Page view) { }
    }

    public class FormsEditTextBase : EditText { public FormsEditTextBase(Context c) : base(c) { } }
    public class FormsEditText : FormsEditTextBase { public FormsEditText(Context c) : base(c) { } public bool ShowSoftInputOnFocus { get; set; } = true; }
    public class FormsTextView : TextView { public FormsTextView(Context c) : base(c) { } }

    public class ButtonRenderer : ViewRenderer<Xamarin.Forms.Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(Context context) : base(context) { }
        [Obsolete] public ButtonRenderer() : base(Forms.Context) { }
        protected override global::Android.Widget.Button CreateNativeControl() => new global::Android.Widget.Button(Context);
    }
    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
        [Obsolete] public LabelRenderer() : base(Forms.Context) { }
        protected override TextView CreateNativeControl() => new FormsTextView(Context);
    }
    public abstract class EntryRendererBase<TControl> : ViewRenderer<Entry, TControl> where TControl : AView
    {
        protected EntryRendererBase(Context context) : base(context) { }
    }
    public class EntryRenderer : EntryRendererBase<FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }
        [Obsolete] public EntryRenderer() : base(Forms.Context) { }
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
    }
    public abstract class EditorRendererBase<TControl> : ViewRenderer<Editor, TControl> where TControl : AView
    {
        protected EditorRendererBase(Context context) : base(context) { }
    }
    public class EditorRenderer : EditorRendererBase<FormsEditText>
    {
        public EditorRenderer(Context context) : base(context) { }
        [Obsolete] public EditorRenderer() : base(Forms.Context) { }
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
    }
    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        public FrameRenderer(Context context) : base(context) { }
        [Obsolete] public FrameRenderer() : base(Forms.Context) { }
    }
    public partial class ListViewRenderer : ViewRenderer<Xamarin.Forms.ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(Context context) : base(context) { }
        [Obsolete] public ListViewRenderer() : base(Forms.Context) { }
        protected override global::Android.Widget.ListView CreateNativeControl() => new global::Android.Widget.ListView(Context);
    }
    public class SearchBarRenderer : ViewRenderer<SearchBar, SearchView>
    {
        public SearchBarRenderer(Context context) : base(context) { }
        [Obsolete] public SearchBarRenderer() : base(Forms.Context) { }
        protected override SearchView CreateNativeControl() => new SearchView(Context);
    }
    public class SwitchRenderer : ViewRenderer<Xamarin.Forms.Switch, global::Android.Widget.Switch>
    {
        public SwitchRenderer(Context context) : base(context) { }
        [Obsolete] public SwitchRenderer() : base(Forms.Context) { }
        protected override global::Android.Widget.Switch CreateNativeControl() => new global::Android.Widget.Switch(Context);
    }
    public class ScrollViewRenderer : VisualElementRenderer<Xamarin.Forms.ScrollView>
    {
        public ScrollViewRenderer(Context context) : base(context) { }
        [Obsolete] public ScrollViewRenderer() : base(Forms.Context) { }
        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ScrollView> e) { base.OnElementChanged(e); OnElementChanged(new VisualElementChangedEventArgs(e.OldElement, e.NewElement)); }
    }
    public class WebViewRenderer : ViewRenderer<Xamarin.Forms.WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context) { }
        [Obsolete] public WebViewRenderer() : base(Forms.Context) { }
        protected override global::Android.Webkit.WebView CreateNativeControl() => new global::Android.Webkit.WebView(Context);
    }
    public abstract class DatePickerRendererBase<TControl> : ViewRenderer<Xamarin.Forms.DatePicker, TControl> where TControl : AView
    {
        protected DatePickerRendererBase(Context context) : base(context) { }
    }
    public class DatePickerRenderer : DatePickerRendererBase<EditText>
    {
        public DatePickerRenderer(Context context) : base(context) { }
        [Obsolete] public DatePickerRenderer() : base(Forms.Context) { }
        protected override EditText CreateNativeControl() => new EditText(Context);
    }
    public abstract partial class TimePickerRendererBase<TControl> : ViewRenderer<Xamarin.Forms.TimePicker, TControl> where TControl : AView
    {
        protected TimePickerRendererBase(Context context) : base(context) { }
        /// <summary>
        /// The dialog always uses 24-hour mode, whatever the element's Format, where Xamarin.Forms
        /// chooses from the format or the system setting.
        /// </summary>
        protected virtual global::Android.App.TimePickerDialog CreateTimePickerDialog(int hours, int minutes) => new global::Android.App.TimePickerDialog(Context, this, hours, minutes, true);
    }
    public class TimePickerRenderer : TimePickerRendererBase<EditText>
    {
        public TimePickerRenderer(Context context) : base(context) { }
        [Obsolete] public TimePickerRenderer() : base(Forms.Context) { }
        protected override EditText CreateNativeControl() => new EditText(Context);
    }
    public class PickerRenderer : ViewRenderer<Picker, EditText>, IPickerRenderer
    {
        public PickerRenderer(Context context) : base(context) { }
        [Obsolete] public PickerRenderer() : base(Forms.Context) { }
        protected override EditText CreateNativeControl() => new EditText(Context);
        /// <summary>
        /// Xamarin.Forms' picker renderer opens a dialog listing the items on click. Here OnClick
        /// does nothing.
        /// </summary>
        public virtual void OnClick() { }
    }

    public class CellRenderer : IRegisterable
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(CellRenderer), typeof(Cell), null);
        public AView GetCell(Cell item, AView convertView, ViewGroup parent, Context context) { item.SetValue(RendererProperty, this); return GetCellCore(item, convertView, parent, context); }
        internal static CellRenderer GetRenderer(Cell cell) => (CellRenderer)cell.GetValue(RendererProperty);
        /// <summary>
        /// A cell whose renderer does not override GetCellCore gets an empty LinearLayout in this
        /// stub.
        /// </summary>
        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) => new LinearLayout(context);
        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }
    public class ViewCellRenderer : CellRenderer
    {
        // As Xamarin.Forms' own: the cell's view, drawn by its renderer, in a container.
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var container = new LinearLayout(context);
            var view = (item as ViewCell)?.View;
            if (view == null) return container;
            var r = Platform.GetRenderer(view) ?? Platform.CreateRendererWithContext(view, context);
            if (r == null) { r = new DefaultRenderer(context); r.SetElement(view); }
            container.AddView(r.View);
            return container;
        }
    }
    /// <summary>The renderer of an element no renderer is registered for.</summary>
    public class DefaultRenderer : VisualElementRenderer<VisualElement> { public DefaultRenderer(Context context) : base(context) { } }

    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView> { }
}

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals) { }
    }
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : HandlerAttribute { public ExportCellAttribute(Type handler, Type target) : base(handler, target) { } }
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportImageSourceHandlerAttribute : HandlerAttribute { public ExportImageSourceHandlerAttribute(Type handler, Type target) : base(handler, target) { } }
}
