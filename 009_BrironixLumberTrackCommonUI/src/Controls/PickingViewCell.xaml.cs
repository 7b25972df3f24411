/*
 * Cell that holds a fixed view and an expandable view inside a grid, and fades itself in the first
 * time it appears. Views assigned to StaticContent and DynamicContent are appended to their
 * layouts when the property changes. The ShowDynamicContent setter opens or collapses the grid's
 * second row, toggles IsExpanded and, on collapse, clears the parent list's ExpandedCell. The cell
 * expects its Parent to be a PickingListView whose ItemsSource is an IList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingViewCell : ViewCell
    {
        public static readonly BindableProperty StaticContentProperty =
            BindableProperty.Create("StaticContent", typeof(View), typeof(ViewCell), null);

        public static readonly BindableProperty DynamicContentProperty =
            BindableProperty.Create("DynamicContent", typeof(View), typeof(ViewCell), null);

        /// <summary>
        /// The default BackgroundColor of ContentView is White.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create("BackgroundColor", typeof(Color), typeof(ViewCell), Color.White);

        public PickingViewCell()
        {
            this.InitializeComponent();

            // The first action runs on iOS and empties the dynamic layout; the second runs on
            // Android and removes any context actions.
            Device.OnPlatform(() =>
            {
		        this.dynamicLayout.Children?.Clear();
                this.View.Opacity = 0;
            },
            () =>
            {
                this.ContextActions?.Clear();
            });

            // Starts transparent on every platform so OnAppearing can fade it in.
            this.View.Opacity = 0;
        }

        /// <summary>
        /// Set only after the first fade-in finishes, so later appearances skip the animation.
        /// </summary>
        public bool didAppear;

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Each assignment appends the view, so a second assignment adds beside the first
            // rather than replacing it.
            if (propertyName == StaticContentProperty.PropertyName)
            {
                this.staticLayout.Children.Add(this.StaticContent);
            }
            else if (propertyName == DynamicContentProperty.PropertyName)
            {
                this.dynamicLayout.Children.Add(this.DynamicContent);
            }
            else if (propertyName == BackgroundColorProperty.PropertyName)
            {
                // Applied to contentGrid, the element that paints the color.
                this.contentGrid.BackgroundColor = this.BackgroundColor;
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

        /// <summary>
        /// The background color.
        /// </summary>
        /// <value>The color of the background.</value>
        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public bool IsExpanded { get; private set; }

        public bool ShowDynamicContent
        {
            set
            {
                // Row 1 of the root grid holds the dynamic content; star height gives it the
                // remaining space, zero height hides it.
                var display = (Grid)this.View;
                if (value)
                {
                    // Reset first so the 300 ms fade always starts from invisible.
                    this.DynamicContent.Opacity = 0;
                    display.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                    this.DynamicContent.FadeTo(1, 300, Easing.Linear);
                }
                else
                {
                    this.DynamicContent.FadeTo(0, 300, Easing.Linear);
                    display.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Absolute);
                    var list = (PickingListView)this.Parent;
                    if (list.ExpandedCell != null)
                        list.ExpandedCell = null;
                }
                // Flips on every set regardless of value: setting true twice leaves IsExpanded
                // false.
                this.IsExpanded = !this.IsExpanded;

                // Makes the list re-measure the row after the height change.
                ForceUpdateSize();
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!this.didAppear)
            {
                // Adding 1 staggers cells: the third item (index 2) waits 90 ms, while an item not
                // found (-1) waits 0.
                var index = ((IList)((PickingListView)this.Parent).ItemsSource).IndexOf(this.BindingContext) + 1;
                await Task.Run(async () =>
                {
                    await Task.Delay(30 * index);
                    // The delay ran off the main thread, so the animation is sent back to it.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await this.View.FadeTo(1, 30, Easing.BounceIn);
                        this.didAppear = true;
                    });
                });
            }
        }
    }
}
