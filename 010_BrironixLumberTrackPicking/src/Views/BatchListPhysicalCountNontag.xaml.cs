/*
 * Code-behind for a physical count page listing non-tagged items. The constructor builds the
 * XAML-defined controls, sets the page title and creates an empty item collection.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchListPhysicalCountNontag : ContentPage
    {
        ObservableCollection<Object> NontagInfo;

        public BatchListPhysicalCountNontag()
        {
            this.InitializeComponent();

            this.Title = "Physical Count - NonTag List";
            // An ObservableCollection raises change notifications, so a list bound to it updates
            // as items are added or removed.
            NontagInfo = new ObservableCollection<Object>();
        }

        private async void AddIcon_Clicked(Object sender, EventArgs e)
        {
        }
    }
}
