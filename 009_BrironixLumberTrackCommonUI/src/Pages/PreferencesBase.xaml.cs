/*
 * A Xamarin.Forms preferences page: the constructor wires the OK and Cancel buttons, casts the
 * running application to LumberTrackApplication, and gives the base preference view a binding
 * context whose visibility flag is false. Each assignment to CustomPreference puts that view into
 * the customPreference container. OK raises Saved, saves the application properties and leaves the
 * page, while Cancel raises Cancelled and leaves without saving.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using System;
using Brironix.LumberTrack.Common.UI.Converters;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    /// <summary>
    /// A page used to edit preferences. A derived page can supply its own preference view
    /// through CustomPreference; OK saves the application properties.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreferencesBase : HHContentPage
    {
        private readonly LumberTrackApplication app;
        public PreferencesBase()
        {
            this.InitializeComponent();
            Title = "Preferences";
            btnCancel.Clicked += OnBtnCancelClicked;
            btnOk.Clicked += OnBtnOKClicked;
            // The cast throws InvalidCastException if the running Application is not a
            // LumberTrackApplication.
            app = (LumberTrackApplication)Application.Current;

            basePreference.BindingContext = new BindingBasePreference();
        }
        
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Runs on every change of CustomPreference and appends the new value to the
            // customPreference container.
            if(propertyName == CustomPreferenceProperty.PropertyName)
                customPreference.Children.Add(this.CustomPreference);
        }

        public static readonly BindableProperty CustomPreferenceProperty =
            BindableProperty.Create(nameof(CustomPreference),
                typeof(View),
                typeof(PreferencesBase),
                default(View),
                BindingMode.OneWay);  

        public View CustomPreference
        {
            get { return (View)GetValue(CustomPreferenceProperty); }
            set { SetValue(CustomPreferenceProperty, value); }
        }

        public event EventHandler Saved;
        public event EventHandler Cancelled;

        protected async void OnBtnOKClicked(object sender, EventArgs e)
        {
            BindUIToPreferences();
            // Saved is raised before SavePropertiesAsync, so handlers can still change application
            // properties and have them saved.
            Saved?.Invoke(sender, e);
            await app.SavePropertiesAsync();
            await Navigation.PopAsync(); //Will return to whatever screen it came from.
        }

        protected async void OnBtnCancelClicked(object sender, EventArgs e)
        {
            Cancelled?.Invoke(sender, e);
            await Navigation.PopAsync(); //Will return to whatever screen it came from.
        }
        private class BindingBasePreference
        {
            /// <summary>
            /// Always false, so anything bound to this property gets false.
            /// </summary>
            public bool IsVisibleBasePreference => false;
        }

        private void BindUIToPreferences()
        {
        }

    }
}
