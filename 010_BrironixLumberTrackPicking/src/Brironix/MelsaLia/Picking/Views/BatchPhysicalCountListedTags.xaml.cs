/*
 * Code-behind for a page that binds a view model built with the page's Navigation and, on hardware
 * back, resets that view model's form before popping the page through App.Navigation.
 */
using System;
using Brironix.MelsaLia.Common.Exceptions;
using Brironix.MelsaLia.Common.UI.Models;
using Brironix.MelsaLia.Common.UI.Services;
using Brironix.MelsaLia.Common.UI.Utils;
using Brironix.MelsaLia.Common.UI.Controls;
using Brironix.MelsaLia.Picking.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.MelsaLia.Picking.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BatchPhysicalCountListedTags : HHStatusBarContentPage {
		public BatchPhysicalCountListedTags ()
		{
			InitializeComponent ();
            this.BindingContext = new BatchPhysicalCountListedTagsViewModel(this.Navigation);
		}

        protected override bool OnBackButtonPressed()
        {
            ((BatchPhysicalCountListedTagsViewModel)this.BindingContext).ResetFormCommand.Execute(null);
            App.Navigation.Pop(this);
            // Returning true marks the back press as handled, so Xamarin.Forms does not also run
            // its default back navigation after the explicit pop.
            return true;
        }

        ~BatchPhysicalCountListedTags()
        {
            GC.Collect();
        }
    }
}
