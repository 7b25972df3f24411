/*
 * Holds one row of udf slots for a shipment; UserDefinedFieldsShipment lists these rows and
 * RootShipment exposes that list as UserDefinedFields. The slots are declared as ten character,
 * five decimal, five integer, five logical and five date slots, then decimals and dates 06 to 10,
 * then five long character slots. UDFconfig2 describes slots by udftablename and udffieldname,
 * which match the names of udfTableName and of these properties.
 */
using System.Xml.Serialization;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    /// <summary>
    /// Custom field values for a shipment. Unlike OrderHeader, integers and logicals are typed int
    /// here.
    /// </summary>
    public class ResultUDFShipment
    {
        #region Model
        /// <summary>
        /// udfFieldsKey shares its name with the field on ResultShipment.
        /// </summary>
        public int udfFieldsKey { get; set; }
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
        public int udfInteger01 { get; set; }
        public int udfInteger02 { get; set; }
        public int udfInteger03 { get; set; }
        public int udfInteger04 { get; set; }
        public int udfInteger05 { get; set; }
        /// <summary>
        /// Code that reads these slots has to treat them as numbers, whereas the matching slots in
        /// TagHeader are bool?.
        /// </summary>
        public int udfLogical01 { get; set; }
        public int udfLogical02 { get; set; }
        public int udfLogical03 { get; set; }
        public int udfLogical04 { get; set; }
        public int udfLogical05 { get; set; }
        /// <summary>
        /// Date slots are object and can hold null or any JSON value.
        /// </summary>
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
        /// RECID is int, as in ResultShipment.
        /// </summary>
        public int RECID { get; set; }
        public string HASH { get; set; }
        #endregion Model
    }
}
