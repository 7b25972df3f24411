/*
 * Builds a content page whose control template comes from a view model and keeps that template
 * applied. The constructor asks the overridable GetControlTemplate for the view model, installs
 * its Template, and then listens for Content changes so the template can be restored.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HHStatusBarContentPage : HHContentPage
    {
        HHStatusBarContentPageViewModel viewModel;

        public HHStatusBarContentPage()
        {
            InitializeComponent();
            viewModel = GetControlTemplate();
            ControlTemplate = viewModel.Template;
            PropertyChanged += OnPropertyChanged;

            //set background color
            absoluteLayout.BackgroundColor = ((Color)Application.Current.Resources["epiColor-background"]);

        }
        void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ContentPage.ContentProperty.PropertyName)
            {
                // Reassigns only when the current template differs from the view model's, so
                // replacing Content puts the view model's template back.
                if (ControlTemplate != viewModel.Template)
                    ControlTemplate = viewModel.Template;
            }
        }

        protected virtual HHStatusBarContentPageViewModel GetControlTemplate()
        {
            return new HHStatusBarContentPageViewModel();
        }


    }
}
