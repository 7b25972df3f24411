namespace Brironix.LumberTrack.Picking.Model
{
    /// <summary>
    /// Model class for setting spiltted attributes field values
    /// </summary>
    public class SplitedAttributeValues
    {
        /// <summary>
        /// Gets/Sets PT value
        /// </summary>
        public string PT { get; set; }
        /// <summary>
        /// Gets/Sets Product value
        /// </summary>
        public string Product { get; set; }
        /// <summary>
        /// Gets/Sets Attribute1 Value
        /// </summary>
        public string Attribute1 { get; set; }
        /// <summary>
        /// Gets/Sets Attribute2 Value
        /// </summary>
        public string Attribute2 { get; set; }
        /// <summary>
        /// Gets/Sets Attribute3 Value
        /// </summary>
        public string Attribute3 { get; set; }
        /// <summary>
        /// Further split attribute slots, filled in order up to fifteen.
        /// </summary>
        public string Attribute4 { get; set; }
        public string Attribute5 { get; set; }
        public string Attribute6 { get; set; }
        public string Attribute7 { get; set; }
        public string Attribute8 { get; set; }
        public string Attribute9 { get; set; }
        public string Attribute10 { get; set; }
        public string Attribute11 { get; set; }
        public string Attribute12 { get; set; }
        public string Attribute13 { get; set; }
        public string Attribute14 { get; set; }
        public string Attribute15 { get; set; }
    }
}
