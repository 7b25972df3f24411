/*
 * List view whose expand, collapse, focus and selector actions only raise events and leave the
 * visual work to subscribers; it also tints rows in alternating colors as cells are set up.
 * Expanding an item makes it the selected item, while collapsing leaves the selection alone. The
 * three row colors are read once from the application's resources when the type is first used, so
 * those keys must already exist.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections;
using System.Collections.ObjectModel;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    /// <summary>
    /// must use a observable collection
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingList: ListView
    {
        public event System.EventHandler<object> FocusByKeyboard;
        public event System.EventHandler<object> OnExpandedCell;
        public event System.EventHandler<object> OnCollapsedCell;
        public event System.EventHandler FocusRequested;
        public event System.EventHandler SelectorHided; 

        public PickingListCell LastTappedCell { get; set; }
        public bool AlternateRowColor { get; set; } = true;

        static readonly Color defaultBackgroundColor = (Color)Application.Current.Resources["CViewCellBackGroundColor"];
        static readonly Color alternatingBackgroundColor = (Color)Application.Current.Resources["CViewCellBackGroundColorDark"];
        static readonly Color SelectedBackground = (Color)Application.Current.Resources["CCellSelectedBackground"];

        public PickingList()
        {
            InitializeComponent();
        }

        public void ShowFocus()
        {
            // Raised on the main thread with whatever item is selected when the queued action
            // runs, which may be null.
            Device.BeginInvokeOnMainThread(() =>
            {
                if(FocusByKeyboard != null)
                FocusByKeyboard(this, SelectedItem);
            });
        }

        protected override void SetupContent(Cell content, int index)
        {
            base.SetupContent(content, index);

            if (AlternateRowColor == false)
                return;

            var viewCell = content as ViewCell;

            try
            {
                if (viewCell != null)
                {
                    // A cell already painted with the selected background keeps it; others
                    // alternate by position, e.g. indexes 0 and 2 get the default color and index
                    // 1 the darker one.
                    if (viewCell.View.BackgroundColor != SelectedBackground)
                        viewCell.View.BackgroundColor = index % 2 == 0 ? defaultBackgroundColor : alternatingBackgroundColor;
                }
            }
            catch
            {
                // Any failure while coloring leaves the row in the default color.
                viewCell.View.BackgroundColor = defaultBackgroundColor;          
            }
        }

        public void ExpandCell(object bindingContext)
        {
            // Raised only when the item is not already selected (compared by reference), and
            // before SelectedItem changes, so handlers still see the old selection.
            if (SelectedItem != bindingContext)
                OnExpandedCell?.Invoke(this, bindingContext);

            SelectedItem = bindingContext;
        }

        public void ExpandCellAt(int index)
        {
            try
            {
                // Works with any IList source; an out-of-range index is ignored. A source that is
                // not an IList is ignored too.
                var bindingContext = ItemsSource as IList;
                if (bindingContext != null)
                    this.ExpandCell(bindingContext[index]);
            }
            catch (System.ArgumentOutOfRangeException)
            {}
            catch (System.IndexOutOfRangeException)
            {}
        }

        public void CollapseCellAt(int index)
        {
            // Works with any IList source, typed collections included; a source that is not an
            // IList makes this do nothing.
            var bindingContext = ItemsSource as IList;
            if (bindingContext != null)
            {
                try
                {
                    // Only ArgumentOutOfRangeException is swallowed here; SelectedItem is not
                    // changed.
                    CollapseCell(bindingContext[index]);
                }
                catch (System.ArgumentOutOfRangeException)
                {
                }
            }
        }

        public void CollapseCell(object bindingContext)
        {
            OnCollapsedCell?.Invoke(this, bindingContext);
        }

        public void RequestFocus()
        {
            // Both requests carry null arguments; focusing and hiding are done by subscribers.
            FocusRequested?.Invoke(this, null);
        }

        public void HideSelector()
        {
            SelectorHided?.Invoke(this, null);
        }
    }
}
