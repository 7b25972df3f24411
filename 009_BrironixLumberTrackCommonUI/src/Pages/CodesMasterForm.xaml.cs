/*
 * Shows code records for a chosen header prefix in an expandable list, with a footer flyer whose
 * mode (New, Edit or ReadOnly) sets how much height it takes. The constructor fills the prefix
 * picker from IDependencyCodesMasterActions, selects the saved "PREFIX" default and then wires
 * picker, list, flyer and layout events. OnAppearing first measures the flyer height for each
 * mode, then loads the list for CurrentHeaderID. UpdateFooter relies on those measured heights.
 * Expanding a row binds the flyer to that row and splits height between flyer and list; choosing
 * another prefix reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Beans;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Keyboard = Brironix.LumberTrack.Common.UI.Enums.Keyboard;
namespace Brironix.LumberTrack.Common.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CodesMasterForm : HHContentPage
    {
        /// <summary>
        /// Held untyped and cast on each GetCodesMaster call; passed to the dependency service
        /// whenever headers or rows are loaded.
        /// </summary>
        private object codesMaster;
        /// <summary>
        /// Measured once in OnAppearing; the New and Edit heights include the flyer's button strip,
        /// the ReadOnly height does not. UpdateFooter picks one of them by the flyer's current
        /// mode.
        /// </summary>
        private double heightNew;
        private double heightRead;
        private double heightEdit;

        private HHFlyerLayout fly;
        /// <summary>
        /// Written by ShakeFooter on a pool thread and then read inside the main-thread callback it
        /// queues.
        /// </summary>
        private Rectangle bounds;
        private bool shouldShake;
        /// <summary>
        /// The context most recently passed to UpdateFooter, or null when nothing is bound.
        /// </summary>
        private object bindingContext;

        protected override IList<View> FakeFocuserContent
        {
            get
            {
                // With no expanded row this returns null; otherwise the cast assumes the expanded
                // content is a Grid, and SubscribeFocuserIndex indexes its children by position.
                var bindingContext = grdGrid.ExpandedCell;
                if ( bindingContext == null )
                {
                    return null;
                }
                return (bindingContext.DynamicContent as Grid).Children.ToList();
            }
        }

        public CodesMasterForm(object codesMaster)
        {
            this.codesMaster = codesMaster;
            InitializeComponent();
            grdGrid.ItemTemplate = new DataTemplate(LoadDataTemplate);
            ((MenuItem)ToolbarItems.FirstOrDefault()).Command = new Command(async () => {
                await PerformKeyAction( Keyboard.Kbd_SF7 );
            });

            fly = this.FindByName<HHFlyerLayout>("flyer");

            //Header prefix picker
            var headers = DependencyService.Get<IDependencyCodesMasterActions>().LoadDefault( this.GetCodesMaster<object>() );
            var defaultValue = DependencyService.Get<IDependencyCodesMasterActions>().GetDefault("PREFIX");
            foreach ( string s in headers )
            {
                cboHeaders.Items.Add( s );
            }
            // IndexOf gives -1 when the default is not among the headers, leaving no selection, so
            // CurrentHeaderID is then null.
            cboHeaders.SelectedIndex = cboHeaders.Items.IndexOf( defaultValue);
            // Subscribed after SelectedIndex is set, so the initial selection does not fire a
            // reload here.
            this.FindByName<HHPicker>( "cboHeaders" ).SelectedIndexChanged += CodesMasterForm_SelectedIndexChanged;
            this.FindByName<HHListView>( "grdGrid" ).ItemTapped += CodesMasterForm_ItemTapped;

            this.FindByName<HHFlyerLayout>( "flyer" ).CancelClicked += BtnCancel_Clicked;
            this.FindByName<HHFlyerLayout>( "flyer" ).OkClicked += BtnSave_Clicked;

            LayoutChanged += CodesMasterForm_LayoutChanged;

            grdGrid.ExpansionTriggered += ExpansionTriggered;

            grdGrid.OnCollapsedCell += GrdGrid_OnCollapsedCell;

            grdGrid.OnExpandedCell += GrdGrid_OnExpandedCell;

            cboHeaders.Focused += CboHeaders_Focused;
        }

        private void CboHeaders_Focused(object sender, FocusEventArgs e)
        {
            if ( e.IsFocused )
            {
                grdGrid.CloseExpandedCells();
            }
        }

        /// <summary>
        /// Ignores null, binds the flyer to the expanded row, then scrolls that row to the top
        /// without animation.
        /// </summary>
        private void GrdGrid_OnExpandedCell(object sender, object bindingContext)
        {
            if ( bindingContext == null )
            {
                return;
            }
            UpdateFooter(bindingContext);
            this.FindByName<HHListView>("grdGrid").ScrollTo(bindingContext, ScrollToPosition.Start, false);
        }

        /// <summary>
        /// Resets the footer only when no cell is still expanded, so the flyer stays bound while
        /// another row remains open.
        /// </summary>
        private void GrdGrid_OnCollapsedCell(object sender, object e)
        {
            if ( grdGrid.ExpandedCell == null )
            {
                UpdateFooter(null);
            }
        }

        private void ExpansionTriggered(object sender, object bindingContext)
        {
            if ( bindingContext == null )
            {
                return;
            }
            UpdateFooter(bindingContext);
            this.FindByName<HHListView>("grdGrid").ScrollTo(bindingContext, ScrollToPosition.Start, false);
        }

        protected override void OnAppearing()
        {
            // Height is read after each Mode change. The flyer is left in ReadOnly mode, so the
            // UpdateFooter(null) below uses heightRead.
            WeakReference fy = new WeakReference(this.FindByName<HHFlyerLayout>("flyer"));

            var fly = fy.Target as HHFlyerLayout;

            fly.Mode = HHFlyerLayout.ViewMode.New;
            this.heightNew = fly.Height + fly.ButtonsHeight;

            fly.Mode = HHFlyerLayout.ViewMode.Edit;
            this.heightEdit = fly.Height + fly.ButtonsHeight;

            fly.Mode = HHFlyerLayout.ViewMode.ReadOnly;
            this.heightRead = fly.Height;

            base.OnAppearing();

            // With a null context in ReadOnly mode, UpdateFooter takes its else branch: the flyer
            // gets height 0 and the main grid grows by heightRead plus 800.
            UpdateFooterAsync(null);

            // The data source is loaded off the calling thread so the page can appear before the
            // query returns; the list itself is only changed on the main thread.
            Task.Run(async () =>
            {
				// Set the datasource for the list view.
				var source = DependencyService.Get<IDependencyCodesMasterActions>().DataRefresh(
					this.GetCodesMaster<object>(), CurrentHeaderID);

				Device.BeginInvokeOnMainThread(() =>
				{
					((ItemsView<Cell>)this.FindByName<HHListView>("grdGrid")).ItemsSource = source;
					this.FindByName<HHListView>("grdGrid").UIRefresh();
				});
			});
        }

        protected override void SubscribeFocuserIndex()
        {
            // Acts only while a row is expanded: index 0 is handled as the edit button and index 1
            // as the trash button of that row's content. Any other index does nothing.
            SubscribeFocuserIndex(() =>
            {
                if ( grdGrid.HasAnExpandedCell )
                {
                    if ( FocuserIndex == 0 /* EDIT */)
                    {
                        BtnAdd_Clicked(this.FakeFocuserContent[ FocuserIndex ], null);
                    }
                    if ( FocuserIndex == 1 /* TRASH */)
                    {
						BtnDelete_Clicked(this.FakeFocuserContent[ FocuserIndex ], null);
                    }
                    return;
                }
            } );
        }

        private async void CodesMasterForm_LayoutChanged(object sender, EventArgs e)
        {
            // A zero RatioHeight means no usable screen height yet, so sizing is skipped until a
            // later layout pass.
            if ( HHPrismApp.RatioHeight == 0 )
            {
                return;
            }
            ( MainGrid.FindByName<StackLayout>("StackLayoutDynamic") as StackLayout ).HeightRequest = HHPrismApp.RatioHeight
                                                                                           - MainGrid2.Height
                                                                                           - MainGrid2.Padding.Bottom;
            pickerLayout.HeightRequest = 25;

            await Task.Delay( 0 );

            // Passes the current orientation, computed from the page's width and height.
            grdGrid.OrientationChanged(this.Orientation);
        }

        /// <summary>
        /// Loads the headers on a pool thread and returns them.
        /// </summary>
        private Task<ObservableCollection<string>> InitPicker()
        {
            return Task.Run(() =>
            {
                var headers = DependencyService.Get<IDependencyCodesMasterActions>().LoadDefault(this.GetCodesMaster<object>());

                var defaultValue = DependencyService.Get<IDependencyCodesMasterActions>().GetDefault("PREFIX");

                return headers;
            });
        }

        private Task<string> GetDefault()
        {
            return Task.Run(() =>
            {
                return DependencyService.Get<IDependencyCodesMasterActions>().GetDefault("PREFIX");
            });
        }

        /// <summary>
        /// Runs the same row query as the page's other loading paths, but on a pool thread.
        /// </summary>
        private Task<ObservableCollection<object>> DataRefresh(object codes, string prefix)
        {
            return Task.Run( () =>
            {
                return DependencyService.Get<IDependencyCodesMasterActions>().DataRefresh(codes, prefix);
            } );
        }

        /// <summary>
        /// Always returns true so it can be wrapped by InvokeOnMainThreadAsync. For example, with
        /// stack height 600 and heightEdit 200, an expanded row in Edit mode gives the flyer 200
        /// and the main grid 400.
        /// </summary>
        private bool UpdateFooter(object bindingContext)
        {
            WeakReference gridRef = new WeakReference( this.FindByName<HHListView>( "grdGrid" ) );
            WeakReference flyerRef = new WeakReference( this.FindByName<HHFlyerLayout>( "flyer" ) );
            WeakReference gridLand = new WeakReference( MainGrid );
            WeakReference stackRef = new WeakReference( this.FindByName<StackLayout>( "content" ) );

            var grid = gridRef.Target as HHListView;
            var flyer = flyerRef.Target as HHFlyerLayout;
            var grid2 = gridLand.Target as StackLayout;
            var stack = stackRef.Target as StackLayout;

            var diff = flyer.Mode == HHFlyerLayout.ViewMode.New
                ? heightNew
                : flyer.Mode == HHFlyerLayout.ViewMode.Edit
                    ? heightEdit
                    : heightRead;
            this.bindingContext = bindingContext;
            // In New mode the flyer gets no binding context, so it does not show the tapped row's
            // values.
            flyer.BindingContext = flyer.Mode == HHFlyerLayout.ViewMode.New ? null : bindingContext;
            // Because && binds tighter than ||, this reads (expanded row and non-null context) or
            // New mode.
            if ( grid.HasAnExpandedCell && bindingContext != null || flyer.Mode == HHFlyerLayout.ViewMode.New )
            {
                flyer.HeightRequest = diff;

                grid2.HeightRequest = stack.Height - diff;
            }
            else
            {
                flyer.HeightRequest = 0;

                // The grid grows from its current height. For example, 400 + 200 + 800 = 1400 when
                // the context is null, or 600 when a context is given.
                grid2.HeightRequest = grid2.Height + diff + (bindingContext == null? 800 : 0);
            }

            return true;
        }

        /// <summary>
        /// Marshals to the main thread because UpdateFooter sets view sizes.
        /// </summary>
        private Task<bool> UpdateFooterAsync(object bindingContext)
        {
            return Device.InvokeOnMainThreadAsync( () => UpdateFooter( bindingContext ) );
        }

        private Task<bool> UpdateFooterAsync()
        {
            return UpdateFooterAsync( null );
        }

        /// <summary>
        /// Keys other than Kbd_SF7 complete at once with no action.
        /// </summary>
        private Task PerformKeyAction(Keyboard key)
        {
            return key == Keyboard.Kbd_SF7 ? Add() : Task.CompletedTask;
        }

        /// <summary>
        /// A square page counts as vertical.
        /// </summary>
        private StackOrientation Orientation => Width > Height ? StackOrientation.Horizontal : StackOrientation.Vertical;

        /// <summary>
        /// Returns the target straight away as dynamic, so member access on it is resolved at run
        /// time.
        /// </summary>
        private dynamic WRef(object target)
        {
            return new WeakReference( target ).Target;
        }

        /// <summary>
        /// The returned flag says which animation was chosen. The animation itself is queued on the
        /// main thread and not awaited, so the task can finish before it runs.
        /// </summary>
        private Task<bool> ShakeFooter()
        {
            return Task.Run( () =>
            {
                WeakReference flyerRef = new WeakReference( this.FindByName<HHFlyerLayout>( "flyer" ) );
                var flyer = flyerRef.Target as HHFlyerLayout;

                bounds = flyer.Bounds;
                // A flyer in New or Edit mode is nudged sideways and moved back to draw the
                // eye. A flyer in ReadOnly mode is instead slid upward by its own height plus its
                // buttons.
                shouldShake = flyer.Mode != HHFlyerLayout.ViewMode.ReadOnly;
                Device.BeginInvokeOnMainThread( () =>
                {
                    //shake visibles
                    if ( shouldShake )
                    {
                        // Moves right by its own width over 50 ms, pauses 100 ms, then returns to
                        // 0 over 50 ms.
                        flyer
                            .TranslateTo(bounds.Width, 0, 50)
                            .ContinueWith(async (obj) =>
                            {
                                await Task.Delay(100);

                                await flyer.TranslateTo(0, 0, 50);
                            });
                    } // Hide it forcing the user to see it
                    else
                    {
                        // A 1 ms move upward by HeightRequest plus ButtonsHeight; BatchCommit and
                        // ForceLayout run once it finishes.
                        flyer.TranslateTo(0, -flyer.HeightRequest - flyer.ButtonsHeight, 1)
                            .ContinueWith((obj) => {
                                flyer.BatchCommit();
                                flyer.ForceLayout();
                            });
                    }
                } );
                return shouldShake;
            } );
            
        }

        private async void CodesMasterForm_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The row's cell renderer has already opened the tapped row on this tap; only others close.
            if (grdGrid.ExpandedContext != e.Item)
                grdGrid.CloseExpandedCells();
        }

        private async void CodesMasterForm_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Yields briefly before reading CurrentHeaderID from the picker.
            await Task.Delay(1);

            WeakReference gridPointer = new WeakReference( this.FindByName<HHListView>( "grdGrid" ) );

            var grid = gridPointer.Target as HHListView;

            // Not awaited; the reload below runs on this thread right after the shake is queued,
            // unlike the pool-thread load in OnAppearing.
            ShakeFooter();

            grid.ItemsSource = DependencyService.Get<IDependencyCodesMasterActions>().DataRefresh(
                this.GetCodesMaster<object>(),
                CurrentHeaderID );

            grid.UIRefresh();
        }

        public void SetCodesMaster<T>(T codesMaster)
        {
            this.codesMaster = codesMaster;
        }

        public T GetCodesMaster<T>()
        {
            // A stored object that is not a T throws InvalidCastException here.
            return (T)codesMaster;
        }

        /// <summary>
        /// Used as the prefix for every row query in this page.
        /// </summary>
        public string CurrentHeaderID
        {
            get
            {
                // Reads the picker's text at the current index; with no selection (the saved
                // default prefix is not among the loaded headers) there is no header.
                return cboHeaders.SelectedIndex < 0 ? null : cboHeaders.Items[cboHeaders.SelectedIndex];
            }
        }
    }
}
