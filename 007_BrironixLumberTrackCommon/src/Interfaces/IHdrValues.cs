namespace Brironix.LumberTrack.Common.Interfaces
{
    /// <summary>
    /// Defines the values of a header field.
    /// </summary>
    public interface IHdrValues
    {
        /// <summary>
        /// Val may be replaced from UserValue when dependency linking is defined.
        /// </summary>
        string Val { get; set; }
        string Code { get; set; }
        string Seq { get; set; }

        /// <summary>
        /// The result defined by User, that will be used to populate the "Val" if there is dependency linking defined.
        /// </summary>
        string UserValue { get; set; }
    }
}
