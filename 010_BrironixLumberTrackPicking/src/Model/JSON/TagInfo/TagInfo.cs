/*
 * Tag lookup payload: RootTagInfo adds a TagsInfo list of Tag records to ResultBase. Each Tag
 * carries product, location, inventory quantity, status, references to linked documents and six
 * category slots.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.TagInfo
{
    public class RootTagInfo : ResultBase
    {
        public TagsInfo TagsInfo { get; set; }
    }

    public class Tag
    {
        public string Product { get; set; }
        public string ProductDesc { get; set; }
        public string Attributes { get; set; }
        public string loc { get; set; }
        /// <summary>
        /// InventDec is a double paired with its unit in InventDecUnit; Lineal is a separate double
        /// with no unit field here.
        /// </summary>
        public double InventDec { get; set; }
        public string InventDecUnit { get; set; }
        public double Lineal { get; set; }
        public string TagStatus { get; set; }
        /// <summary>
        /// Received is object while Made is a string, so the two are read in different ways.
        /// </summary>
        public object Received { get; set; }
        public string Made { get; set; }
        /// <summary>
        /// The references from SalesOrder through InvAdj are independent strings; nothing here
        /// limits a tag to one of them.
        /// </summary>
        public string SalesOrder { get; set; }
        public string Shipment { get; set; }
        public string ConsumedWorkOrder { get; set; }
        public string ProducedWorkOrder { get; set; }
        public string Receipt { get; set; }
        public string InvAdj { get; set; }
        public string TagType { get; set; }
        /// <summary>
        /// Six category slots, numbered 1 to 6, each split into a label, a value and a type;
        /// TagsEdit.Tag uses the same layout.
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
        /// enableTagType is a plain bool and reads false when not set.
        /// </summary>
        public bool enableTagType { get; set; }
    }

    public class TagsInfo
    {
        public List<Tag> Tag { get; set; }
    }
}
