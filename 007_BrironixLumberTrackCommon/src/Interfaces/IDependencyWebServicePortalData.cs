using System;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.Interfaces
{
    // Dependency Service that handles the calls to web to View.
    public interface IDependencyWebServicePortalData
    {
        /// <summary>
        /// Pulls a file as data transfer from the service using the provider.
        /// </summary>
        /// <param name="appArea">The Application Area.</param>
        /// <param name="fileName">The File Name.</param>
        /// <returns>The file contents.</returns>
        Task<Byte[]> PullTransferDataFile(String appArea, String fileName);

        /// <summary>
        /// Sends a file as data transfer to the service using the provider.
        /// </summary>
        /// <param name="appArea">The Application Area.</param>
        /// <param name="fileName">The File Name.</param>
        /// <param name="fileData">The file contents.</param>
        /// <returns>The result of the send operation, True if it is successful, false otherwhise.</returns>
        Task<Boolean> PushTransferDataFile(String appArea, String fileName, Byte[] fileData);

        /// <summary>
        /// Sends a file as data transfer to the service using the provider.
        /// </summary>
        /// <param name="appArea">The Application Area.</param>
        /// <param name="fileName">The File Name.</param>
        /// <param name="fileData">The file contents.</param>
        /// <returns>The result of the send operation, True if it is successful, false otherwhise.</returns>
        Task<Boolean> PushTransferDataFileAsync(String appArea, String fileName, Byte[] fileData);

        /// <summary>
        /// Tests whether the alternative Url can be reached.
        /// </summary>
        /// <returns>True if the connection URL is valid, false otherwhise.</returns>
        Task<Boolean> TestUrlAlternative();

        /// <summary>
        /// Obtain the MAC Address of the current device.
        /// </summary>
        /// <returns>String that contains the MAC Address of the device.</returns>
        String GetMacAddressValue();

        /// <summary>
        /// Registers the current MAC Address of the device to the Web Service to the FTP, so the user can access the data.
        /// </summary>
        /// <param name="appName">The App name [Used to create alt. url if required].</param>
        /// <param name="newUrl">The new Url, if the previous url is intented to be changed.</param>
        /// <returns>Bool indicationg if the connection information has been updated. </returns>
        Task<string> RegisterMACAddress(string appName, string newUrl = null);

        /// <summary>
        /// Indicated if the external device is online.
        /// </summary>
        /// <returns>True if the device is connection. False if not.</returns>
        Boolean IsOnline();

        /// <summary>
        /// Check if there is camera on the device.
        /// </summary>
        /// <returns>Yes if there is camera, No if not.</returns>
        bool HasCamera();

        /// <summary>
        /// This checks if there own built-in plugin, if its updated, if it can registered it else skip to camera part.
        /// </summary>
        /// <returns>Return true is update is not available.
        /// Returns false if update is required. </returns>
        Task<bool> CameraScan();

        /// <summary>
        /// The parameter is for the scan events, success,failure,exception and the validation.
        /// </summary>
        /// <param name="success">Event Triggers when success.</param>
        /// <param name="failure">Event Triggers when failure.</param>
        /// <param name="exception">Event Triggers when exception.</param>
        /// <param name="validation">Event triggers what validation will performed.</param>
        Task<string> ScanCode(Action success, Action failure, Action exception, Func<string, bool> validation);

        /// <summary>
        /// Scan the input code once.
        /// </summary>
        /// <returns>Return string when scanned successfully, return empty string when error or none. </returns>
        Task<string> ScanCode();

    }
}
