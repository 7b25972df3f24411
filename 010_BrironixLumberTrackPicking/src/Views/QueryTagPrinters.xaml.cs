/*
 * Lets the user pick a tag printer from the view model's list. The first printer is preselected
 * each time the page appears. Tapping the print icon hands the selected printer's id to the
 * caller's callback and then leaves the page.
 */
using System;
using System.Linq;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.TagPrinter;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QueryTagPrinters : Common.UI.Controls.HHStatusBarContentPage
	{
		/// <summary>
		/// Callback supplied by the opener, which receives the chosen printer's id.
		/// </summary>
		private Action<string> action;
	    public QueryTagPrinters (QueryTagPrinterViewModel printers,  Action<string> method) 
		{
			InitializeComponent ();
            BindingContext = printers;
            Title = "Select Printer";
		    action = method;
            printIcon.Clicked += OnPrinted;
		}
        private void OnPrinted(object sender, EventArgs e)
        {
            var selectedPrinter = (TagPrinter)PrintersList.SelectedItem;
            action(selectedPrinter.printerid);
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The comparison with true makes a null ItemsSource count as empty, so nothing is
            // preselected.
            if (PrintersList.ItemsSource?.Cast<object>()?.Any() == true)
                PrintersList.SelectedItem = PrintersList.ItemsSource.Cast<object>().First();
        }
	}
}
