/*
 * Holds one tag's editable header for tag editing. It has identity and product fields, fifteen
 * attribute slots each with a label, value and type, and six category slots with the same three
 * parts. It also carries quantities with their unit strings, a set of dtl flags and several other
 * settings. The dtl flags are plain bool and the quantities are double; the class only stores
 * values and checks nothing.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TagsEdit
{
    public class Tag
    {
        public string tagNum { get; set; }
        public string tagType { get; set; }
        public string proType { get; set; }
        public string product { get; set; }
        /// <summary>
        /// attributesKey is a numeric key held as a double.
        /// </summary>
        public double attributesKey { get; set; }
        /// <summary>
        /// Attribute labels run 01 to 15, but slot 11's label is spelled attribute11label, so any
        /// lookup that builds names by pattern must use that spelling for slot 11.
        /// </summary>
        public string attribute01Label { get; set; }
        public string attribute02Label { get; set; }
        public string attribute03Label { get; set; }
        public string attribute04Label { get; set; }
        public string attribute05Label { get; set; }
        public string attribute06Label { get; set; }
        public string attribute07Label { get; set; }
        public string attribute08Label { get; set; }
        public string attribute09Label { get; set; }
        public string attribute10Label { get; set; }
        public string attribute11label { get; set; }
        public string attribute12Label { get; set; }
        public string attribute13Label { get; set; }
        public string attribute14Label { get; set; }
        public string attribute15Label { get; set; }
        /// <summary>
        /// Attribute values are strings whatever the matching Type field says, so typed use needs
        /// parsing.
        /// </summary>
        public string attribute01 { get; set; }
        public string attribute02 { get; set; }
        public string attribute03 { get; set; }
        public string attribute04 { get; set; }
        public string attribute05 { get; set; }
        public string attribute06 { get; set; }
        public string attribute07 { get; set; }
        public string attribute08 { get; set; }
        public string attribute09 { get; set; }
        public string attribute10 { get; set; }
        public string attribute11 { get; set; }
        public string attribute12 { get; set; }
        public string attribute13 { get; set; }
        public string attribute14 { get; set; }
        public string attribute15 { get; set; }
        /// <summary>
        /// Each attributeNNType pairs with attributeNN and attributeNNLabel by the same two-digit
        /// number.
        /// </summary>
        public string attribute01Type { get; set; }
        public string attribute02Type { get; set; }
        public string attribute03Type { get; set; }
        public string attribute04Type { get; set; }
        public string attribute05Type { get; set; }
        public string attribute06Type { get; set; }
        public string attribute07Type { get; set; }
        public string attribute08Type { get; set; }
        public string attribute09Type { get; set; }
        public string attribute10Type { get; set; }
        public string attribute11Type { get; set; }
        public string attribute12Type { get; set; }
        public string attribute13Type { get; set; }
        public string attribute14Type { get; set; }
        public string attribute15Type { get; set; }
        /// <summary>
        /// Category slots 1 to 6 follow the same label, value and type layout as the attributes,
        /// numbered with one digit.
        /// </summary>
        public string tagCat1Label { get; set; }
        public string tagCat2Label { get; set; }
        public string tagCat3Label { get; set; }
        public string tagCat4Label { get; set; }
        public string tagCat5Label { get; set; }
        public string tagCat6Label { get; set; }
        public string tagCat1 { get; set; }
        public string tagCat2 { get; set; }
        public string tagCat3 { get; set; }
        public string tagCat4 { get; set; }
        public string tagCat5 { get; set; }
        public string tagCat6 { get; set; }
        public string tagCat1Type { get; set; }
        public string tagCat2Type { get; set; }
        public string tagCat3Type { get; set; }
        public string tagCat4Type { get; set; }
        public string tagCat5Type { get; set; }
        public string tagCat6Type { get; set; }
        /// <summary>
        /// pieces, quantity and weightQuantity each have a unit string beside them; number and unit
        /// are set independently.
        /// </summary>
        public double pieces { get; set; }
        public string piecesUnit { get; set; }
        public double quantity { get; set; }
        public string quantityUnit { get; set; }
        public double weightQuantity { get; set; }
        public string weightUnit { get; set; }
        /// <summary>
        /// shrinkage is a double and shrinkageUpd a separate bool; nothing here ties them together.
        /// </summary>
        public double shrinkage { get; set; }
        public bool shrinkageUpd { get; set; }
        /// <summary>
        /// The dtl flags are plain bool, so an unset flag reads false.
        /// </summary>
        public bool dtlGrade { get; set; }
        public bool dtlWidth { get; set; }
        public bool dtlLength { get; set; }
        public bool dtlDecLength { get; set; }
        public bool dtlSize { get; set; }
        public string sizeLabel { get; set; }
        /// <summary>
        /// useGrid is a bool here, while the no-detail split Tag keeps it as a string.
        /// </summary>
        public bool useGrid { get; set; }
        /// <summary>
        /// qtyUpdMethod and dtlUpdMethod are free strings; no values are checked here.
        /// </summary>
        public string qtyUpdMethod { get; set; }
        public string dtlUpdMethod { get; set; }
        public string vendor { get; set; }
        public string shipFrom { get; set; }
        /// <summary>
        /// agedDate is a string, not a date type, so date handling must parse it.
        /// </summary>
        public string agedDate { get; set; }
        public string mark { get; set; }
        public string loc { get; set; }
        public bool promptPrint { get; set; }
    }
}
