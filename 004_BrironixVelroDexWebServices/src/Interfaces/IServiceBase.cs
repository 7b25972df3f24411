namespace Brironix.VelroDex.WebServices.Interfaces
{
    using Brironix.VelroDex.Common.Interfaces;

    /// <summary>
    /// This interface defines all the utility has to exist in any server in order to handler methods in batch.
    /// </summary>
    public interface IServiceBase : IConfirmationDataManager
    {
        /// <summary>
        /// Gets or sets the URL of the server to consume data
        /// </summary>
        /// <value>
        /// A string with the path to the server separated by forward slashes (i.e. DataSource = "http://203.0.113.26/SampleServer/")
        /// </value>
        string DataSource { set; }

        /// <summary>
        /// Gets or sets the timeout in milliseconds.
        /// </summary>
        /// <value>
        /// The timeout.
        /// </value>
        int Timeout { set; }
    }
}
