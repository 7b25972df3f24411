/*
 * A recycling list view that tracks one expanded PickingViewCell and tells listeners when it
 * changes. Each assignment raises OnDynamicContentResize before storing the new cell, with the
 * item's binding context as sender.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingListView : ListView
    {
        private PickingViewCell cell;

        public event EventHandler<PickingViewCell> OnDynamicContentResize;

        public PickingListView() : base(ListViewCachingStrategy.RecycleElement)
        {
            InitializeComponent();
        }

        public PickingViewCell ExpandedCell
        {
            get
            {
                return this.cell;
            }
            set
            {
                // Clearing with null reports the previously expanded cell, so listeners can
                // collapse it; for example expanded A set to null passes A's context and A.
                var context = (value == null) ? this.cell?.BindingContext : value.BindingContext;
                var resizedCell = (value == null) ? this.cell : value;

                OnDynamicContentResize?.Invoke(context, resizedCell);
                this.cell = value;
            }
        }
    }
}
