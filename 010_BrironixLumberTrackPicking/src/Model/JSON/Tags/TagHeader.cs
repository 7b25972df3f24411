/*
 * Carries one tag's full record as returned by the server; Tags collects these rows and RootTags
 * returns them. Its own fields cover status, location, product, quantities in several measures
 * each beside a unit string, category strings and fifteen attribute strings. Its udf values are
 * merged into the same object, as in OrderHeader. Numbers are double throughout, logical slots are
 * bool?, and dates mix string and object types.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.Tags
{
    public class TagHeader
    {
        /// <summary>
        /// tagNum is a string, like the tag numbers in RootEnterTagPostData and
        /// RootShippingPostData, so leading zeros and letters are preserved.
        /// </summary>
        public string tagNum { get; set; }
        public string tagStatus { get; set; }
        public string loc { get; set; }
        public string proType { get; set; }
        public string product { get; set; }
        /// <summary>
        /// Each quantity is meaningful only together with the unit string after it, as with
        /// inventInt and inventIntUnit.
        /// </summary>
        public double inventInt { get; set; }
        public string inventIntUnit { get; set; }
        public double inventDec { get; set; }
        public string inventDecUnit { get; set; }
        public string prdDate { get; set; }
        public string weightUnit { get; set; }
        public string shipFrom { get; set; }
        public string vendor { get; set; }
        public string noteKey { get; set; }
        /// <summary>
        /// Area, weight, lineal, volume and pieces each have their own quantity and unit pair, so
        /// two tags' volumes add directly only when their volumeUnit values match.
        /// </summary>
        public double areaQuantity { get; set; }
        public string areaUnit { get; set; }
        public double weightQuantity { get; set; }
        public double tagSplit { get; set; }
        public double totalCost { get; set; }
        public double shrinkage { get; set; }
        public string height { get; set; }
        /// <summary>
        /// tagCat1 to tagCat6 are spread through the class rather than declared together.
        /// </summary>
        public string tagCat1 { get; set; }
        public string tagCat2 { get; set; }
        public double linealQuantity { get; set; }
        public string linealUnit { get; set; }
        public double volumeQuantity { get; set; }
        public string volumeUnit { get; set; }
        public double piecesQuantity { get; set; }
        public string piecesUnit { get; set; }
        public string tagCat3 { get; set; }
        public double rcvNum { get; set; }
        public string tagType { get; set; }
        public string tagCat4 { get; set; }
        public string tagCat5 { get; set; }
        public string tagCat6 { get; set; }
        /// <summary>
        /// prdDate and prdTime are both strings and are kept apart.
        /// </summary>
        public string prdTime { get; set; }
        public string agedDate { get; set; }
        public string unitRef { get; set; }
        public double purNum { get; set; }
        public double rsvdSellPrice { get; set; }
        public double rsvInvNum { get; set; }
        /// <summary>
        /// dueDate is object and may hold null.
        /// </summary>
        public object dueDate { get; set; }
        public double adder { get; set; }
        public double rwoRunNumber { get; set; }
        public double attributesKey { get; set; }
        public double udfFieldsKey { get; set; }
        public string mark { get; set; }
        /// <summary>
        /// attribute01 to attribute15 are plain strings on the tag itself, separate from the udf
        /// slots below.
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
        public string udfTableName { get; set; }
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
        public double udfDecimal01 { get; set; }
        public double udfDecimal02 { get; set; }
        public double udfDecimal03 { get; set; }
        public double udfDecimal04 { get; set; }
        public double udfDecimal05 { get; set; }
        /// <summary>
        /// udfInteger slots are double here.
        /// </summary>
        public double udfInteger01 { get; set; }
        public double udfInteger02 { get; set; }
        public double udfInteger03 { get; set; }
        public double udfInteger04 { get; set; }
        public double udfInteger05 { get; set; }
        /// <summary>
        /// bool? keeps an absent or null logical apart from false, which the plain bool slots in
        /// OrderHeader cannot do.
        /// </summary>
        public bool? udfLogical01 { get; set; }
        public bool? udfLogical02 { get; set; }
        public bool? udfLogical03 { get; set; }
        public bool? udfLogical04 { get; set; }
        public bool? udfLogical05 { get; set; }
        public object udfDate01 { get; set; }
        public object udfDate02 { get; set; }
        public object udfDate03 { get; set; }
        public object udfDate04 { get; set; }
        public object udfDate05 { get; set; }
        public double udfDecimal06 { get; set; }
        public double udfDecimal07 { get; set; }
        public double udfDecimal08 { get; set; }
        public double udfDecimal09 { get; set; }
        public double udfDecimal10 { get; set; }
        public object udfDate06 { get; set; }
        public object udfDate07 { get; set; }
        public object udfDate08 { get; set; }
        public object udfDate09 { get; set; }
        public object udfDate10 { get; set; }
        public string udfLongChar01 { get; set; }
        public string udfLongChar02 { get; set; }
        public string udfLongChar03 { get; set; }
        public string udfLongChar04 { get; set; }
        public string udfLongChar05 { get; set; }
        /// <summary>
        /// RECID_UDF and HASH_UDF are a separate pair from RECID and HASH, named for the merged udf
        /// values.
        /// </summary>
        public double RECID { get; set; }
        public string HASH { get; set; }
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }
    }
}
