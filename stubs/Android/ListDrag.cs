// Stand-in for the Mono.Android and Xamarin.Forms.Platform.Android members VelroDex's (002) drag-sort list, list/time-picker renderers and pickers call: touch dispatch, list rows, hit rects, the time-set listener.
namespace Android.Util
{
    public interface IAttributeSet { }
}

namespace Android.Views
{
    public partial class ViewGroup
    {
        /// <summary>Children get no touches on this device: the group sees each touch through OnInterceptTouchEvent, then handles it.</summary>
        public override bool DispatchTouchEvent(MotionEvent e) { OnInterceptTouchEvent(e); return OnTouchEvent(e); }
    }
    public partial class View
    {
        /// <summary>The view's frame in its parent's coordinates.</summary>
        public void GetHitRect(Android.Graphics.Rect r) { r.Left = Left; r.Top = Top; r.Right = Right; r.Bottom = Bottom; }
    }
}

namespace Android.Graphics
{
    public partial class Bitmap
    {
        /// <summary>
        /// Android's CreateBitmap(source) copies the source's pixels and config. This stub makes a
        /// new Argb8888 bitmap from the source's width and height only, so no pixels are carried
        /// over, and it gives null for a null source.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source) => source == null ? null : CreateBitmap(source.Width, source.Height, Config.Argb8888);
    }
}

namespace Java.Lang
{
    public partial class Integer
    {
        public static explicit operator int(Integer i) => i.IntValue();
    }
}

namespace Android.App
{
    public partial class TimePickerDialog
    {
        public interface IOnTimeSetListener { void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute); }
        /// <summary>
        /// Android hands the dialog's TimePicker to OnTimeSet. Here the view argument is always
        /// null, and only the hour and minute come through.
        /// </summary>
        public TimePickerDialog(Android.Content.Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
            : this(context, (s, e) => listener?.OnTimeSet(null, e.HourOfDay, e.Minute), hourOfDay, minute, is24HourView) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public abstract partial class TimePickerRendererBase<TControl> : global::Android.App.TimePickerDialog.IOnTimeSetListener, IPickerRenderer
    {
        public void OnTimeSet(global::Android.Widget.TimePicker view, int hourOfDay, int minute) => Element.Time = new System.TimeSpan(hourOfDay, minute, 0);
        void IPickerRenderer.OnClick() => CreateTimePickerDialog(Element.Time.Hours, Element.Time.Minutes).Show();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using global::Android.Widget;
    using AView = global::Android.Views.View;

    /// <summary>The list lays out one row per cell between an empty header and footer (positions 0 and Count-1, as Xamarin.Forms' adapter has them); each row holds the renderers of its cell's layouts.</summary>
    public partial class ListViewRenderer
    {
        public const int RowHeight = 100, RowWidth = 720;
        INotifyCollectionChanged cells;
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);
            if (cells != null) cells.CollectionChanged -= OnCellsChanged;
            cells = e.NewElement == null ? null : (INotifyCollectionChanged)((ITemplatedItemsView<Cell>)e.NewElement).TemplatedItems;
            if (cells != null) cells.CollectionChanged += OnCellsChanged;
            LayoutRows();
        }
        void OnCellsChanged(object sender, NotifyCollectionChangedEventArgs e) => LayoutRows();
        /// <summary>
        /// Android's ListView asks its adapter for rows as they scroll into view. This stub builds
        /// every row up front and places them itself. A header and footer of height 0 surround rows
        /// of a fixed RowHeight of 100, so three cells stack to a list 300 tall.
        /// </summary>
        void LayoutRows()
        {
            if (Control == null) return;
            Control.RemoveAllViews();
            var rows = new List<AView> { new FrameLayout(Context) };
            // A grouped list gets no cell rows here, only the empty header and footer.
            if (Element != null && !Element.IsGroupingEnabled) rows.AddRange(((ITemplatedItemsView<Cell>)Element).TemplatedItems.Cast<Cell>().Select(Row));
            rows.Add(new FrameLayout(Context));
            var top = 0;
            foreach (var row in rows)
            {
                var h = row is LinearLayout ? RowHeight : 0;
                Control.AddView(row, new global::Android.Views.ViewGroup.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, h));
                row.Layout(0, top, RowWidth, top + h);
                foreach (var c in row.Children) c.Layout(0, 0, RowWidth, h);
                top += h;
            }
            Control.Layout(0, 0, RowWidth, top);
            Control.Adapter = new RowsAdapter(rows);
        }
        LinearLayout Row(Cell cell)
        {
            var row = new LinearLayout(Context);
            if (cell is ViewCell vc && vc.View != null)
                foreach (var layout in Layouts(vc.View))
                    if ((Platform.GetRenderer(layout) ?? Platform.CreateRendererWithContext(layout, Context)) is IVisualElementRenderer r) row.AddView(r.View);
            return row;
        }
        static IEnumerable<Layout> Layouts(Element e) => (e is Layout l ? new[] { l } : Enumerable.Empty<Layout>()).Concat(((IElementController)e).LogicalChildren.SelectMany(Layouts));
        class RowsAdapter : BaseAdapter
        {
            readonly List<AView> rows;
            public RowsAdapter(List<AView> rows) { this.rows = rows; }
            public override int Count => rows.Count;
            public override Java.Lang.Object GetItem(int position) => rows[position];
            public override long GetItemId(int position) => position;
            public override AView GetView(int position, AView convertView, global::Android.Views.ViewGroup parent) => rows[position];
        }
    }
}
