/*
 * Common shape of the dynamic-field record classes; every member is a string.
 */
namespace Brironix.LumberTrack.Common.Interfaces
{
    // Interface for Bindable Dynamic Values.
    public interface IDynamicValue
    {
        string FieldName { get; set; }
        string FieldType { get; set; }
        /// <summary>
        /// Sequence is text, so ordering by it compares characters and puts "10" before "2".
        /// </summary>
        string Sequence { get; set; }
        string FieldValue { get; set; }
    }
}
