namespace Brironix.VelroDex.Common.Interfaces
{
    /// <summary>
    /// Marker of every service (remote or local) a session hands out.
    /// </summary>
    public interface IConfirmationDataManager
    {
    }

    /// <summary>
    /// A protocol with a data source and a connection timeout.
    /// </summary>
    public interface IHttpSimpleProtocol
    {
        string DataSource { set; }

        int Timeout { set; }
    }

    public interface IVelroDexEntry
    {
    }
}
