/*
 * Drives the main inventory screen: it builds four search bar view models on demand and derives
 * menu visibility and row heights from the hide flags on App.Instance. ImplementSearchBar has to
 * run before a view reads the four search bar properties, since they stay null until it or an
 * outside caller assigns them. Each IsMainMenu...Visible property negates the matching app flag on
 * every read, and each ...Height property turns that result into a grid row size. Nothing is
 * cached here and no change events are raised, so a view sees a new flag value only when it reads
 * the property again.
 */
using System;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class MainScreenInventoryViewModel
    {
        /// <summary>
        /// Only Consumption changes anything in ImplementSearchBar; Shipping and Query both give
        /// the shipping bar the shipment placeholder.
        /// </summary>
        public enum MenuOptions
        {
            Shipping,
            Consumption,
            Query
        }
        public string Title { get; private set; } = "LumberTrack Picking";

        /// <summary>
        /// The shipping bar is the only one of the four that gets a numeric keyboard.
        /// </summary>
        public HHHeaderSearchBarViewModel ShippingSearchViewModel { get; set; }
        public HHHeaderSearchBarViewModel QuerySearchViewModel { get; set; }
        public HHHeaderSearchBarViewModel CategSearchViewModel { get; set; }
        public HHHeaderSearchBarViewModel UnTagSearchViewModel { get; set; }
        public MainScreenInventoryViewModel()
        {
        }

        /// <summary>
        /// Every call builds four fresh view models and replaces any earlier ones, so state held in
        /// a previous search bar is not carried over. All four get a text change listener; only the
        /// button text, the placeholder and, for shipping, the keyboard differ. For example, option
        /// Consumption gives the shipping bar the placeholder "Search for a WO#", while Shipping or
        /// Query gives "Search for a Shipment".
        /// </summary>
        public void ImplementSearchBar (MainScreenInventoryViewModel.MenuOptions option)
        {
            this.ShippingSearchViewModel = new HHHeaderSearchBarViewModel();
            this.ShippingSearchViewModel.SearchButtonText = "Go";
            this.ShippingSearchViewModel.Keyboard = Xamarin.Forms.Keyboard.Numeric;

            this.QuerySearchViewModel = new HHHeaderSearchBarViewModel();
            this.QuerySearchViewModel.SearchButtonText = "Go";
            this.QuerySearchViewModel.SearchPlaceholder = "Search for a Tag#";

            this.CategSearchViewModel = new HHHeaderSearchBarViewModel();
            this.CategSearchViewModel.SearchButtonText = "Go";
            this.CategSearchViewModel.SearchPlaceholder = "Search for a Product Type";

            this.UnTagSearchViewModel = new HHHeaderSearchBarViewModel();
            // The unpick bar is the one bar whose button does not read "Go".
            this.UnTagSearchViewModel.SearchButtonText = "Unpick";
            this.UnTagSearchViewModel.SearchPlaceholder = "Search a tag to unpick";
            // This has to come after the shipping bar is created above, since it only sets that
            // bar's placeholder.
            if (option == MenuOptions.Consumption)
            {
                this.ShippingSearchViewModel.SearchPlaceholder = "Search for a WO#";
            }
            else
            {
                this.ShippingSearchViewModel.SearchPlaceholder = "Search for a Shipment";
            }
            this.ShippingSearchViewModel.IsTextChangeListenerEnabled = true;
            this.QuerySearchViewModel.IsTextChangeListenerEnabled = true;
            this.CategSearchViewModel.IsTextChangeListenerEnabled = true;
            this.UnTagSearchViewModel.IsTextChangeListenerEnabled = true;
        }

        /// <summary>
        /// Reads the flag from App.Instance on each get, so it reflects the current setting; the
        /// seven visibility properties below follow the same rule for their own flags.
        /// </summary>
        public Boolean IsMainMenuCategoriesVisible
        {
            get
            {
                return !App.Instance.HideMainMenuCategories;
            }
        }
        public Boolean IsMainMenuConsumptionVisible
        {
            get
            {
                return !App.Instance.HideMainMenuConsumption;
            }
        }

        public Boolean IsMainMenuUnPickingVisible
        {
            get
            {
                return !App.Instance.HideMainMenuUnPicking;
            }
        }

        public Boolean IsMainMenuQueryVisible
        {
            get
            {
                return !App.Instance.HideMainMenuQuery;
            }
        }
        public Boolean IsMainMenuShippingVisible
        {
            get
            {
                return !App.Instance.HideMainMenuShipping;
            }
        }
        public Boolean IsMainMenuSignatureVisible
        {
            get
            {
                return !App.Instance.HideMainMenuSignature;
            }
        }
        public Boolean IsMainMenuStagingVisible
        {
            get
            {
                return !App.Instance.HideMainMenuStaging;
            }
        }
        public Boolean IsMainMenuReceivingVisible
        {
            get
            {
                return !App.Instance.HideMainMenuReceiving;
            }
        }



        /// <summary>
        /// A visible section gets one star of the grid's space and a hidden one an absolute height
        /// of zero. If the grid's rows are all sized by these properties, visible rows share the
        /// space equally: with four visible and four hidden, each visible row takes a quarter and
        /// the hidden ones collapse. The seven height properties below use the same rule.
        /// </summary>
        public Xamarin.Forms.GridLength MainMenuCategoriesHeight
        {
            get
            {
                if (IsMainMenuCategoriesVisible)
                {
                    return new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star);
                }
                else
                {
                    return new Xamarin.Forms.GridLength(0);
                }
            }
        }
        public Xamarin.Forms.GridLength MainMenuConsumptionHeight
        {
            get
            {
                if (IsMainMenuConsumptionVisible)
                {
                    return new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star);
                }
                else
                {
                    return new Xamarin.Forms.GridLength(0);
                }
            }
        }
        public Xamarin.Forms.GridLength MainMenuUnPickingHeight
        {
            get
            {
                if (IsMainMenuUnPickingVisible)
                {
                    return new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star);
                }
                else
                {
                    return new Xamarin.Forms.GridLength(0);
                }
            }
        }
        public Xamarin.Forms.GridLength MainMenuQueryHeight
        {
            get
            {
                if (IsMainMenuQueryVisible)
                {
                    return new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star);
                }
                else
                {
                    return new Xamarin.Forms.GridLength(0);
                }
            }
        }
        public Xamarin.Forms.GridLength MainMenuShippingHeight
        {
            get
            {
                if (IsMainMenuShippingVisible)
                {
                    return new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star);
                }
                else
                {
                    return new Xamarin.Forms.GridLength(0);
                }
            }
        }
        public Xamarin.Forms.GridLength MainMenuSignatureHeight
        {
            get
            {
                if (IsMainMenuSignatureVisible)
                {
                    return new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star);
                }
                else
                {
                    return new Xamarin.Forms.GridLength(0);
                }
            }
        }
        public Xamarin.Forms.GridLength MainMenuStagingHeight
        {
            get
            {
                if (IsMainMenuStagingVisible)
                {
                    return new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star);
                }
                else
                {
                    return new Xamarin.Forms.GridLength(0);
                }
            }
        }
        public Xamarin.Forms.GridLength MainMenuReceivingHeight
        {
            get
            {
                if (IsMainMenuReceivingVisible)
                {
                    return new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star);
                }
                else
                {
                    return new Xamarin.Forms.GridLength(0);
                }
            }
        }

    }
}
