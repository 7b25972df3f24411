/*
 * A grid-based button that shows an icon label and a title beside a bordered button, and raises
 * one Clicked event both for taps on the button and for a matching key press on its hosting page.
 * Key handling runs through the messaging center: SubscribeOnAppearing listens for the page's
 * appearing message, takes the first page that sends it as the parent and hooks that page's key
 * event, and UnsubscribeOnAppearing undoes both. Icon size, text size, color and spacing are
 * bindable properties whose change callbacks push the values into the child elements. The
 * font-size interface scales the icon in step with the text.
 */
#region

using System;
using System.Linq;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public partial class HHIconButtonWithText : Grid, IAutoAdjustableFontElement
    {
        /// <summary>
        /// Compared without regard to case against each key the parent page reports; defaults to an
        /// empty string.
        /// </summary>
        public static BindableProperty KeyProperty = BindableProperty.Create("Key",
            typeof(string),
            typeof(HHIconButtonWithText),
            string.Empty);

        /// <summary>
        /// Page whose key event is hooked; null means none is held, which lets the next appearing
        /// message claim a page.
        /// </summary>
        Page parentPage;

        public string Key
        {
            get => (string)GetValue(KeyProperty);
            set => SetValue(KeyProperty, value);
        }

        public void SubscribeOnAppearing()
        {
            // Clearing first keeps repeated calls from stacking message subscriptions or key
            // handlers.
            UnsubscribeOnAppearing();

            MessagingCenter.Subscribe<HHContentPage>(this, "OnAppearing_MessagingEvent", (sender) =>
            {
                // Only the first page to send the message while none is held is attached; later
                // messages are ignored until UnsubscribeOnAppearing clears the field.
                if (parentPage == null)
                {
                    parentPage = sender;
                    sender.KeyPressedOnContent += Sender_KeyPressedOnContent;
                }
            }, null);
        }

        private void Sender_KeyPressedOnContent(object sender, String e)
        {
            // For example, Key "f2" matches a reported "F2"; a match raises Clicked with a null
            // sender and null arguments rather than those of a real tap.
            if (Key.ToUpper().Equals(e.ToUpper()))
            {
                Button1_Clicked(null, null);
            }
        }


        public void UnsubscribeOnAppearing()
        {
            var page = parentPage as HHContentPage;
            if (page != null)
            {
                page.KeyPressedOnContent -= Sender_KeyPressedOnContent;
            }
            // Reset so that a later SubscribeOnAppearing can attach to a page again.
            parentPage = null;

            MessagingCenter.Unsubscribe<HHContentPage>(this, "OnAppearing_MessagingEvent");
        }


        public HHIconButtonWithText()
        {
            InitializeComponent();
            // Each child gets this control as its binding context, so the bindings below link the
            // child's copy of these properties to this control's values.
            button1Label.BindingContext = this;
            button1Label.SetBinding(IconSizeProperty, IconSizeProperty.PropertyName, BindingMode.TwoWay);
            button1.BindingContext = this;
            button1.SetBinding(BackgroundColorProperty, BackgroundColorProperty.PropertyName, BindingMode.TwoWay);
            titleButton.BindingContext = this;
            titleButton.SetBinding(TextSizeProperty, TextSizeProperty.PropertyName, BindingMode.TwoWay);
            gridContainer.BindingContext = this;
            gridContainer.SetBinding(ContentSpacingProperty, ContentSpacingProperty.PropertyName,  BindingMode.OneWayToSource);
            button1.Clicked += Button1_Clicked;
            // Copies the button's font family, size and colors to the title so the parts start out
            // alike; the TextColor property overwrites these colors only when it changes.
            button1Label.TextColor = button1.TextColor;
            titleButton.FontFamily = button1.FontFamily;
            titleButton.FontSize = button1.FontSize;
            titleButton.TextColor = button1.TextColor;
            button1.CornerRadius = 7;
            button1.BorderColor = Color.FromHex("#025064");
            button1.BorderWidth = 1;
        }

        void Button1_Clicked(object sender, EventArgs e)
        {
            Clicked?.Invoke(sender, e);
        }

        public event EventHandler Clicked;

        public static BindableProperty IconSizeProperty = BindableProperty.Create("IconSize",
            typeof(double),
            typeof(HHIconButtonWithText),
            default(double), propertyChanged: (bindable, old, newValue) =>
            {
                // The type check makes the callback act only on this control, not on children that
                // carry the same property through the constructor's bindings.
                if (bindable is HHIconButtonWithText control)
                    control.button1Label.FontSize = (double)newValue;
            });

        public static BindableProperty TextSizeProperty = BindableProperty.Create("TextSize",
            typeof(double),
            typeof(HHIconButtonWithText),
            default(double), propertyChanged: (bindable, old, newValue) =>
            {
                if (bindable is HHIconButtonWithText control)
                    control.titleButton.FontSize = (double)newValue;
            });

        public static BindableProperty ContentSpacingProperty = BindableProperty.Create("ContentSpacing",
            typeof(Thickness),
            typeof(HHIconButtonWithText),
            default(Thickness),propertyChanged: (bindable, old, newValue) =>
            {

                // Finds the first child whose exact type is Grid and gives it only the horizontal
                // part of the spacing, so Thickness(10,5,10,5) becomes padding (10,0,10,0).
                if ((bindable as Grid).Children.Where(x => x.GetType() == typeof(Grid)).FirstOrDefault() is Grid grid)
                {
                    var  thickness = (Thickness) newValue;
                thickness = new Thickness(thickness.Left, 0, thickness.Right, 0);
                    grid.Padding= thickness;
                }
            });

        /// <summary>
        /// Declared on this type, so it is a separate property from the grid's own background
        /// color; changes are forwarded only to button1.
        /// </summary>
        public static BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor",
            typeof(Color),
            typeof(HHIconButtonWithText),
            default(Color), propertyChanged: (bindable, old, newValue) =>
            {
            ((HHIconButtonWithText) bindable).button1.BackgroundColor=(Color) newValue;
            });

        /// <summary>
        /// Text and Icon are plain pass-throughs to the child elements and cannot be bound.
        /// </summary>
        public string Text
        {
            get { return titleButton.Text; }
            set { titleButton.Text = value; }
        }

        public string Icon
        {
            get { return button1Label.Text; }
            set { button1Label.Text = value; }
        }

        /// <summary>
        /// Any change of this value, through the setter, SetValue or a binding, updates the icon's
        /// font size.
        /// </summary>
        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set
            {
                SetValue(IconSizeProperty, value);
                button1Label.FontSize = value;
            }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double TextSize
        {
            get => (double)GetValue(TextSizeProperty);
            set
            {
                SetValue(TextSizeProperty, value);
                titleButton.FontSize = value;
            }
        }

        [TypeConverter(typeof(ThicknessTypeConverter))]
        public Thickness ContentSpacing
        {
            get => (Thickness)GetValue(ContentSpacingProperty);
            set
            {
                // Through this setter, the change callback first pads the first child Grid without
                // top and bottom, then gridContainer gets the full thickness; a direct SetValue or
                // a binding runs only the callback.
                SetValue(ContentSpacingProperty, value);
                gridContainer.Padding = value;
            }

        }

        double IAutoAdjustableFontElement.FontSize
        {
            get { return TextSize; }
            set
            {
                if (value != TextSize)
                {
                    // Scales the icon by the same ratio as the text: with TextSize 20 and IconSize
                    // 30, setting 10 gives factor 0.5, IconSize 15 and TextSize 10. The icon must
                    // be scaled before TextSize changes, because the ratio uses the old text size.
                    double factor = value / TextSize;
                    IconSize *= factor;
                    TextSize = value;
                }
            }
        }

        /// <summary>
        /// Changes repaint both the title and the icon; the black default is never pushed to them,
        /// because the callback runs only on a change.
        /// </summary>
        public static BindableProperty TextColorProperty =
           BindableProperty.Create("TextColor",
            typeof(Color),
            typeof(HHIconButtonWithText),
            Color.Black,
            BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((HHIconButtonWithText)bindable).titleButton.TextColor = (Color)newValue;
                ((HHIconButtonWithText)bindable).button1Label.TextColor = (Color)newValue;
            });


        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set
            {
                SetValue(TextColorProperty, value);
            }
        }


    }
}
