/*
 * Registers, under fixed keys, the colours parsed from hex, font and glyph strings, and keyed
 * styles that the application constructor adds to its Resources. Colours are stored as Color
 * values, except SeparatorColor, which stays text.
 */
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.UI
{
    /// <summary>The colours, styles, fonts and icon glyphs the VelroDex pages name as resources.</summary>
    internal static class VelroDexResources
    {
        internal static void AddTo(ResourceDictionary r)
        {
            // Each tuple pairs a resource key with a hex string that Color.FromHex turns into a
            // Color.
            foreach (var (key, hex) in new[] {
                ("CepicorTeal", "#00808A"), ("CepicorAqua", "#4FC3C9"), ("CepicorBlack", "#212121"), ("CepicorLabel", "#424242"),
                ("CepicorWhite", "#FFFFFF"), ("CepicorJade", "#00A86B"), ("CepicorDarkGray", "#616161"), ("CCellSelectedBackground", "#B2DFDB"),
                ("CTextSelectedBackground", "#00808A"), ("CFocusedListViewRow", "#E0F2F1"), ("ClayoutBackGroundColor", "#FFFFFF"),
                ("CViewCellBackGroundColor", "#FFFFFF"), ("CViewCellBackGroundColorDark", "#F5F5F5"), ("CSignaturePadBackground", "#FFFFFF"),
                ("PickerBackGroundColor", "#FFFFFF"), ("PickerTextColor", "#212121"),
                ("brironixDarkGray", "#424242"), ("brironixOrange", "#FB8C00"), ("brironixWatermelon", "#F25C70") })
                r[key] = Color.FromHex(hex);
            r["SeparatorColor"] = "#E0E0E0"; // text: 002's cell and list renderers parse it with Android's Color.ParseColor
            r["SourceSansProBold"] = "SourceSansPro-Bold";
            // The "mdi-" values are code points beyond the Basic Multilingual Plane, so each is
            // held as a surrogate pair and has a Length of 2, while each "fa-" value is a single
            // char.
            foreach (var (key, glyph) in new[] {
                ("fa-bars", "\uf0c9"), ("fa-check-square-o", "\uf046"), ("fa-list-ol", "\uf0cb"), ("fa-list-ul", "\uf0ca"), ("fa-square-o", "\uf096"),
                ("mdi-barcode-scan", "\U000F0072"), ("mdi-cellphone-cog", "\U000F0951"), ("mdi-clipboard-minus-outline", "\U000F1618"),
                ("mdi-cloud-upload", "\U000F0167"), ("mdi-cog", "\U000F0493"), ("mdi-draw", "\U000F0F49"), ("mdi-image-plus", "\U000F087C"),
                ("mdi-information", "\U000F02FC"), ("mdi-list-status", "\U000F15AB"), ("mdi-login", "\U000F0342"), ("mdi-logout", "\U000F0343"),
                ("mdi-map-marker", "\U000F034E"), ("mdi-note-text-outline", "\U000F11D7"), ("mdi-truck-delivery", "\U000F0539") })
                r[key] = glyph;
            // These styles are keyed, not implicit, so they apply only to elements that name the
            // key; entryStyle carries no setters.
            r["appBackgroundColor"] = Style<Page>((VisualElement.BackgroundColorProperty, Color.White));
            r["stackLayoutStyle"] = Style<StackLayout>((Layout.PaddingProperty, new Thickness(10)));
            r["entryStyle"] = Style<Entry>();
            r["frameEntryStyle"] = Style<Frame>((Layout.PaddingProperty, new Thickness(2)));
            r["lblSmallStyle"] = Style<Label>((Label.FontSizeProperty, 14d));
            r["lblMediumStyle"] = Style<Label>((Label.FontSizeProperty, 18d));
        }
        /// <summary>
        /// Builds a Style targeting T with one Setter per pair, in the order given; no pairs gives
        /// an empty style.
        /// </summary>
        static Style Style<T>(params (BindableProperty, object)[] setters)
        {
            var s = new Style(typeof(T));
            foreach (var (p, v) in setters) s.Setters.Add(new Setter { Property = p, Value = v });
            return s;
        }
    }
}
