using Brironix.LumberTrack.Common.ORM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.Interfaces
{
    /// <summary>
    /// Platform service that builds batch export files and sends them out. Most methods return ""
    /// on failure rather than throwing.
    /// </summary>
    public interface IDependencyExportFile
    {
        /// <summary>
        /// Creates the Consumption Batch File.
        /// </summary>
        /// <param name="TagsList">The list of Tags that want to export.</param>
        /// <returns>The result of the call, either "" if failure or a valid response string.</returns>
        Task<string> CreateConsumptionFile(string fileName, List<Tags> TagsList, String subLoc);

        /// <summary>
        /// Creates the PC Batch File.
        /// </summary>
        /// <param name="TagsList">The list of Tags that want to export.</param>
        /// <returns>The result of the call, either "" if failure or a valid response string.</returns>
        string CreatePCFile(string fileName, List<BatchPhysicalCountTagsProducts> TagsList, String pcOption);

        /// <summary>
        /// Creates the Shipping Batch File.
        /// </summary>
        /// <param name="TagsList">The list of Tags that want to export.</param>
        /// <returns>The result of the call, either "" if failure or a valid response string.</returns>
        string CreateShippingFile(String fileName, List<ShipmentTags> TagsList);

        /// <summary>
        /// Creates the Packing Slips.
        /// </summary>
        /// <param name="fileName">The name to the slip. </param>
        /// <param name="content">The content of the file. </param>
        /// <returns>The String of the file. </returns>
        Task<string> CreatePDFile(String fileName, String content);

        /// <summary>
        /// Creates the Scale Slips file.
        /// </summary>
        /// <param name="TagsList">The list of Tags that want to export.</param>
        /// <param name="scale">The Scale header data. </param>
        /// <param name="dynHdrValues">The dynamics value to the header. </param>
        /// <param name="LogDynamicList">The Dynamics values to the logs. </param>
        /// <param name="LogInfoList">The log info list for the segments of the logs. </param>
        /// <param name="LogSegInfoList">The list of definitions of segmnet logs, including the dynamics fields. </param>
        /// <param name="TimeVal">The timestamp of the export.</param>
        /// <returns>The string of the file. </returns>
        string CreateScaleSlipsFile(string fileName, ObservableCollection<ScaleSlipLogBatch> TagsList, ScaleSlipBatch scale, ObservableCollection<SlpHdrDynamicValues> dynHdrValues, ObservableCollection<LogHdrDynamicValues> LogDynamicList, ObservableCollection<ScaleLogInfo> LogInfoList, ObservableCollection<ScaleLogSegInfo> LogSegInfoList, String TimeVal, Boolean createLocalFile = true);

        /// <summary>
        /// Sends a file to the server depending on the key that is using.
        /// </summary>
        /// <param name="sb">The information to send to the server.</param>
        /// <param name="area">The area to send.</param>
        /// <returns>The result of the call, either "" if failure or a valid response string.</returns>
        Task<string> SendFileOfflineService(StringBuilder sb, string area, string filename);

        /// <summary>
        /// Remove the generated PDF file after the operation has been complete.
        /// </summary>
        void DeletePDFile();

        /// <summary>
        /// Opens the PDF file.
        /// </summary>
        /// <param name="file">The name of the file. </param>
        void OpenPdf(string file);

        /// <summary>
        /// Sends the file to storage using the device connection provider.
        /// </summary>
        /// <param name="str">The File Contents.</param>
        /// <param name="module">The Module that is sending the file.</param>
        /// <param name="strFullName">The File name.</param>
        /// <returns>The result of the call, either "" if failure or a valid response string.</returns>
        Task<string> SendFileLocal(StringBuilder str, string module, String strFullName);

        /// <summary>
        /// This method parses a date into MMDDYYYY format
        /// </summary>
        /// <param name="date">The date to parse</param>
        /// <returns>The parsed date</returns>
        string ParseToMMDDYYY(string date);

        /// <summary>
        /// Formats a date as month, day and year, the counterpart of ParseToMMDDYYY for DateTime
        /// values.
        /// </summary>
        string ToFormatMMDDYYY(DateTime dtDate);
    }
}
