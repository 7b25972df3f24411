/*
 * Registers a ListView renderer for VelroDexDragSortListView that swaps the native list for a
 * TouchListView and wires its drag and drop listeners to the element. Drag start records the
 * grabbed item as DraggedObject and reports it through IDraggable, and drag finish releases it. A
 * drop copies ItemsSource into a new ObservableCollection, moves the item and reassigns the
 * source, then reports the item through IDroppable. EnableSort, and its change event, decide
 * whether rows can be grabbed.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.VelroDexDragSortListView), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.VelroDexDragSortListViewCustomRenderer))]
namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Brironix.VelroDex.Common.Android.Controls;
    using Brironix.VelroDex.Common.Android.Listeners;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;
    using Brironix.VelroDex.Common.UI;

    using global::Android.Content;
    using global::Android.Widget;

    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;

    using ListView = global::Android.Widget.ListView;

    public class VelroDexDragSortListViewCustomRenderer : ListViewCustomRenderer
    {
        private Context context;
        /// <summary>
        /// Non-null only between drag start and drag finish; while it is set, OnDragStarted ignores
        /// further drags.
        /// </summary>
        protected object DraggedObject { get; private set; }

        /// <summary>
        /// Hides the base member of the same name. CreateNativeControl sets it when the base
        /// renderer builds the control, before the listeners are attached in OnElementChanged.
        /// </summary>
        private new Controls.TouchListView nativeListView;
        private TouchListViewDropListener dropListener;
        private TouchListViewDragListener dragListener;

        public VelroDexDragSortListViewCustomRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // The listeners are created only when the native control exists; the null check in
                // the OldElement branch covers the case where they were never made.
                if (this.Control != null)
                {
                    this.dropListener = new TouchListViewDropListener();
                    this.dragListener = new TouchListViewDragListener();
                    this.dropListener.OnDropped += this.OnDropped;
                    this.dragListener.OnDragStarted += this.OnDragStarted;
                    this.dragListener.OnDragFinished += this.OnDragFinished;
                    this.nativeListView.SetDropListener(this.dropListener);
                    this.nativeListView.SetDragListener(this.dragListener);
                    this.nativeListView.AllowGrabbedElements = ((VelroDexDragSortListView)e.NewElement).EnableSort;
                }

                ((VelroDexDragSortListView)e.NewElement).EnableSortFlagChanged += this.OnEnableSortFlagChanged;
            }

            if (e.OldElement != null)
            {
                // dragListener is always created together with dropListener, so checking one
                // covers both.
                if (this.dropListener != null)
                {
                    this.dropListener.OnDropped -= this.OnDropped;
                    this.dragListener.OnDragStarted -= this.OnDragStarted;
                    this.dragListener.OnDragFinished -= this.OnDragFinished;
                }

                ((VelroDexDragSortListView)e.OldElement).EnableSortFlagChanged -= this.OnEnableSortFlagChanged;
            }
        }

        private void OnEnableSortFlagChanged(object sender, DataChangeEventArgs<bool> e)
        {
            // Keeps the native grab permission in step with EnableSort after setup.
            this.nativeListView.AllowGrabbedElements = e.NewValue;
        }

        private void OnDragFinished(object sender, EventArgs e)
        {
            var draggable = this.Element as IDraggable;
            if (draggable != null && this.DraggedObject != null)
            {
                draggable.StopDragging(this.DraggedObject);
                this.DraggedObject = null;
            }
        }

        private void OnDragStarted(object sender, OnGrabbedEventArgs e)
        {
            // Indexes into a copy of ItemsSource; the collection constructor throws if ItemsSource
            // is null, so it must be set before a drag.
            var items = new ObservableCollection<object>(this.Element.ItemsSource?.Cast<object>());

            // Clamps e.To to the last index: with 5 items and To = 7, to becomes 4.
            var to = e.To <= items.Count - 1 ? e.To : items.Count - 1;

            var draggable = this.Element as IDraggable;
            if (draggable != null && this.DraggedObject == null)
            {
                this.DraggedObject = items[to];
                draggable.StartDragging(this.DraggedObject);
            }
        }

        private void OnDropped(object sender, OnGrabbedEventArgs e)
        {
            var items = new ObservableCollection<object>(this.Element.ItemsSource?.Cast<object>());

            // from is clamped at 0 and to at Count. With 5 items, To = 5 passes the clamp, but
            // Move(from, 5) then throws ArgumentOutOfRangeException, which is caught and reported
            // as Drop(null).
            var from = e.From >= 0 ? e.From : 0;
            var to = e.To <= items.Count ? e.To : items.Count;

            var droppable = this.Element as IDroppable;
            if (droppable != null)
            {
                // Same position: nothing moves, but the item is still reported as dropped and
                // scrolled into view.
                if (from != to)
                {
                    try
                    {
                        items.Move(from, to);
                        // Assigning the reordered copy makes the view show the new order; after
                        // Move, the moved item sits at index to.
                        this.Element.ItemsSource = items;
                        droppable.Drop(items[to]);
                        this.Element.ScrollTo(items[to], ScrollToPosition.MakeVisible, true);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        droppable.Drop(null);
                    }
                }
                else
                {
                    droppable.Drop(items[from]);
                    this.Element.ScrollTo(items[from], ScrollToPosition.MakeVisible, true);
                }
            }
        }

        /// <summary>
        /// Builds the TouchListView used in place of the standard Android ListView and keeps a
        /// typed reference for the listener setup.
        /// </summary>
        protected override ListView CreateNativeControl()
        {
            this.nativeListView = new Controls.TouchListView(this.context, null);
            this.nativeListView.GrabberID = 777777777;
            return this.nativeListView;
        }
    }
}
