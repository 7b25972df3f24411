/*
 * Renders one journey-stop row whose background alternates with the item's position in the source
 * list, and on Android fills in a drag-handle indicator on its binding context. The two row
 * colours are static and are read from DeliveryApp.Instance.Resources when the type is first used.
 * OnAppearing picks one of them by position parity and passes it to ChangeBackgroundColor, which
 * paints the cell's layouts. The AlternatingBackgroundColor bindable property can replace the
 * even-row colour.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Interfaces;

namespace Brironix.VelroDex.Delivery.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneyStopCell : VelroDexListCell, IAlternateCell
    {
        #region Variables
        /// <summary>
        /// Both colours are read once for all cells, so the resource keys must already exist when
        /// the class is first touched; a later change to the resources does not reach these fields.
        /// </summary>
        private static Color defaultBackgroundColor = (Color)DeliveryApp.Instance.Resources["CViewCellBackGroundColor"];
        private static Color alternatingBackgroundColor = (Color)DeliveryApp.Instance.Resources["CViewCellBackGroundColorDark"];
        #endregion Variables

        #region Properties

        /// <summary>
        /// The default is the shared dark colour, and the empty change callback means a new value
        /// is only painted on the next OnAppearing.
        /// </summary>
        public static BindableProperty AlternatingBackgroundColorProperty =
            BindableProperty.Create(propertyName: "AlternatingBackgroundColor",
                                returnType: typeof(Color),
                                declaringType: typeof(JourneyStopCell),
                                defaultValue: alternatingBackgroundColor,
                                defaultBindingMode: BindingMode.TwoWay,
                                validateValue: null,
                                propertyChanged: 
                                        (bindable, oldValue, newValue) =>
                                        {
                                        }
                                );

        public Color AlternatingBackgroundColor
        {
            get { return (Color)GetValue(AlternatingBackgroundColorProperty); }
            set
            {
                // Setting an equal colour skips SetValue.
                if (AlternatingBackgroundColor != value)
                {
                    SetValue(AlternatingBackgroundColorProperty, value);
                }
            }
        }

        #endregion Properties

        #region UserDefined Methods
        /// <summary>
        /// The same colour goes to stackLayout and focusableLayout on every platform, but
        /// shadowLayout is only painted on iOS.
        /// </summary>
        public void ChangeBackgroundColor(Color backgroundColor)
        {
            stackLayout.BackgroundColor = backgroundColor;
            if(Device.RuntimePlatform == Device.iOS)
            {
                shadowLayout.BackgroundColor = backgroundColor;
            }
            focusableLayout.BackgroundColor = backgroundColor;
        }

        #endregion UserDefined Methods
        #region Constructors
        public JourneyStopCell()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region OverRide Methods
        protected override void OnBindingContextChanged()
        {
            // On Android, any binding context that does not implement IDraggableCellContext
            // throws; a null one (set on each cell unhooked when the list changes) is let through.
            if (Device.RuntimePlatform == Device.Android)
            {
                if (BindingContext is IDraggableCellContext draggableCellContext)
                {
                    // The indicator text comes from the "fa-bars" application resource.
                    draggableCellContext.DraggableIndicator =
                        (BindingContext as IDraggableCellContext) != null ? DeliveryApp.Instance.Resources["fa-bars"].ToString() : draggableCellContext.DraggableIndicator;
                }
                else if (BindingContext != null)
                {
                    throw new NotImplementedException("Binding Context should implement IDraggableCellContext");
                }

            }
            base.OnBindingContextChanged();
        }

        protected override void OnAppearing()
        {
            // Even positions get AlternatingBackgroundColor and odd ones the default colour; for
            // example, position 0 takes the alternating colour and position 1 the default.
            this.ChangeBackgroundColor((ItemsContextSourcePosition % 2) == 0 ? this.AlternatingBackgroundColor : JourneyStopCell.defaultBackgroundColor);
            base.OnAppearing();
        }
        #endregion OverRide Methods

    }
}
