using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.UI.Interfaces;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    public partial class AboutDialog : HHContentPage
    {

        public AboutDialog()
        {
            // Creates the named labels from the XAML, so it must run before the assignments below.
            InitializeComponent();
            productName.Text = DependencyService.Get<IDependencyVersion>().GetProductName();
            version.Text = DependencyService.Get<IDependencyVersion>().GetVersion();
            buildName.Text = DependencyService.Get<IDependencyVersion>().GetInformationalVersion();
            copyright.Text = DependencyService.Get<IDependencyVersion>().GetCopyright();
        }
    }
}
