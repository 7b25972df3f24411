/*
 * Builds a physical count page for tagged items. Its list shows an observable collection that
 * starts empty, and the add icon is wired to a click handler.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchListPhysicalCountTagged : ContentPage
    {
        ObservableCollection<Object> tagInfo;

        public BatchListPhysicalCountTagged()
        {
            this.InitializeComponent();

            this.Title = "Physical Count - Count Tagged List";
            tagInfo = new ObservableCollection<object>();
            // Because the list is bound to the collection itself, items added later appear in
            // TagList without reassigning ItemsSource.
            this.TagList.ItemsSource = tagInfo;
            this.addIcon.Clicked += AddIcon_Clicked;
        }

        private void AddIcon_Clicked(Object sender, EventArgs e)
        {
        }
    }
}
