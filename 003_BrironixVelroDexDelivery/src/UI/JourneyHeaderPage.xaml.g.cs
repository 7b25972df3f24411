using System;
using Xamarin.Forms;


namespace Brironix.VelroDex.Delivery.UI {
    using Xamarin.Forms;
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;
    using Xamarin.Forms.Xaml;
    
    
    [XamlFilePathAttribute("UI/JourneyHeaderPage.xaml")]
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class JourneyHeaderPage : Brironix.VelroDex.Common.UI.VelroDexContentPageWithStatusBar {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Grid journeyHeader;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Brironix.VelroDex.Common.UI.VelroDexButton backButton;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Brironix.VelroDex.Common.UI.VelroDexButton mapButton;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Brironix.VelroDex.Common.UI.VelroDexButton nextButton;
        
        protected Brironix.VelroDex.Common.Objects.MobileJourneyHeader DataContext {
            get {
                return (Brironix.VelroDex.Common.Objects.MobileJourneyHeader)this.BindingContext;
            }
            set {
                this.BindingContext = value;
            }
        }
        
        public JourneyHeaderPage() {
            this.InitializeComponent();
            this.nextButton.Clicked += OnNextButtonClicked;
            this.backButton.Clicked += OnBackButtonClicked;
            this.mapButton.Clicked += OnMapButtonClicked;
            this.Title = DeliveryApp.Instance.JourneyNaming + " Details";
        }

        private async void OnMapButtonClicked(object sender, EventArgs e)
        {
            try
            {
                JourneyMapPage page = await JourneyMapPage.CreatePageAsync(this.DataContext);

                await this.PushOnNavigation(page, animated: true);
            }
            catch (Exception exception)
            {
                await Common.UI.Alert.DisplayExceptionMessage("Error", exception, "OK");
            }
            finally
            {
                await this.SetProcessingAsync(false);
            }
        }
        
        public JourneyHeaderPage(Brironix.VelroDex.Common.Objects.MobileJourneyHeader mobileJourneyHeader) : this() {
            if (mobileJourneyHeader.LengthPer == null)
            {
                mobileJourneyHeader.LengthPer = new Common.Objects.Per { PerCode = mobileJourneyHeader.DefaultSystemToImperial ? "ft" : "m" };
            }
            if (mobileJourneyHeader.VolumePer == null)
            {
                mobileJourneyHeader.VolumePer = new Common.Objects.Per { PerCode = mobileJourneyHeader.DefaultSystemToImperial ? "mbf" : "m³" };
            }
            if (mobileJourneyHeader.WeightPer == null)
            {
                mobileJourneyHeader.WeightPer = new Common.Objects.Per { PerCode = mobileJourneyHeader.DefaultSystemToImperial ? "lb" : "kg" };
            }

            mobileJourneyHeader.LengthPer.PerCode = mobileJourneyHeader.LengthPer.PerCode.ToLower();
            mobileJourneyHeader.VolumePer.PerCode = mobileJourneyHeader.VolumePer.PerCode.ToLower();
            mobileJourneyHeader.WeightPer.PerCode = mobileJourneyHeader.WeightPer.PerCode.ToLower();

            this.DataContext = mobileJourneyHeader;
        }
        
        private async void OnBackButtonClicked(object sender, EventArgs e) {
            await this.PopOnNavigation(animated: true);
        }
        
        private async void OnNextButtonClicked(object sender, EventArgs e) {
            try
            {
                JourneyDetailsPage detailsPage = new JourneyDetailsPage(this.DataContext);
                await this.PushOnNavigation(detailsPage, animated: true);
            }
            finally
            {
                await this.SetProcessingAsync(false);
            }
        }

        protected override void OnResolvingFocus()
        {
            this.nextButton.RequestFocus();
        }
    }
}
