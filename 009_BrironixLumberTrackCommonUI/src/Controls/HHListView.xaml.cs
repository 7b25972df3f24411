/*
 * Extends the Xamarin.Forms ListView in four ways: it reuses cell objects, tracks a single
 * expanded HHViewCell, copies a separate Items collection into ItemsSource, and overrides layout
 * so that a hidden list collapses. Cells report their expansion through UpdateCell, and
 * CloseExpandedCell later collapses the cell remembered in cellToCloseInRenderer. The ExpandedCell
 * setter and the ExpandCell and CollapseCell methods raise the expansion events. Closing every
 * cell is sent as a MessagingCenter message, so its effect depends on the subscribers. Two
 * TokenSource objects hold independent tasks, one general and one for footer updates, and each is
 * cancelled separately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HHListView : ListView
    {
        #region Custom Properties

        public event EventHandler<EventArgs> OnItemsSourceCreatedFromItems;

        /// <summary>
        /// The default List is a single instance shared by every HHListView that never sets Items.
        /// It reaches ItemsSource only through CreateItemSourceFromItems.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
                 propertyName: "Items",
                 returnType: typeof(IEnumerable<object>),
                 declaringType: typeof(HHListView),
                 defaultValue: new List<object>());

        public IEnumerable<object> Items
        {
            get => (IEnumerable<object>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public void ItemsSourceCreatedFromItems()
        {
            // Raised with a null sender and null arguments, so handlers cannot rely on either.
            OnItemsSourceCreatedFromItems?.Invoke(null, null);
        }

        #endregion

        public event EventHandler<object> OnExpandedCell;
        public event EventHandler<object> OnCollapsedCell;
        public event EventHandler<object> ExpansionTriggered;

        /// <summary>
        /// RecycleElement makes the list reuse cell objects for different rows, so a cell's
        /// BindingContext, not the cell itself, identifies the row.
        /// </summary>
        public HHListView() : base(ListViewCachingStrategy.RecycleElement)
        {
            InitializeComponent();
            Focused += HHListView_Focused;
        }

        void HHListView_Focused(object sender, FocusEventArgs e)
        {
            // Cells are closed only when the list reports that it is not focused at the moment the
            // Focused event fires.
            if (!IsFocused)
                CloseExpandedCells();
        }

        /// <summary>
        /// Set by UpdateCell but not read by HasAnExpandedCell, which takes its answer from
        /// ExpandedCell.
        /// </summary>
        bool hasExpandedCell;
        /// <summary>
        /// The cell that CloseExpandedCell will collapse; it is null again once that call has run.
        /// </summary>
        HHViewCell cellToCloseInRenderer;

        protected override void SetupContent(Cell content, int index)
        {
            base.SetupContent(content, index);
        }

        #region customized methods        

        /// <summary>
        /// Written by UpdateCell, while IndexOfExpandedCell recomputes its value from ExpandedCell
        /// instead.
        /// </summary>
        private int indexOfExpandedCell = -1;

        private HHViewCell expandedCell;

        public HHViewCell ExpandedCell
        {
            get => expandedCell;
            set
            {
                // Assigning the same cell again raises nothing. ExpansionTriggered follows the
                // specific event and gets a null context when the new value is null.
                if (ExpandedCell != value)
                {
                    var previousCell = expandedCell;
                    this.expandedCell = value;

                    // The collapsed event carries the cell that was expanded and its context.
                    if (value == null)
                        OnCollapsedCell?.Invoke(previousCell, previousCell?.BindingContext);
                    else
                        OnExpandedCell?.Invoke(value, value?.BindingContext);

                    ExpansionTriggered?.Invoke(value, expandedCell?.BindingContext);
                }
            }
        }

        /// <summary>
        /// Kept separate from the footer source below, so cancelling one leaves the other's task
        /// alone.
        /// </summary>
        TokenSource cancellationTokenSource = new TokenSource();

        public Task Task
        {
            get
            {
                return cancellationTokenSource.Task;
            }
            set
            {
                cancellationTokenSource.Task = value;
            }
        }

        TokenSource cancellationUpdTokenSource = new TokenSource();

        public Task UpdateFooterTask
        {
            get
            {
                return cancellationUpdTokenSource.Task;
            }
            set
            {
                cancellationUpdTokenSource.Task = value;
            }
        }

        public void CancelTokenSource()
        {
            cancellationTokenSource.CancelTokenSource();
        }

        public void CancelUpdTokenSource()
        {
            cancellationUpdTokenSource.CancelTokenSource();
        }

        public Action<HHViewCell> ExpansionAction { get; set; }

        /// <summary>
        ///  Updates the listView of expanded
        /// </summary>
        /// <param name="cell"></param>
        public void UpdateCell(HHViewCell cell)
        {
			
            if (cell != null)
            {
                // Rows are located by BindingContext; ItemsSource must be an IList, and a context
                // that is not in it gives -1.
                var cellIndex = ((IList)ItemsSource).IndexOf(cell.BindingContext);

                // While this cell is the one waiting to be closed, its state does not overwrite
                // the recorded expansion.
                if (cellToCloseInRenderer != cell)
                {
                    indexOfExpandedCell = cell.IsExpanded ? cellIndex : -1;
                    hasExpandedCell = cell.IsExpanded;
                }

                // && binds tighter than ||, so an empty slot is always filled. Otherwise the cell
                // replaces the stored one only when another row is expanded and both indexes are
                // valid. Example: ExpandedCell is expanded at index 1 and a different cell is
                // stored; when the cell at index 3 arrives, it becomes the stored cell.
                if (HasAnExpandedCell && cellIndex != IndexOfExpandedCell && IndexOfExpandedCell >= 0 && cellIndex >= 0 || cellToCloseInRenderer == null)
                    cellToCloseInRenderer = cell;
            }
        }

        public void CloseExpandedCell(HHViewCell cell)
        {
            if (cellToCloseInRenderer != null)
            {
                // Passing the stored cell itself leaves it expanded; either way the slot is
                // cleared.
                if (!cell.Equals(cellToCloseInRenderer))
                    cellToCloseInRenderer.IsExpanded = false;
                cellToCloseInRenderer = null;
            }
        }

        #endregion

        #region properties

        public bool HasAnExpandedCell => ExpandedCell != null ? ExpandedCell.IsExpanded : false;

        public object ExpandedContext { get; set; }

        /// <summary>
        /// The index of the row being expanded.
        /// </summary>
        /// <value>The index of the expanded cell.</value>
        public int IndexOfExpandedCell
        {
            get
            {
                var itemsSource = (ItemsSource as IList);

                if (ExpandedCell == null)
                    return -1;
                if (itemsSource == null)
                    return -1;
                // Example: an ExpandedCell bound to the third item of a List gives 2.
                return itemsSource.IndexOf(ExpandedCell.BindingContext);
            }
        }

        #endregion


        /// <summary>
        /// Nothing changes in this class; only subscribers to this message from an HHListView
        /// sender react to it.
        /// </summary>
        public void CloseExpandedCells()
        {
            //Close all expanded cells
            MessagingCenter.Send(this, "CloseExpandedCellsEvent");
        }

        public void UIRefresh()
        {
            CloseExpandedCells();
        }

        // Rows are laid out again for the new orientation.
        public void OrientationChanged(StackOrientation orientation)
        {
            // The orientation value is ignored; any change just closes the expanded cells through
            // UIRefresh.
            UIRefresh();
        }

        /// <summary>
        /// Expands the cell bound to the given context
        /// </summary>
        /// <param name="bindingContext"></param>
        public void ExpandCell(object bindingContext)
        {
            // != on object compares references, so the event fires, with the list as sender, only
            // for a context other than the current selection. Setting SelectedItem afterwards
            // keeps a repeat call silent.
            if (this.SelectedItem != bindingContext)
            {
                OnExpandedCell?.Invoke(this, bindingContext);
            }

            this.SelectedItem = bindingContext;
        }

        /// <summary>
        /// Expand the cell at index
        /// </summary>
        /// <param name="index"></param>
        public void ExpandCellAt(int index)
        {
            IList collection = ItemsSource as IList;
            // The index must be in range of an IList source.
            ExpandCell(collection[index]);
        }

        /// <summary>
        /// Collapse the cell bound to the given context
        /// </summary>
        /// <param name="bindingContext"></param>
        public void CollapseCell(object bindingContext)
        {
            OnCollapsedCell?.Invoke(this, bindingContext);
        }

        /// <summary>
        /// Collapse the cell at index
        /// </summary>
        /// <param name="index"></param>
        public void CollapseCellAt(int index)
        {
            // Any IList source is handled, typed collections included; any other source makes this
            // a silent no-op.
            var collection = ItemsSource as IList;
            if (collection != null)
            {
                var bindingContext = collection[index];
                CollapseCell(bindingContext);
            }
        }

        public Task CreateItemSourceFromItems(System.Action beforeBinding, System.Action afterBinding)
        {
            // Each step is awaited before the next one starts, so beforeBinding, the ItemsSource
            // assignment and afterBinding happen in that order. The returned task completes after
            // afterBinding.
            return Task.Run(async () =>
            {
                //This simulates deffered binding
                await Util.InvokeOnMainThreadAndWait(() => beforeBinding?.Invoke());

                //This should be the binding process
                await Util.InvokeOnMainThreadAndWait(() =>
                {
                    // The Items sequence itself becomes ItemsSource, so the IList-based lookups
                    // elsewhere need Items to be a list.
                    SetValue(ItemsSourceProperty, Items);
                });

                //This simulates the post binding handling
                await Util.InvokeOnMainThreadAndWait(() => afterBinding?.Invoke());
            });
        }

        #region Layout Management
        protected override SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint)
        {
            if (this.IsVisible)
            {
                return base.OnSizeRequest(widthConstraint, heightConstraint);
            }
            else
            {
                // A hidden list requests the whole constraint here, whereas GetSizeRequest below
                // reports zero for it.
                return new SizeRequest(new Size(widthConstraint, heightConstraint));
            }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            if (this.IsVisible)
            {
                return base.OnMeasure(widthConstraint, heightConstraint);
            }
            else
            {
                return new SizeRequest(new Size(widthConstraint, heightConstraint));
            }
        }

        protected override void InvalidateMeasure()
        {
            // Invalidations that arrive while the list is hidden are dropped rather than passed
            // on.
            if (this.IsVisible)
            {
                base.InvalidateMeasure();
            }
        }

        protected override void UnhookContent(Cell content)
        {
            base.UnhookContent(content);
        }

        public override SizeRequest GetSizeRequest(double widthConstraint, double heightConstraint)
        {
            if (!this.IsVisible)
            {
                SizeRequest size = new SizeRequest();
                size.Minimum = new Size(0, 0);
                size.Request = new Size(0, 0);
                return size;
            }
            return base.GetSizeRequest(widthConstraint, heightConstraint);
        }

        /// <summary>
        /// The base allocation handling does not run for this list.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// The base is not called, so this override raises no PropertyChanging notification.
        /// </summary>
        protected override void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
        }

        /// <summary>
        /// Changes are forwarded whether or not the list is visible. Parent, size and template
        /// changes are never forwarded.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (propertyName != "Parent" &&
                propertyName != View.HeightProperty.PropertyName &&
                propertyName != View.WidthProperty.PropertyName &&
                propertyName != ListView.ItemTemplateProperty.PropertyName
                )
            {
				base.OnPropertyChanged(propertyName);
            }
        }
        #endregion
    }
}
