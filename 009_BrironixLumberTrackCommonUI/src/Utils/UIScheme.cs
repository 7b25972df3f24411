/*
 * Keeps one shared style record per kind of control in static fields and applies parts of it to
 * Xamarin.Forms views. Fonts are set through SetButtonFonts and SetEditControlsFonts. Apply then
 * copies the button font onto Button views, and SetForeColor picks a valid or invalid color for
 * Entry and Picker views. Because every property returns the same static instance, a change made
 * by one caller is seen by all.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    /// <summary>
    /// Mutable bag of colors and fonts for one control kind. Only the focused background and
    /// invalid colors start with set values; the rest keep their type defaults.
    /// </summary>
    public class UISchemeControl
    {
        private Color    m_BackColor;
        private Color    m_ForeColor;
        private Font     m_Font;
        private Color    m_FocusedForeColor;
        private Font     m_FocusedFont;        
        private Color    m_FocusedBackColor = Color.FromRgb(255,255,128);
        private Color    m_InvalidForeColor = Color.Red;

        public UISchemeControl() { }

        public Color BackColor
        {
            get
            { return this.m_BackColor; }
            set
            { this.m_BackColor = value; }
        }

        public Color ForeColor
        {
            get
            { return this.m_ForeColor; }
            set
            { this.m_ForeColor = value; }
        }

        public Font Font
        {
            get
            {
                return this.m_Font;
            }
            set
            {
                this.m_Font = value;
            }

        }

        public Color FocusedBackColor
        {
            get
            { return this.m_FocusedBackColor; }
            set
            { this.m_FocusedBackColor = value; }
        }

        public Color FocusedForeColor
        {
            get
            { return this.m_FocusedForeColor; }
            set
            { this.m_FocusedForeColor = value; }
        }

        public Font FocusedFont
        {
            get
            {
                return this.m_FocusedFont;
            }
            set
            {
                this.m_FocusedFont = value;
            }
        }

        public Color InvalidForeColor
        {
            get
            { return this.m_InvalidForeColor; }
            set
            { this.m_InvalidForeColor = value; }
        }
    }

    /// <summary>
    /// Static-only holder; the private constructor stops instances from being created.
    /// </summary>
    public class UIScheme
    {
        /// <summary>
        /// Each record is created once when the class is first used and is not replaced, so callers
        /// get the same instance back on every read.
        /// </summary>
        private static UISchemeControl m_Button      = new UISchemeControl();
        private static UISchemeControl m_TextBox     = new UISchemeControl();
        private static UISchemeControl m_ComboBox    = new UISchemeControl();
        private static UISchemeControl m_DateTime    = new UISchemeControl();
        private static UISchemeControl m_ListBox     = new UISchemeControl();
        private static UISchemeControl m_CheckBox    = new UISchemeControl();
        private static UISchemeControl m_RadioButton = new UISchemeControl();
        private static UISchemeControl m_Form        = new UISchemeControl();
        private static UISchemeControl m_MessageForm = new UISchemeControl();

        public static   UISchemeControl UIButton      {  get  {  return m_Button; }}
        public static UISchemeControl UITextBox     { get  {  return m_TextBox; }}
        public static   UISchemeControl UIComboBox    {  get  {  return m_ComboBox; }}
        public static   UISchemeControl UIDateTime    {  get  {  return m_DateTime; }}
        public static UISchemeControl UIListBox     {  get  {  return m_ListBox; }}
        public static  UISchemeControl UICheckBox    {  get  {  return m_CheckBox; }}
        public static   UISchemeControl UIRadioButton {  get  {  return m_RadioButton; }}
        public static  UISchemeControl UIForm        {  get  {  return m_Form; }}
        public static   UISchemeControl UIMessageForm {  get  {  return m_MessageForm; }}

        private UIScheme()
        {
        }

        public static void SetColors(ColorScheme enmCS)
        {
            switch (enmCS)
            {
                case ColorScheme.csHHLight:
                    break;
            }
        }

        /// <summary>
        /// Only the button record changes; the edit control records keep their fonts.
        /// </summary>
        public static void SetButtonFonts(Font RegularFont, Font FocusedFont)
        {
            m_Button.Font  = RegularFont;
            m_Button.FocusedFont  = FocusedFont;
        }

        /// <summary>
        /// Sets both fonts on the TextBox, ComboBox, DateTime and ListBox records; CheckBox,
        /// RadioButton, Form and MessageForm are left as they were.
        /// </summary>
        public static void SetEditControlsFonts(Font RegularFont, Font FocusedFont)
        {
            m_TextBox .Font = RegularFont;
            m_TextBox.FocusedFont = FocusedFont;
            m_ComboBox.Font = RegularFont;
            m_ComboBox.FocusedFont = FocusedFont;
            m_DateTime.Font = RegularFont;
            m_DateTime.FocusedFont = FocusedFont;
            m_ListBox.Font = RegularFont;
            m_ListBox.FocusedFont = FocusedFont;
        }

        public static void Apply(Page Form)
        {
        }

        /// <summary>
        /// Looks only at the direct members of the collection, not into nested layouts.
        /// </summary>
        public static void Apply(ICollection<View> Controls)
        {
            foreach (View Control in Controls)
            {
               
                    // Only Button views are changed, and they receive the regular button font; the
                    // focused font is not used here.
                    if (Control is Button)
                    {

                        (Control as Button).Font = UIScheme.UIButton.Font;
                    }

            }
        }

        /// <summary>
        /// The chosen color goes to BackgroundColor. It is ForeColor when blnValid is true and
        /// InvalidForeColor (red unless changed) otherwise, taken from UITextBox for Entry and
        /// UIComboBox for Picker.
        /// </summary>
        public static void SetForeColor(bool blnValid, View Control)
        {
            // Any other view type is left unchanged.
            if (Control is Entry)
            {
                ((Entry)Control).BackgroundColor = blnValid ? UITextBox.ForeColor : UITextBox.InvalidForeColor;
            }
            else if (Control is Picker)
            {
                ((Picker)Control).BackgroundColor = blnValid ? UIComboBox.ForeColor : UIComboBox.InvalidForeColor;
            }

        }
    }
}
