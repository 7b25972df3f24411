/*
 * Models the purchase order receipt item lookup: PurchaseOrderReceiptItemsResult holds
 * ReceiptsItem, whose ReceiptItem collection is read from {"Receipts":{"ReceiptItem":[...]}}. Each
 * ReceiptItem is one line with order and receipt numbers, descriptions, quantities with units,
 * prices, attributes and udf fields. Two getter-only properties build display text: quantity joins
 * the ordered and received figures, and FormattedAttributes joins the non-empty attributes through
 * FormatAttribute. Unlike ReceiptHeader's computed members, these carry no JsonIgnore.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brironix.LumberTrack.Picking.Model.JSON.RootAutoTag;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders
{
    public class PurchaseOrderReceiptItemsResult : ResultBase
    {
        /// <summary>
        /// Named Receipts though typed ReceiptsItem, so the item result reads the same Receipts key
        /// as the header result but into a different shape.
        /// </summary>
        public ReceiptsItem Receipts { get; set; }
        /// <summary>
        /// Errors are kept as List&lt;object&gt;, so each element is whatever the deserializer
        /// builds for it, not a typed Error; reading a message means inspecting that object.
        /// </summary>
        public List<object> errors { get; set; }
    }

    public class ReceiptItem
    {
        public double purNum { get; set; }
        public double purItem { get; set; }
        /// <summary>
        /// rcvNum, rcvItem and RCV_PROGRESS_RECID are nullable while the pur fields are not, so a
        /// JSON null there is kept as null; check HasValue before using them.
        /// </summary>
        public double? rcvNum { get; set; }
        public double? rcvItem { get; set; }
        public double dispSequence { get; set; }
        public string noteKey { get; set; }
        public string itemCode { get; set; }
        public string loc { get; set; }
        public double PUR_PROGRESS_RECID { get; set; }
        public double? RCV_PROGRESS_RECID { get; set; }
        public string ourrecid { get; set; }
        public double fnAssigned { get; set; }
        public bool priceprecision { get; set; }
        public string countBasis { get; set; }
        public string proType { get; set; }
        public string product { get; set; }
        public string description { get; set; }
        public string itemDesc { get; set; }
        public string descLine1 { get; set; }
        public string descLine2 { get; set; }
        public string descLine3 { get; set; }
        public string descLine4 { get; set; }
        public string altDescLine1 { get; set; }
        public string altDescLine2 { get; set; }
        public string altDescLine3 { get; set; }
        public string altDescLine4 { get; set; }
        /// <summary>
        /// These ordered and received pairs are the raw numbers that quantity joins; nothing in
        /// this class adds units to them.
        /// </summary>
        public double orderedInt { get; set; }
        public double orderedDec { get; set; }
        public double receivedInt { get; set; }
        public double receivedDec { get; set; }
        public string inventIntUnit { get; set; }
        public string inventDecUnit { get; set; }
        public double piecesQuantity { get; set; }
        public string piecesUnit { get; set; }
        public double areaQuantity { get; set; }
        public string areaUnit { get; set; }
        public double linealQuantity { get; set; }
        public string linealUnit { get; set; }
        public double volumeQuantity { get; set; }
        public string volumeUnit { get; set; }
        public double weightQuantity { get; set; }
        public string weightUnit { get; set; }
        public double price { get; set; }
        public string priceUnit { get; set; }
        public string vimStatus { get; set; }
        public string mark { get; set; }
        public double poPrice { get; set; }
        public string poPriceUnit { get; set; }
        /// <summary>
        /// The vin fields are object, unlike the typed quantity and price fields above, so null or
        /// any JSON type is accepted and callers must check the runtime type.
        /// </summary>
        public object vinPiecesQuantity { get; set; }
        public object vinPiecesUnit { get; set; }
        public object vinAreaQuantity { get; set; }
        public object vinAreaUnit { get; set; }
        public object vinLinealQuantity { get; set; }
        public object vinLinealUnit { get; set; }
        public object vinVolumeQuantity { get; set; }
        public object vinVolumeUnit { get; set; }
        public object vinWeightQuantity { get; set; }
        public object vinWeightUnit { get; set; }
        public object vinPrice { get; set; }
        public object vinPriceUnit { get; set; }
        public object VIN_PROGRESS_RECID { get; set; }
        public double noteCount { get; set; }
        public double attributesKey { get; set; }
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
        public string udfCharacter01 { get; set; }
        public string udfCharacter02 { get; set; }
        public string udfCharacter03 { get; set; }
        public string udfCharacter04 { get; set; }
        public string udfCharacter05 { get; set; }
        public string udfCharacter06 { get; set; }
        public string udfCharacter07 { get; set; }
        public string udfCharacter08 { get; set; }
        public string udfCharacter09 { get; set; }
        public string udfCharacter10 { get; set; }
        public object udfDate01 { get; set; }
        public object udfDate02 { get; set; }
        public object udfDate03 { get; set; }
        public object udfDate04 { get; set; }
        public object udfDate05 { get; set; }
        public object udfDate06 { get; set; }
        public object udfDate07 { get; set; }
        public object udfDate08 { get; set; }
        public object udfDate09 { get; set; }
        public object udfDate10 { get; set; }
        /// <summary>
        /// Spelled udfDECIMAL here but udfDecimal in ReceiptHeader; code mapping between the two
        /// types must use each spelling.
        /// </summary>
        public double udfDECIMAL01 { get; set; }
        public double udfDECIMAL02 { get; set; }
        public double udfDECIMAL03 { get; set; }
        public double udfDECIMAL04 { get; set; }
        public double udfDECIMAL05 { get; set; }
        public double udfDECIMAL06 { get; set; }
        public double udfDECIMAL07 { get; set; }
        public double udfDECIMAL08 { get; set; }
        public double udfDECIMAL09 { get; set; }
        public double udfDECIMAL10 { get; set; }
        public double udfInteger01 { get; set; }
        public double udfInteger02 { get; set; }
        public double udfInteger03 { get; set; }
        public double udfInteger04 { get; set; }
        public double udfInteger05 { get; set; }
        public bool udfLogical01 { get; set; }
        public bool udfLogical02 { get; set; }
        public bool udfLogical03 { get; set; }
        public bool udfLogical04 { get; set; }
        public bool udfLogical05 { get; set; }
        public string udfLongChar01 { get; set; }
        public string udfLongChar02 { get; set; }
        public string udfLongChar03 { get; set; }
        public string udfLongChar04 { get; set; }
        public string udfLongChar05 { get; set; }


        /// <summary>
        /// Joins four numbers as "orderedInt orderedDec / receivedInt receivedDec" with
        /// current-culture formatting: ordered 10 and 2.5, received 4 and 0 give "10 2.5 / 4 0".
        /// Zeros are printed, not dropped, and no units are added. Being getter-only, reading JSON
        /// never sets it, but it is written out if this object is serialized.
        /// </summary>
        public string quantity
        {
            get
            {
                return orderedInt + " " + orderedDec + " / " + receivedInt + " " + receivedDec;
            }
        }


        /// <summary>
        /// Concatenates attribute01 through attribute15 in order, each non-empty one followed by a
        /// space. With only attribute01 "KD" and attribute03 "#2" set, the result is "KD #2 " with
        /// the trailing space kept; all null or empty gives "".
        /// </summary>
        public string FormattedAttributes
        {
            get
            {
                return FormatAttribute(attribute01) +
                       FormatAttribute(attribute02) +
                       FormatAttribute(attribute03) +
                       FormatAttribute(attribute04) +
                       FormatAttribute(attribute05) +
                       FormatAttribute(attribute06) +
                       FormatAttribute(attribute07) +
                       FormatAttribute(attribute08) +
                       FormatAttribute(attribute09) +
                       FormatAttribute(attribute10) +
                       FormatAttribute(attribute11) +
                       FormatAttribute(attribute12) +
                       FormatAttribute(attribute13) +
                       FormatAttribute(attribute14) +
                       FormatAttribute(attribute15);
            }
        }

        /// <summary>
        /// Null and empty both return "", so gaps in the attribute list add nothing; any other
        /// value, even a single space, comes back with one space appended.
        /// </summary>
        private string FormatAttribute(string attr)
        {
            if (!string.IsNullOrEmpty(attr))
            {
                return attr + " ";
            }
            return "";
        }
    }

    public class ReceiptsItem
    {
        /// <summary>
        /// An ObservableCollection, so bound lists see items added or removed after load.
        /// </summary>
        public ObservableCollection<ReceiptItem> ReceiptItem { get; set; }
    }
}
