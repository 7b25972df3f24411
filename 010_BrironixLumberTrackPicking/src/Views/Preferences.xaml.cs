/*
 * Preferences page with eight switches that control which main-menu entries are hidden. The
 * constructor loads each switch from the matching App.Instance flag, and the Saved event from the
 * base page writes the switch states back to the same flags.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;

namespace Brironix.LumberTrack.Picking.Views {
    /// <summary>
    /// Preferences Page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Preferences : PreferencesBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="Preferences"/> class.
        /// </summary>
        public Preferences() {
            // Must run before the switch assignments below, because InitializeComponent creates
            // the named switch fields from the XAML.
            InitializeComponent();

            // Toggling a switch changes only the UI; App.Instance is updated only when the base
            // page raises Saved.
            Saved += OnPreferencesSaved;

            // Switches start from the current values, so saving without changes writes the same
            // values back.
            HideMainMenuStagingSwitch.IsToggled = App.Instance.HideMainMenuStaging;
            HideMainMenuShippingSwitch.IsToggled = App.Instance.HideMainMenuShipping;
            // HideMainMenuInPickingSwitch is paired with HideMainMenuUnPicking, both here and on
            // save.
            HideMainMenuInPickingSwitch.IsToggled = App.Instance.HideMainMenuUnPicking;
            HideMainMenuQuerySwitch.IsToggled = App.Instance.HideMainMenuQuery;
            HideMainMenuCategoriesSwitch.IsToggled = App.Instance.HideMainMenuCategories;
            HideMainMenuSignatureSwitch.IsToggled = App.Instance.HideMainMenuSignature;
            HideMainMenuConsumptionSwitch.IsToggled = App.Instance.HideMainMenuConsumption;
            HideMainMenuReceivingSwitch.IsToggled = App.Instance.HideMainMenuReceiving;
        }

        /// <summary>
        /// Copies each switch into the same App.Instance property the constructor read it from.
        /// </summary>
        private void OnPreferencesSaved(object sender, EventArgs e) {
            App.Instance.HideMainMenuStaging = HideMainMenuStagingSwitch.IsToggled;
            App.Instance.HideMainMenuShipping = HideMainMenuShippingSwitch.IsToggled;
            App.Instance.HideMainMenuUnPicking = HideMainMenuInPickingSwitch.IsToggled;
            App.Instance.HideMainMenuQuery = HideMainMenuQuerySwitch.IsToggled;
            App.Instance.HideMainMenuCategories = HideMainMenuCategoriesSwitch.IsToggled;
            App.Instance.HideMainMenuSignature = HideMainMenuSignatureSwitch.IsToggled;
            App.Instance.HideMainMenuConsumption = HideMainMenuConsumptionSwitch.IsToggled;
            App.Instance.HideMainMenuReceiving = HideMainMenuReceivingSwitch.IsToggled;
        }
    }
}
