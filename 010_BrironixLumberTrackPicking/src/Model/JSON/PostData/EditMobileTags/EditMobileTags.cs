/*
 * Holds the data for editing tags. RootEditMobileTags wraps a Tags object that carries two lists:
 * a Tag list of header fields for each tag, and a Detail list of measured rows, where each row
 * names its tag by tagNum. RootEditMobileTagsResult adds a transaction reference and number to the
 * ResultBase fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.EditMobileTags
{
    /// <summary>
    /// Each Detail is one measured row of a tag: size texts, a numeric decimal length, grade, piece
    /// count, volume, and a weight with its unit.
    /// </summary>
    public class Detail
    {
        public string tagNum { get; set; }
        public string product { get; set; }
        public string pcsWidth { get; set; }
        public string pcsLength { get; set; }
        public double decLength { get; set; }
        public string pcsSize { get; set; }
        public string grade { get; set; }
        public double pieces { get; set; }
        public double volume { get; set; }
        public double weightQuantity { get; set; }
        public string weightUnit { get; set; }
    }

    public class RootEditMobileTags
    {
        public Tags Tags { get; set; }
    }

    public class RootEditMobileTagsResult : ResultBase
    {
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }



    /// <summary>
    /// Each Tag is the full description of one tag. Its fields come in parallel sets: each of the
    /// fifteen attributes and each of the six categories has a label, a value and a type, all held
    /// as strings.
    /// </summary>
    public class Tag
    {
        public string tagNum { get; set; }
        public string tagType { get; set; }
        public string proType { get; set; }
        public string product { get; set; }
        public double attributesKey { get; set; }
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
        /// <summary>
        /// Keep this exact spelling with a lowercase l, because the property name is the JSON key
        /// it maps to.
        /// </summary>
        public string attribute11label { get; set; }
        public string attribute12Label { get; set; }
        public string attribute13Label { get; set; }
        public string attribute14Label { get; set; }
        public string attribute15Label { get; set; }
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
        /// Amounts are numeric, and each is paired with a unit string: pieces with piecesUnit,
        /// quantity with quantityUnit, and weightQuantity with weightUnit.
        /// </summary>
        public double pieces { get; set; }
        public string piecesUnit { get; set; }
        public double quantity { get; set; }
        public string quantityUnit { get; set; }
        public double weightQuantity { get; set; }
        public string weightUnit { get; set; }
        public double shrinkage { get; set; }
        public bool shrinkageUpd { get; set; }
        /// <summary>
        /// There is one boolean for each Detail measurement field: grade, pcsWidth, pcsLength,
        /// decLength and pcsSize. sizeLabel is a string caption kept next to them.
        /// </summary>
        public bool dtlGrade { get; set; }
        public bool dtlWidth { get; set; }
        public bool dtlLength { get; set; }
        public bool dtlDecLength { get; set; }
        public bool dtlSize { get; set; }
        public string sizeLabel { get; set; }
        public bool useGrid { get; set; }
        /// <summary>
        /// Both update methods are plain strings, and this type places no limit on their values.
        /// </summary>
        public string qtyUpdMethod { get; set; }
        public string dtlUpdMethod { get; set; }
        public string vendor { get; set; }
        public string shipFrom { get; set; }
        /// <summary>
        /// agedDate is held as text rather than DateTime, so its format is whatever the JSON
        /// supplies.
        /// </summary>
        public string agedDate { get; set; }
        public string mark { get; set; }
    }



    /// <summary>
    /// Tag headers and their detail rows travel together in one object. Either list stays null when
    /// its key is absent from the deserialized JSON.
    /// </summary>
    public class Tags
    {
        public List<Tag> Tag { get; set; }
        public List<Detail> Detail { get; set; }
    }
}
