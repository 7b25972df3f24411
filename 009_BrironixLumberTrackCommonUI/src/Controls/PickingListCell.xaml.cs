/*
 * A selectable cell for a PickingList that keeps one highlighted cell at a time. A tap, or the
 * list's SelectedItem matching this cell's item, marks the cell selected, unselects the cell
 * recorded in the list's LastTappedCell, records this cell there instead and plays a short pulse
 * animation. The cell subscribes to the list's ItemSelected and FocusByKeyboard events while shown
 * and drops them when hidden. IsSelected is bound two-way to the item's own IsSelected property.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingListCell : ViewCell
    {
        public static BindableProperty IsSelectedProperty = BindableProperty.Create("IsSelected", typeof(bool), typeof(PickingListCell), default(bool), BindingMode.OneWay, null, null, null, null);

        /// <summary>
        /// Declared new so that setting it also recolours the root Grid through OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(ViewCell), Color.White, BindingMode.OneWay, null, null, null, null);

        private PickingList parent;
        private bool isSelected;

        public event EventHandler CellSelected;
        public event EventHandler CellUnselected;

        public new Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set
            {
                // Equal values are ignored, so repeated taps on an already selected cell raise no
                // extra change notification.
                if (value != IsSelected)
                {
                    SetValue(IsSelectedProperty, value);
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public PickingListCell()
        {
            InitializeComponent();

            this.Tapped += VelroDexListCell_Tapped;
            // The source path is the item's "IsSelected" property, so selecting or unselecting the
            // cell writes back to the bound item.
            this.SetBinding(IsSelectedProperty, IsSelectedProperty.PropertyName, BindingMode.TwoWay);
        }

        /// <summary>
        /// This runs after the new value is stored, so the grid receives the cell's new colour.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == BackgroundColorProperty.PropertyName)
            {
                var grid = this?.View as Grid;
                if (grid != null)
                {
                    grid.BackgroundColor = BackgroundColor;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            parent = this.Parent as PickingList;
            parent.ItemSelected += Parent_ItemSelected;

            // Restores the highlight when a cell appears for the item the list already has
            // selected.
            this.Select();

            parent.FocusByKeyboard += Parent_UpdateFocus;
        }

        private async void Parent_UpdateFocus(object sender, object context)
        {
            // Every visible cell gets the event; only the one whose item equals the focused
            // context pulses.
            if (this.BindingContext == null || !this.BindingContext.Equals(context))
            {
                return;
            }

            try
            {
                await this.View.ScaleTo(1.2, 100);
                await this.View.ScaleTo(1, 100);
            }
            catch (InvalidOperationException)
            {
                this.View.Scale = 1;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Mirrors the subscriptions made in OnAppearing so repeated appear and disappear
            // cycles do not stack handlers.
            parent.FocusByKeyboard -= Parent_UpdateFocus;
            parent.ItemSelected -= Parent_ItemSelected;
        }

        private void Select()
        {
            // Reuses the tap path so list-driven selection and user taps update LastTappedCell and
            // events the same way.
            if (parent.SelectedItem != null && parent.SelectedItem.Equals(this.BindingContext))
            {
                VelroDexListCell_Tapped(this, null);
            }
        }

        private void Parent_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Select();
        }

        private async void VelroDexListCell_Tapped(object sender, EventArgs e)
        {
            this.IsSelected = true;

            // Unselecting must come first: OnCellSelected overwrites LastTappedCell, which would
            // lose the previously selected cell.
            var parent = this.Parent as PickingList;
            ((PickingListCell)sender)?.OnCellUnselected(parent.LastTappedCell, e);
            ((PickingListCell)sender)?.OnCellSelected(this, e);

            try
            {
                // Pulse of 1.1 then back to 1, 50 ms each; if the animation throws
                // InvalidOperationException the scale is reset to 1.
                await this.View.ScaleTo(1.1, 50);
                await this.View.ScaleTo(1, 50);
            }
            catch (InvalidOperationException)
            {
                this.View.Scale = 1;
            }
        }

        protected virtual void OnCellSelected(object sender, EventArgs e)
        {
            (this.Parent as PickingList).LastTappedCell = this;

            CellSelected?.Invoke(this, e);
        }

        protected virtual void OnCellUnselected(object sender, EventArgs e)
        {
            // Skips null (no earlier tap) and the cell itself, so tapping the current cell twice
            // never clears its own selection.
            if (sender != null && sender != this)
            {
                CellUnselected?.Invoke(sender, e);

                ((PickingListCell)sender).IsSelected = false;
            }
        }
    }
}
