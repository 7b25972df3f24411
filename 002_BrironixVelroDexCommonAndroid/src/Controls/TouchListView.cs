/*
 * Extends ListView with drag-to-reorder and slide-to-remove for rows that contain a grabber view
 * with the ID GrabberID. A press on a grabber in OnInterceptTouchEvent copies the row into a
 * bitmap and floats it in its own window. OnTouchEvent then moves that image, works out the target
 * position, resizes rows to open a gap and scrolls near the edges. On release the row is removed
 * or dropped through the listeners, and UnExpandViews restores the rows. None of this happens
 * unless a drag or drop listener has been set.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Util;
using Android.Views;
using Android.Widget;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Brironix.VelroDex.Common.Android.Interfaces;
using Brironix.VelroDex.Common.Android.Listeners;
using System.Linq;
using Brironix.VelroDex.Common.UI;
using Math = Java.Lang.Math;

namespace Brironix.VelroDex.Common.Android.Controls
{
    public class TouchListView : ListView
    {
        /// <summary>
        /// Compared against removeMode: FLING builds a gesture detector, and the two SLIDE modes
        /// fade the dragged image and remove the row on release past an edge.
        /// </summary>
        public const int FLING = 0;
        public const int SLIDE_RIGHT = 1;
        public const int SLIDE_LEFT = 2;

        private ImageView dragView;
        private IWindowManager windowManager;
        private WindowManagerLayoutParams windowParams;
        /// <summary>
        /// dragPos is the current target and firstDragPos is where the drag began; both are adapter
        /// positions.
        /// </summary>
        private int dragPos; 
        private int firstDragPos; 
        /// <summary>
        /// dragPoint is the touch's offset within the row and coordOffset is the list's offset from
        /// the screen top; together they turn a list y into a window y.
        /// </summary>
        private int dragPoint; 
        private int coordOffset; 
        private IDragListener dragListener;
        private IDropListener dropListener;
        private IRemoveListener removeListener;

        /// <summary>
        /// Autoscroll thresholds in list coordinates; height is the list height cached when the
        /// drag starts.
        /// </summary>
        private int upperBound;             
        private int lowerBound;             
        private int height;                 
        private GestureDetector gestureDetector;
        private Bitmap dragBitmap;
        private int touchSlop;
        private int dragndropBackgroundColor;

        public TouchListView(Context context, IAttributeSet attrs) :
            this(context, attrs, 0) { AllowGrabbedElements = true;  }

        private int grabberID = -1;
        private int removeMode = -1;

        public bool AllowGrabbedElements { get; set; } = true;

        public TouchListView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            touchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        /// <summary>
        /// Reads as -1 while AllowGrabbedElements is false, and FindViewById(-1) finds nothing, so
        /// in that state no row counts as draggable. The setter compares against the getter's
        /// value.
        /// </summary>
        public int GrabberID
        {
            get
            {
                if (!AllowGrabbedElements) return -1;

                return grabberID;
            }
            set
            {
                if (GrabberID != value)
                    grabberID = value;
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // The detector is built once, on the first touch after a remove listener is set and
            // only in FLING mode; it is constructed with the dragView and firstDragPos values as
            // they stand at that moment.
            if (removeListener != null && gestureDetector == null)
            {
                if (removeMode == FLING)
                {
                    gestureDetector = new GestureDetector(Context, new TouchListViewOnGestureListener(
                        dragView, tempRect, StopDragging, removeListener, firstDragPos, UnExpandViews));
                }
            }

            if ((dragListener != null || dropListener != null))
            {
                if (ev.Action == MotionEventActions.Down)
                {
                    int x = (int)ev.GetX();
                    int y = (int)ev.GetY();
                    int itemnum = PointToPosition(x, y);
                    if (itemnum != AdapterView.InvalidPosition)
                    {
                        // Turns the adapter position into a child index, because children exist
                        // only for visible rows.
                        View item = GetChildAt(itemnum - FirstVisiblePosition);
                        if (IsDraggableRow(item))
                        {
                            // Example: a row top at 200, a touch at y 230 and a list 100 px below
                            // the screen top (RawY 330) give dragPoint 30 and coordOffset 100, so
                            // the floating window's Y is 230-30+100 = 300, the row's screen top.
                            dragPoint = y - item.Top;
                            coordOffset = ((int)ev.RawY) - y;
                            View dragger = item.FindViewById(GrabberID);
                            // The shadow is turned on at the press and turned off again below if
                            // the touch misses the grabber horizontally.
                            Show(dragger, true);

                            Rect r = tempRect;
                            r.Left = dragger.Left;
                            r.Right = dragger.Right;
                            r.Top = dragger.Top;
                            r.Bottom = dragger.Bottom;

                            // Only the x range is tested: a drag starts when x lies strictly
                            // between the grabber's left and right edges.
                            if (r.Left < x && x < r.Right)
                            {
                                item.DrawingCacheEnabled = true;
                                // The copy is taken while the drawing cache is enabled, because
                                // disabling it drops the cache.
                                Bitmap bm = Bitmap.CreateBitmap(item.DrawingCache);
                                item.DrawingCacheEnabled = false;

                                Rect visibleContainerRectangle = new Rect();
                                GetGlobalVisibleRect(visibleContainerRectangle);

                                // The left edge comes from the list's on-screen rectangle, so the
                                // image lines up horizontally with the list.
                                StartDragging(bm, visibleContainerRectangle.Left, y);

                                dragPos = itemnum;
                                firstDragPos = dragPos;
                                height = Height;
                                int touchSlop = this.touchSlop;
                                // A drag that starts near an edge must move touchSlop pixels
                                // further before autoscroll begins. With height 900, slop 24 and y
                                // 100, upperBound is 76 and lowerBound is 600.
                                upperBound = Math.Min(y - touchSlop, height / 3);
                                lowerBound = Math.Max(y + touchSlop, height * 2 / 3);
                                // Returning false leaves the Down event with the children; the
                                // drag state set above is what later OnTouchEvent calls act on.
                                return false;
                            }
                            Show(dragger, false);
                            dragView = null;
                        }
                    }
                }
            }

            return base.OnInterceptTouchEvent(ev);
        }

        // Returns true if the root (Brironix forms view) represents a list item we can drag and drop within
        protected bool IsDraggableRow(View view)
        {
            return view.FindViewById(GrabberID) != null;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            // With grabbing disallowed, the list behaves as a plain ListView.
            if (!AllowGrabbedElements) return base.OnTouchEvent(ev);

            if (gestureDetector != null)
            {
                // Every event reaches the detector, whether or not a drag is active.
                gestureDetector.OnTouchEvent(ev);
            }

            if ((dragListener != null || dropListener != null))
            {
                if (dragView != null)
                {
                    MotionEventActions action = ev.Action;
                    switch (action)
                    {
                        case MotionEventActions.Up:
                        case MotionEventActions.Cancel:
                            // The rectangle is read before StopDragging clears dragView.
                            Rect r = tempRect;
                            dragView.GetDrawingRect(r);
                            StopDragging();

                            // For an image 400 px wide, SLIDE_RIGHT removes the row when it is
                            // released beyond x=300 and SLIDE_LEFT when released below x=100;
                            // otherwise the row is dropped at dragPos.
                            if (removeMode == SLIDE_RIGHT && ev.GetX() > r.Left + (r.Width() * 3 / 4))
                            {
                                if (removeListener != null)
                                {
                                    removeListener.Remove(firstDragPos);
                                }
                                // Passing true makes UnExpandViews re-set the adapter, so the list
                                // picks up the changed item count.
                                UnExpandViews(true);
                            }
                            else if (removeMode == SLIDE_LEFT && ev.GetX() < r.Left + r.Width() / 4)
                            {
                                if (removeListener != null)
                                {
                                    removeListener.Remove(firstDragPos);
                                }
                                UnExpandViews(true);
                            }
                            else
                            {
                                // The drop is reported only when the target lies inside the
                                // adapter's range.
                                if (dropListener != null && dragPos >= 0 && dragPos < Count)
                                {
                                    dropListener.Drop(firstDragPos, dragPos);
                                }
                                UnExpandViews(false);
                            }
                            break;

                        case MotionEventActions.Down:
                        case MotionEventActions.Move:

                            int x = (int)ev.GetX();
                            int y = (int)ev.GetY();
                            DragView(x, y);
                            // A negative result means no target row was found, so the move only
                            // repositions the image.
                            int itemnum = GetItemForPosition(y);
                            if (itemnum >= 0)
                            {
                                // Listeners hear only real position changes plus the initial Down;
                                // dragListener receives the old and the new target.
                                if (action == MotionEventActions.Down || itemnum != dragPos)
                                {
                                    if (dragListener != null)
                                    {
                                        dragListener.StartDragging(dragPos, itemnum);
                                    }
                                    dragPos = itemnum;
                                    DoExpansion();
                                }
                                int speed = 0;
                                AdjustScrollBounds(y);
                                // Speed is pixels per event. With height 900 and lowerBound 600, y
                                // 700 scrolls by 4 and y 800 (past the 750 midpoint) by 16; the
                                // top edge works the same way against upperBound/2.
                                if (y > lowerBound)
                                {
                                    // scroll the list up a bit
                                    speed = y > (height + lowerBound) / 2 ? 16 : 4;
                                }
                                else if (y < upperBound)
                                {
                                    // scroll the list down a bit
                                    speed = y < upperBound / 2 ? -16 : -4;
                                }
                                if (speed != 0)
                                {
                                    // Anchors on the row at mid-height; if that point hits a
                                    // divider or gap, it probes DividerHeight plus 64 px lower.
                                    int pos = PointToPosition(0, height / 2);
                                    if (pos == AdapterView.InvalidPosition)
                                    {
                                        pos = PointToPosition(0, height / 2 + DividerHeight + 64);
                                    }
                                    View v = GetChildAt(pos - FirstVisiblePosition);
                                    if (v != null)
                                    {
                                        int top = v.Top;
                                        // Re-setting the anchor row's top, offset by speed, shifts
                                        // the content; a positive speed moves the rows up.
                                        SetSelectionFromTop(pos, top - speed);
                                    }
                                }
                            }
                            break;
                    }
                    // While a drag is active every event is consumed, so the ListView does not
                    // scroll or click on its own.
                    return true;
                }
            }

            return base.OnTouchEvent(ev);
        }

        private void StartDragging(Bitmap bm, int x, int y)
        {
            // Clears any previous floating image first, so dragListener.StopDragging is also
            // called each time a drag begins.
            StopDragging();

            windowParams = new WindowManagerLayoutParams();
            windowParams.Gravity = GravityFlags.Top | GravityFlags.Left;
            windowParams.X = x;
            windowParams.Y = y - dragPoint + coordOffset;

            windowParams.Height = WindowManagerLayoutParams.WrapContent;
            windowParams.Width = WindowManagerLayoutParams.WrapContent;
            // The floating window takes no focus or touches, so events keep reaching the list, and
            // it keeps the screen on while shown.
            windowParams.Flags = WindowManagerFlags.NotFocusable
                                 | WindowManagerFlags.NotTouchable
                                 | WindowManagerFlags.KeepScreenOn
                                 | WindowManagerFlags.LayoutInScreen;
            windowParams.Format = Format.Translucent;
            windowParams.WindowAnimations = 0;


            ImageView v = new ImageView(Context);
            v.SetImageBitmap(bm);
            // Kept so StopDragging can recycle the bitmap.
            dragBitmap = bm;

            windowManager = (IWindowManager) Context.GetSystemService("window");
            windowManager.AddView(v, windowParams);
            dragView = v;
        }

        /// <summary>
        /// Walks every child. The original row is hidden while the target is its own slot and is
        /// otherwise collapsed to 1 px; the target row gets itemHeightExpanded unless dragPos is
        /// the last position. Only draggable rows change, and LayoutChildren applies the new
        /// heights.
        /// </summary>
        private void DoExpansion()
        {
            int draggedItem = dragPos - FirstVisiblePosition;
            // When the target lies below the start, the expanded child is the one after dragPos's
            // own child index.
            if (dragPos > firstDragPos)
            {
                draggedItem++;
            }

            View firstDragPosChild = GetChildAt(firstDragPos - FirstVisiblePosition);

            int c = 0;
            while (true)
            {
                View cur = GetChildAt(c);
                if (cur == null) break;

                int itemHeightExpanded = this.itemHeightExpanded;
                int itemHeightNormal = this.itemHeightNormal;

                int newHeight = itemHeightNormal;
                ViewStates visibility = ViewStates.Visible;
                if (cur.Equals(firstDragPosChild))
                {
                    if (dragPos == firstDragPos)
                    {
                        visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        newHeight = 1;
                    }
                }
                else if (c == draggedItem && dragPos < (Count - 1))
                {
                    newHeight = itemHeightExpanded;
                }
                
                if (IsDraggableRow(cur))
                {
                    ViewGroup.LayoutParams lp = cur.LayoutParameters;
                    lp.Height = newHeight;
                    cur.LayoutParameters = lp;
                    cur.Visibility = visibility;
                }
                c++;
            }
            LayoutChildren();
        }

        /// <summary>
        /// Maps a native renderer back to its Forms element, walks up to the enclosing ViewCell and
        /// toggles the first ShadowLayout in it; any other view type is left unchanged.
        /// </summary>
        private void Show(View dragger, bool showShadow)
        {
            FocusableStackLayoutCustomRenderer customRenderer = dragger as FocusableStackLayoutCustomRenderer;

            if (customRenderer != null)
            {
                var element = customRenderer.Element;
                var completeView = element.FirstParentOfType<Xamarin.Forms.ViewCell>().View;
                var shadowLayouts = completeView.FindAll<ShadowLayout>()?.Cast<ShadowLayout>();
                var shadowLayout = shadowLayouts?.FirstOrDefault();
                if (shadowLayout != null)
                {
                    shadowLayout.EnableShadow = showShadow;
                }
            }
        }

        /// <summary>
        /// Restores normal height, visibility and shadow on each draggable child. When the walk
        /// runs past the last child, it lays the list out again and retries the same index,
        /// stopping only when that still finds no child. With deletion, it first re-sets the
        /// adapter while keeping the first visible position and its top offset.
        /// </summary>
        private void UnExpandViews(bool deletion)
        {
            int i = 0;
            while (true)
            {
                View v = GetChildAt(i);
                if (v == null)
                {
                    if (deletion)
                    {
                        // HACK force update of mItemCount
                        int position = FirstVisiblePosition;
                        int y = GetChildAt(0).Top;
                        SetAdapter(Adapter);
                        SetSelectionFromTop(position, y);
                        // end hack
                    }
                    LayoutChildren();
                    v = GetChildAt(i);
                    if (v == null)
                    {
                        break;
                    }
                }
                if (IsDraggableRow(v))
                {
                    View dragger = v.FindViewById(GrabberID);
                    Show(dragger, false);
                    ViewGroup.LayoutParams lp = v.LayoutParameters;
                    lp.Height = itemHeightNormal;
                    v.LayoutParameters = lp;
                    v.Visibility = ViewStates.Visible;
                }
                i++;
            }
        }

        /// <summary>
        /// Fades the image toward the removal edge. For width 400 in SLIDE_RIGHT, x 300 gives alpha
        /// (400-300)/200 = 0.5; in SLIDE_LEFT, x 50 gives 50/200 = 0.25. Only Y follows the finger,
        /// and X stays where StartDragging put it.
        /// </summary>
        private void DragView(int x, int y)
        {
            float alpha = 1f;
            int width = dragView.Width;
            if (removeMode == SLIDE_RIGHT)
            {
                if (x > width / 2)
                {
                    alpha = ((float)(width - x)) / (width / 2);
                }
                windowParams.Alpha = alpha;
            }
            else if (removeMode == SLIDE_LEFT)
            {
                if (x < width / 2)
                {
                    alpha = ((float)x) / (width / 2);
                }
                windowParams.Alpha = alpha;
            }
            windowParams.Y = y - dragPoint + coordOffset;
            windowManager.UpdateViewLayout(dragView, windowParams);
        }

        private void StopDragging()
        {
            if (dragView != null)
            {
                IWindowManager wm = (IWindowManager) Context.GetSystemService("window");
                wm.RemoveView(dragView);
                // The drawable is detached before the bitmap is recycled below.
                dragView.SetImageDrawable(null);
                dragView = null;
            }
            if (dragBitmap != null)
            {
                dragBitmap.Recycle();
                dragBitmap = null;
            }
            // Called even when no drag was active.
            if (dragListener != null)
                dragListener.StopDragging();
        }

        public void SetDragListener(IDragListener listener)
        {
            dragListener = listener;
        }

        public void SetDropListener(IDropListener listener)
        {
            dropListener = listener;
        }

        public void SetRemoveListener(IRemoveListener listener)
        {
            removeListener = listener;
        }

        private int itemHeightNormal = -1;
        private int itemHeightExpanded = -1;
        /// <summary>
        /// Scratch rectangle shared by several methods and by the gesture listener; its contents
        /// are valid only right after they are filled.
        /// </summary>
        private Rect tempRect = new Rect();

        /// <summary>
        /// Hit-tests children from last to first using their hit rectangles and returns the adapter
        /// position, or -1 when no child contains the point.
        /// </summary>
        private int ConvertPointToPosition(int x, int y)
        {
            Rect frame = tempRect;
            for (int i = ChildCount - 1; i >= 0; i--)
            {
                GetChildAt(i).GetHitRect(frame);
                if (frame.Contains(x, y))
                {
                    return FirstVisiblePosition + i;
                }
            }
            return -1;
        }

        private int GetItemForPosition(int y)
        {
            // Probes half a normal row height above the image's top. A hit at or above the start
            // position is shifted down by one: with firstDragPos 3, a hit on 2 returns 3, while a
            // hit on 5 returns 5. A miss above the list gives 0; any other miss gives -1.
            int adjustedy = y - dragPoint - itemHeightNormal / 2;
            int pos = ConvertPointToPosition(0, adjustedy);
            if (pos >= 0)
            {
                if (pos <= firstDragPos)
                {
                    pos += 1;
                }
            }
            else if (adjustedy < 0)
            {
                pos = 0;
            }
            return pos;
        }

        private void AdjustScrollBounds(int y)
        {
            // Once the finger passes a third of the height, each bound returns to its default
            // third, replacing the start-relative value set on Down.
            if (y >= height / 3)
            {
                upperBound = height / 3;
            }
            if (y <= height * 2 / 3)
            {
                lowerBound = height * 2 / 3;
            }
        }
    }
}
