namespace Brironix.LumberTrack.Common.Interfaces
{
    /// <summary>
    /// One error entry of a server reply.
    /// </summary>
    public interface IError
    {
        string _errorMsg { get; set; }
        string _errorNum { get; set; }
    }
}
