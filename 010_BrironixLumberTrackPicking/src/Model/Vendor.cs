/*
 * A flat vendor record whose property names follow the JSON keys. It holds address, contact, tax,
 * banking, policy and pricing fields, user-defined udf slots, and record ids with hashes. Absent
 * JSON keys leave the C# defaults in place: null for strings and objects, false for bools, 0 for
 * doubles. Apart from venAcctType, a missing value therefore cannot be told apart from a real
 * false or zero. The record is carried in Vendors and RootMobilePickingVendors and contains no
 * logic.
 */
using System;

namespace Brironix.LumberTrack.Picking.Model
{
    // Vendor Model
    public class Vendor
    {
        public string vendor { get; set; }
        public string name { get; set; }
        public string add1 { get; set; }
        public string add2 { get; set; }
        public string city { get; set; }
        public string ctry { get; set; }
        public string prov { get; set; }
        public string pc { get; set; }
        public string venType { get; set; }
        public string grp { get; set; }
        /// <summary>
        /// The @ prefix lets the reserved word class serve as the property name. Newtonsoft matches
        /// it against the JSON key "class".
        /// </summary>
        public string @class { get; set; }
        public string currency { get; set; }
        public string terms { get; set; }
        public string tel1 { get; set; }
        public string tel2 { get; set; }
        /// <summary>
        /// A non-nullable bool, so a missing or null-absent key reads as false rather than unknown.
        /// </summary>
        public bool active { get; set; }
        public string taxArea { get; set; }
        public string taxRegistration { get; set; }
        public string remitTo { get; set; }
        public string noteKey { get; set; }
        public bool exprt { get; set; }
        public bool tax1099 { get; set; }
        public bool tax1099Wthld { get; set; }
        public string oaAcctCode { get; set; }
        public string relationship { get; set; }
        public string defaultGeoArea { get; set; }
        public string contact { get; set; }
        public string priceBasis { get; set; }
        public string anCode1 { get; set; }
        public string anCode2 { get; set; }
        public string anCode3 { get; set; }
        public bool firstExport { get; set; }
        public string add3 { get; set; }
        public string comment1 { get; set; }
        public string comment2 { get; set; }
        public string comment3 { get; set; }
        public string scac { get; set; }
        public string venABA { get; set; }
        public string venAcct { get; set; }
        /// <summary>
        /// This is the one nullable flag in the record, so its three states (true, false and
        /// absent) stay distinct.
        /// </summary>
        public Nullable<bool> venAcctType { get; set; }
        public string venBank { get; set; }
        public bool venDDA { get; set; }
        /// <summary>
        /// Amounts are held as double, so decimal values may not round-trip exactly.
        /// </summary>
        public double wcPolicyAmt { get; set; }
        public string wcPolicyDesc { get; set; }
        public string wcPolicyExp { get; set; }
        public string wcPolicyID { get; set; }
        public string wcPolicyNum { get; set; }
        public string priceCode { get; set; }
        public string geoCode { get; set; }
        public string vendorCode { get; set; }
        public double udfFieldsKey { get; set; }
        public bool @interface { get; set; }
        public bool autoPrice { get; set; }
        public bool AutoReconcile { get; set; }
        public double DaysToAutoRecon { get; set; }
        public bool enableSKUs { get; set; }
        public string fromPartner { get; set; }
        public string toPartner { get; set; }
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
        /// Integer-named slots are typed double. JSON integers deserialize into them, and callers
        /// wanting an int must convert.
        /// </summary>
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
        /// <summary>
        /// Date slots are typed object, so they hold whatever the deserializer produces for the
        /// token. Callers must check the runtime type before treating one as a date.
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
        /// The record ids are typed double, and comparisons on them use floating-point equality.
        /// </summary>
        public double RECID { get; set; }
        public string HASH { get; set; }
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }
    }
}
