using Brironix.VelroDex.Common.Android.Interfaces;
using Brironix.VelroDex.Common.Objects;
using System;

namespace Brironix.VelroDex.Common.Android.Listeners
{
    /// <summary>
    /// Touch List View Drag Listener
    /// </summary>
    public class TouchListViewDragListener : Java.Lang.Object, IDragListener
    {
        #region Events
        public event EventHandler<OnGrabbedEventArgs> OnDragStarted;
        public event EventHandler OnDragFinished;
        #endregion

        /// <summary>
        /// Guards StopDragging so OnDragFinished fires once per drag, and never without a preceding
        /// start.
        /// </summary>
        protected bool IsDragging { get; private set; }

        /// <summary>
        /// Starts the dragging
        /// </summary>
        /// <param name="from"> Drag starst position</param>
        /// <param name="to">final potition</param>
        public void StartDragging(int from, int to)
        {
            // The event is raised before IsDragging is set. Handlers still see false, so a
            // StopDragging call made from a handler is ignored.
            OnDragStarted?.Invoke(this, new OnGrabbedEventArgs(from, to));
            IsDragging = true;
        }

        /// <summary>
        /// Stops the dragging
        /// </summary>
        public void StopDragging()
        {
            if (IsDragging)
            {
                OnDragFinished?.Invoke(this, EventArgs.Empty);
                IsDragging = false;
            }
        }
    }
}
