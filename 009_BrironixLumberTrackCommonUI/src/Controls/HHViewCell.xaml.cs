/*
 * A list cell with a top section that always shows and a second grid row for extra content that
 * can fold away. Expanding shows that row and switches the up/down indicator icons, and collapsing
 * shrinks the row to zero height. Expansion is tracked together with the owning HHListView, which
 * records one ExpandedCell and its ExpandedContext. Each cell subscribes to the list's
 * OnExpandedCell and OnCollapsedCell events in OnAppearing and drops them in OnDisappearing. On
 * first appearance a cell fades in after a delay set by its item index.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Controls
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HHViewCell : ViewCell
	{
		/// <summary>
		/// Setting this appends the view to staticLayout through OnPropertyChanged.
		/// </summary>
		public static readonly BindableProperty StaticContentProperty =
			BindableProperty.Create("StaticContent", typeof(View), typeof(ViewCell), null, BindingMode.OneWay);
		/// <summary>
		/// Setting this appends the view to dynamicLayout, the content that expands and collapses.
		/// </summary>
		public static readonly BindableProperty DynamicContentProperty =
			BindableProperty.Create("DynamicContent", typeof(View), typeof(ViewCell), null, BindingMode.OneWay);
		/// <summary>
		/// Defaults to white and is applied to the Grid inside the cell's Frame, not to the cell
		/// itself.
		/// </summary>
		public static readonly BindableProperty BackgroundColorProperty =
			BindableProperty.Create("BackgroundColor", typeof(Color), typeof(ViewCell), Color.White, BindingMode.OneWay);
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create("IsExpanded", typeof(bool), typeof(ViewCell), false, BindingMode.OneWay);
        public static readonly BindableProperty IsPairProperty =
            BindableProperty.Create("IsPair", typeof(bool), typeof(ViewCell), false, BindingMode.OneWay);

        /// <summary>
        /// Raised by ShowDynamicContentAsync when expanding, carrying the binding context as its
        /// argument.
        /// </summary>
        private event EventHandler<object> DynamicallyScrolled;

		protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			if (StaticContentProperty.PropertyName.Equals(propertyName))
			{
				staticLayout.Children.Add(StaticContent);
			}
			if (DynamicContentProperty.PropertyName.Equals(propertyName))
			{
				dynamicLayout.Children.Add(DynamicContent);
			}
			if (BackgroundColorProperty.PropertyName.Equals(propertyName))
			{
				((this.View as Xamarin.Forms.Frame)?.Content as Xamarin.Forms.Grid).BackgroundColor = this.BackgroundColor;
			}
		}

		public View StaticContent
		{
			get { return (View)GetValue(StaticContentProperty); }
			set { SetValue(StaticContentProperty, value); }
		}

		public View DynamicContent
		{
			get { return (View)GetValue(DynamicContentProperty); }
			set { SetValue(DynamicContentProperty, value); }
		}

		public Color BackgroundColor
		{
			get { return (Color)GetValue(BackgroundColorProperty); }
			set { SetValue(BackgroundColorProperty, value); }
		}

	    public bool IsExpanded
	    {
	        get
	        {
	            return (bool)GetValue(IsExpandedProperty);
	        }
	        set
	        {
	            // The guard stops work from repeating when the value hasn't changed. Example: A is
	            // expanded and B is set true. B sets A.IsExpanded false, which makes A clear
	            // ExpandedCell and ExpandedContext to null. B then stores itself and its context,
	            // so the list ends with only B recorded.
	            if (IsExpanded != value)
	            {
	                SetValue(IsExpandedProperty, value);
	                // Expanding shows the row, so the hide flag is the inverse of the new value.
	                HideButtons(!value);
	                var parent = Parent as HHListView;
	                if (parent != null)
	                {
	                    if (value)
	                    {
	                        if (parent.ExpandedCell != null)
	                        {
	                            parent.ExpandedCell.IsExpanded = false;
	                        }
	                        parent.ExpandedCell = this;
	                        // Storing the context lets OnAppearing restore the expanded state when
	                        // a cell shows this item again.
	                        parent.ExpandedContext = BindingContext;
	                    }
	                    else
	                    {
	                        parent.ExpandedCell = null;
	                        parent.ExpandedContext = null;
	                    }
	                }
	            }
	        }
	    }

        /// <summary>
        /// Holds the visibility of the grid's second child as read at the end of HideButtons.
        /// </summary>
        bool isDynamicContentHidden;
        bool IsDynamicContentHidden
        {
            get { return isDynamicContentHidden; }
            // The setter doesn't store the value. It runs HideButtons, which sets the field again.
            set { HideButtons(value); }
        }

	    public bool IsPair
	    {
	        get
            {
                parent = (HHListView)Parent;

                // Even indexes give true: index 0 is true and index 1 is false. IndexOf returns -1
                // for an item it can't find, and -1 % 2 is -1 in C#, so the result is false.
                return parent != null && ((System.Collections.IList)parent.ItemsSource).IndexOf(BindingContext) % 2 == 0;
            }
	    }

	    public HHViewCell()
		{
			InitializeComponent();
            // The cell starts fully transparent; OnAppearing fades it in.
            View.Opacity = 0;
            // The list broadcasts this message to collapse any cell that is expanded.
            MessagingCenter.Subscribe<HHListView>(this, "CloseExpandedCellsEvent", (s) =>
            {
                if (IsExpanded)
                {
                    IsExpanded = false;
                }
            });
            DynamicallyScrolled += OnDynamicallyScrolled;
		}

	    private void OnDynamicallyScrolled(object sender, object e)
	    {
	        if (e == parent.ExpandedCell)
	        {
                // Scrolls without animation so the item passed in sits at the centre.
                parent.ScrollTo(e, ScrollToPosition.Center, false);
	        }
	    }

        private void HideButtons(bool hideButtons)
        {
            var frame = new WeakReference(View as Frame)?.Target as Xamarin.Forms.Frame;
            var grid = frame?.Content as Xamarin.Forms.Grid;
            if (!hideButtons)
            {
                // Expanding sets every row to Auto height, while collapsing zeroes only row 1.
                foreach (var item in grid.RowDefinitions)
                {
                    item.Height = new GridLength(1.0, GridUnitType.Auto);
                }
                // The 20 ms fade isn't awaited, so the layout changes below run while it plays.
                DynamicContent.FadeTo(1, 20, Easing.Linear);
                grid.FindByName<HHIconLabel>("sortIndicatorDown").IsVisible = false;
                grid.FindByName<HHIconLabel>("sortIndicatorUp").IsVisible = true;
            }
            else
            {
                DynamicContent.FadeTo(0, 20, Easing.Linear);
                grid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Absolute);
                grid.FindByName<HHIconLabel>("sortIndicatorDown").IsVisible = true;
                grid.FindByName<HHIconLabel>("sortIndicatorUp").IsVisible = false;
            }
            this.isDynamicContentHidden = grid.Children[1].IsVisible;
            // After the row heights change, InvalidateMeasure is found among the frame's runtime
            // methods and invoked through reflection. ForceUpdateSize then asks the list to
            // measure the cell's height again.
            frame?.GetType().GetRuntimeMethods().Where(w => w.Name == "InvalidateMeasure").FirstOrDefault().Invoke(frame, null);
            this.ForceUpdateSize();
        }

		protected override async void OnAppearing()
        {
            this.parent = (HHListView)this.Parent;
            // Adding 1 makes the delay 30 ms per position. Example: the item at index 4 gets 5 ×
            // 30 = 150 ms, and an item not found (IndexOf -1) gets 0 ms.
            var index = ((System.Collections.IList)this.parent.ItemsSource).IndexOf(BindingContext) + 1;
            // On later appearances the cell first collapses, then expands again only if its
            // context matches the list's ExpandedContext.
            if (didAppear)
            {
                IsDynamicContentHidden = true;
                if (BindingContext != null && BindingContext.Equals(this.parent.ExpandedContext))
                {
                    IsDynamicContentHidden = false;
                }
            }
            if (!didAppear)
            {
                // The delay runs on a pool thread and the fade is sent back to the main thread.
                // didAppear becomes true only after the fade finishes.
                await Task.Run(async () =>
                {
                    await Task.Delay(30 * index);
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await View.FadeTo(1, 30, Easing.BounceIn);
                        didAppear = true;
                    });
                });
            }
            // Removing a handler that isn't subscribed does nothing. Removing before adding
            // therefore leaves one subscription however often the cell appears.
            this.parent.OnExpandedCell -= OnCellExpand;
            this.parent.OnCollapsedCell -= Parent_OnCollapsedCell;
            this.parent.OnExpandedCell += OnCellExpand;
            this.parent.OnCollapsedCell += Parent_OnCollapsedCell;
        }

        public bool didAppear;
        private void Parent_OnCollapsedCell(object sender, object bindingContext)
        {
            // Compares with ==, which for object is reference equality against this cell's
            // context.
            if (bindingContext == this.BindingContext && IsExpanded)
            {
                IsExpanded = false;
            }
        }

        private HHListView parent;
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
            parent = (HHListView)this.Parent;
            // Unsubscribes so that list events stop reaching this cell after it disappears.
            this.parent.OnExpandedCell -= OnCellExpand;
            parent.OnCollapsedCell -= Parent_OnCollapsedCell;
        }

        /// <summary>
        /// Task.Run unwraps the returned tcs.Task. The result completes only after the main-thread
        /// work finishes, and an exception from the setter faults it.
        /// </summary>
        public Task ShowDynamicContentAsync(bool value)
        {
            TaskCompletionSource<Boolean> tcs = new TaskCompletionSource<Boolean>();

            return Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        ShowDynamicContent = value;
                        if (value)
                        {
                            this.DynamicallyScrolled?.Invoke(this, BindingContext);
                        }                        
                        tcs.SetResult(true);
                    }
                    catch (Exception e)
                    {
                        tcs.SetException(e);
                    }
                });
                return tcs.Task;
            });
        }

		public bool ShowDynamicContent
		{
			set
			{
                // Uses the Frame's content, or View itself when View isn't a Frame.
                var grid = (Xamarin.Forms.Grid)((this.View as Xamarin.Forms.Frame)?.Content ?? this.View);
                this.parent = (HHListView)this.Parent;
                if (value && parent.ExpandedCell.Equals(BindingContext))
                {
                    DynamicContent.Opacity = 0;
                    grid.RowDefinitions[1].Height = new GridLength(1.0, GridUnitType.Auto);
                    DynamicContent.Opacity = 1;
                }
                else if (IsExpanded != value)
                {
                    // Collapses only when the requested state differs from the current one,
                    // forcing a new size right away.
                    grid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Absolute);
                    DynamicContent.Opacity = 0;
                    this.ForceUpdateSize();
                }
                // The IsExpanded setter then runs HideButtons and updates the list's ExpandedCell
                // and ExpandedContext.
                IsExpanded = value;
			}
		}

        /// <summary>
        /// Every subscribed cell receives this event. The one whose context matches expands, and
        /// the rest call ShowDynamicContentAsync(false).
        /// </summary>
        void OnCellExpand(object sender, object bindingContext)
        {
            if (sender is HHListView)
            {
                var parent = (HHListView)Parent;
                // The list's CancelTokenSource is called when a task from an earlier expand hasn't
                // completed yet.
                if (parent.Task != null && !parent.Task.IsCompleted)
                {
                    parent.CancelTokenSource();
                }
                if (bindingContext.Equals(this.BindingContext) && !this.IsExpanded)
                {
                    this.IsExpanded = true;
                }
                // Each handling cell overwrites parent.Task, so the list keeps the task of the
                // last cell handled.
                parent.Task = this.ShowDynamicContentAsync(
                    this.BindingContext.Equals(bindingContext));
            }
        }
	}
}
