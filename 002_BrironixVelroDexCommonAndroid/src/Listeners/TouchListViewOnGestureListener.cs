/*
 * Handles a fling over a dragged list item. A fast rightward fling that ends past two thirds of
 * the drag view's width stops dragging, removes the item at the first drag position and calls the
 * unExpand delegate with true. All state comes from the constructor and is never updated.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Brironix.VelroDex.Common.Android.Interfaces;
using System;

using AWidget = Android.Widget;

namespace Brironix.VelroDex.Common.Android.Listeners
{
    public class TouchListViewOnGestureListener : GestureDetector.SimpleOnGestureListener
    {
        private ImageView dragView;
        private Rect tempRect;
        private Action stopDraggingDelegate;
        private IRemoveListener removeListener;
        private int firstDragPos;
        private Action<bool> unExpandViewsDelegate;

        public TouchListViewOnGestureListener(ImageView dragView, Rect tempRect, Action stopDraggingDelegate, IRemoveListener removeListener, int firstDragPos, Action<bool> unExpandViewsDelegate)
        {
            this.dragView = dragView;
            this.tempRect = tempRect;
            this.stopDraggingDelegate = stopDraggingDelegate;
            this.removeListener = removeListener;
            this.firstDragPos = firstDragPos;
            this.unExpandViewsDelegate = unExpandViewsDelegate;
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {

            if (dragView == null)
                return false;

            // Only flings faster than 1000 pixels per second to the right count; slower or
            // leftward flings are still consumed, because the method returns true.
            if (velocityX > 1000)
            {
                Rect r = tempRect;
                dragView.GetDrawingRect(r);
                // The drawing rect is written into the shared tempRect. With a right edge of 600,
                // the fling must end beyond x = 400; the multiplication happens first, so 600 * 2
                // / 3 is exactly 400 in integer arithmetic.
                if (e2.GetX() > r.Right * 2 / 3)
                {
                    stopDraggingDelegate();
                    removeListener.Remove(firstDragPos);
                    unExpandViewsDelegate(true);
                }
            }

            return true;
        }

    }
}
