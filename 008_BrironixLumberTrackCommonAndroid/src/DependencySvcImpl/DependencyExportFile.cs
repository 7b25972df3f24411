using System;
using System.IO;
using System.Linq;
using Brironix.LumberTrack.Common.Interfaces;
using Xamarin.Forms;
using System.Text;
using Brironix.LumberTrack.Common.ORM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI;
using AndroidX.Core.Content;
using Brironix.LumberTrack.Common.Enums;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.LumberTrack.Common.Android.DependencySvcImpl.DependencyExportFile))]
namespace Brironix.LumberTrack.Common.Android.DependencySvcImpl
{
    /// <summary>
    /// Registered through the assembly Dependency attribute, so callers reach it with
    /// DependencyService.Get&lt;IDependencyExportFile&gt;() rather than constructing it directly.
    /// </summary>
    public class DependencyExportFile : IDependencyExportFile
    {
        /// <summary>
        /// Running application cast to ILumberTrackApp, captured once in the constructor and then
        /// read for the session's Wi-Fi state.
        /// </summary>
        ILumberTrackApp currentApp;

        /// <summary>
        /// Device model name, truncated to 15 characters. It is set at the start of each
        /// CreateScaleSlipsFile call and written into every H, L, S and F row of that file.
        /// </summary>
        string devName;

        /// <summary>
        /// MAC address written as the last field of the V line in the consumption, count and
        /// shipping files, and into the scale-slip H line.
        /// </summary>
        string macAddressVal = string.Empty;

        /// <summary>
        /// The constructor expects Xamarin.Forms.Application.Current to already be an
        /// ILumberTrackApp; any other application type makes the cast throw.
        /// </summary>
        public DependencyExportFile()
        {
            currentApp = (ILumberTrackApp)Xamarin.Forms.Application.Current;
            DependencyService.Get<IDependencyWebServicePortalData>();
            // The address is copied once here, so a later change to the app's MacAddress does not
            // reach an instance that already exists.
            this.macAddressVal = this.currentApp.MacAddress;
        }

        #region " FileManagements Functions "

        #region "Consumption File"

        /// <summary>
        /// Runs the whole build on a thread-pool task, so the blocking read of
        /// IsSendFileConfig().Result below does not happen on the caller's thread. The task's
        /// result follows the class convention: Downloads path, upload result, or empty.
        /// </summary>
        public System.Threading.Tasks.Task<string> CreateConsumptionFile(string fileName, List<Tags> tagsList, string subLoc)
        {
            return System.Threading.Tasks.Task.Run(async () =>
            {
                // subLoc is turned into a field suffix that starts with a comma, so each D row
                // keeps the same field count whether or not a sub-location is given. For example,
                // "A1" gives "D,123,A1", and an empty value gives "D,123,".
                if (!string.IsNullOrEmpty(subLoc))
                {
                    subLoc = "," + subLoc;
                }
                else
                {
                    subLoc = ",";
                }

                string retVal = string.Empty;
                StringBuilder sb = new StringBuilder();

                try
                {

                    // An empty list returns an empty string and creates no file.
                    if (tagsList.Count > 0)
                    {
                        // Version line for a consumption file: record type V, then the IM, CON and
                        // 1.0 fields, then this device's MAC address.
                        sb.Append("V,IM,CON,1.0," + this.macAddressVal + "\r\n");
                        // The header takes the work order and location from the first tag only, so
                        // the whole list is written under that work order. The number is
                        // left-padded with zeros to eight characters, so 1234 becomes "00001234";
                        // longer numbers are left as they are. The empty field between the work
                        // order and the location is kept.
                        sb.Append("H," + tagsList[0].WONumber.ToString().PadLeft(8, '0') + ",," + tagsList[0].Location + "\r\n");

                        // IsSendFileConfig returns a task of string, and reading Result below
                        // blocks until it completes. Only the exact value "NO" selects a plain
                        // local write.
                        var value = DependencyService.Get<IDependencyCodesMasterActions>().IsSendFileConfig();

                        if (value.Result == "NO")
                        {
                            foreach (Tags t in tagsList)
                            {
                                // The last row is written without a trailing CRLF because
                                // WriteLine below ends the file with a single line break.
                                if (t == tagsList[tagsList.Count - 1])
                                {
                                    sb.Append("D," + t.TagNumber + subLoc);
                                }
                                else
                                {
                                    sb.Append("D," + t.TagNumber + subLoc + "\r\n");
                                }
                            }
                            // Local files go directly into the Downloads folder of external
                            // storage; fileName may not contain folders here, because no directory
                            // is created.
                            var path = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                                global::Android.OS.Environment.DirectoryDownloads);

                            var file = System.IO.File.CreateText(System.IO.Path.Combine(path, fileName));

                            // WriteLine on the StringBuilder writes its text followed by one line
                            // break.
                            file.WriteLine(sb);
                            file.Close();

                            // After a local write the method returns the folder path, not the full
                            // file path.
                            retVal = path;
                        }
                        else
                        {
                            // Even when sending is configured, an empty alternative URL sends the
                            // output to the same local Downloads file as the "NO" case.
                            if (string.IsNullOrEmpty(((ILumberTrackApp)Xamarin.Forms.Application.Current).UrlAlternative))
                            {
                                foreach (Tags t in tagsList)
                                {
                                    if (t == tagsList[tagsList.Count - 1])
                                    {
                                        sb.Append("D," + t.TagNumber + subLoc);
                                    }
                                    else
                                    {
                                        sb.Append("D," + t.TagNumber + subLoc + "\r\n");
                                    }
                                }
                                var path = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                                    global::Android.OS.Environment.DirectoryDownloads);

                                var file = System.IO.File.CreateText(System.IO.Path.Combine(path, fileName));

                                file.WriteLine(sb);
                                file.Close();

                                retVal = path;
                            }
                            else
                            {
                                // Uploading needs Wi-Fi. Without it the method returns an empty
                                // string and nothing is written or sent.
                                if (this.currentApp.Session.IsWifiConnected)
                                {
                                    // In the upload path every row, including the last, ends with
                                    // CRLF, because no final WriteLine adds a line break.
                                    foreach (Tags t in tagsList)
                                    {
                                        sb.Append("D," + t.TagNumber + subLoc + "\r\n");
                                    }

                                    // Sent under the PICKING_RWO area. The result is the upload's
                                    // return value: the app's settings type text on success, or
                                    // empty on failure.
                                    retVal = await this.SendFileOfflineService(sb, AppAreas.PICKING_RWO, fileName);
                                }
                                else
                                {
                                    retVal = string.Empty;
                                }
                            }
                        }
                    }
                    else
                    {
                        retVal = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, such as a file-system error while writing, is swallowed and
                    // reported only as an empty result.
                    retVal = string.Empty;
                }
               

                return retVal;
            });


        }

        #endregion

        #region "Physical Count File"

        /// <summary>
        /// Builds a physical count file synchronously on the caller's thread, blocking on both
        /// IsSendFileConfig and, in the upload path, on SendFileOfflineService. pcOption "NonTag"
        /// switches to the product-and-count layout; any other value writes one tag number per row.
        /// </summary>
        public string CreatePCFile(string fileName, List<BatchPhysicalCountTagsProducts> TagsList, string pcOption)
        {

            string retVal = string.Empty;

            // Requested before the list is checked, so the configuration lookup runs even for an
            // empty list.
            var value = DependencyService.Get<IDependencyCodesMasterActions>().IsSendFileConfig();

            // The record action is PCNT for "NonTag" counts and PC for everything else. The
            // comparison is case-sensitive, so "nontag" takes the tag layout.
            var action = pcOption == "NonTag" ? "PCNT" : "PC";

            StringBuilder sb = new StringBuilder();

            try
            {

                if (TagsList.Count > 0)
                {
                    // Version 2.0 here, unlike the 1.0 used in the consumption and shipping files.
                    sb.Append("V,IM," + action + ",2.0," + this.macAddressVal + "\r\n");
                    // A NonTag header adds the CountBy field between the padded count number and
                    // the location. Both header forms end with a trailing comma before CRLF.
                    if (pcOption == "NonTag")
                    {
                        sb.Append("H," + TagsList[0].PCNumber.ToString().PadLeft(8, '0') + "," + TagsList[0].CountBy + "," + TagsList[0].Location + ",\r\n");
                    }
                    else
                    {
                        sb.Append("H," + TagsList[0].PCNumber.ToString().PadLeft(8, '0') + "," + TagsList[0].Location + ",\r\n");
                    }

                    // Same destination choice as the other builders: "NO" writes locally, and
                    // otherwise UrlAlternative decides between writing locally and uploading.
                    if (value.Result == "NO")
                    {
                        foreach (BatchPhysicalCountTagsProducts t in TagsList)
                        {
                            if (pcOption == "NonTag")
                            {
                                // InventoryAttributes must split into at least 15 comma-separated
                                // parts. With fewer, indexing throws, the outer catch handles it,
                                // and the method returns an empty string with no file written.
                                var attributes = t.InventoryAttributes.Split(',', StringSplitOptions.None);
                                // Attributes 0–4 come before a literal 0 and the count, and
                                // attributes 5–14 come after it. For example, with attributes
                                // a..o, PT P1, product X and count 7, the row is
                                // "D,P1,X,a,b,c,d,e,0,7,f,g,h,i,j,k,l,m,n,o,SubLoc".
                                string substring0 = attributes[0] + "," + attributes[1] + "," + attributes[2] + "," + attributes[3] + "," + attributes[4];
                                string substring1 = attributes[5] + "," + attributes[6] + "," + attributes[7] + "," + attributes[8] + "," + attributes[9] + "," + attributes[10] + "," + attributes[11] + "," + attributes[12] + "," + attributes[13] + "," + attributes[14];

                                // Non-final rows end with ",\r\n" and so carry a trailing empty
                                // field; the final row ends at SubLoc with no trailing comma or
                                // line break before WriteLine adds one.
                                if (t == TagsList[TagsList.Count - 1])
                                {
                                    sb.Append("D," + t.PT + "," + t.Product + "," + substring0 + ",0," + t.Count + "," + substring1 + "," + t.SubLoc);
                                }
                                else
                                {
                                    sb.Append("D," + t.PT + "," + t.Product + "," + substring0 + ",0," + t.Count + "," + substring1 + "," + t.SubLoc + ",\r\n");
                                }
                            }
                            else
                            {
                                if (t == TagsList[TagsList.Count - 1])
                                {
                                    // Tag layout row: the tag number and then the sub-location.
                                    // Non-final rows add a trailing comma.
                                    sb.Append("D," + t.TagNumber + "," + t.SubLoc);
                                }
                                else
                                {
                                    sb.Append("D," + t.TagNumber + "," + t.SubLoc + ",\r\n");
                                }
                            }
                        }

                        // Written to the root of Downloads with no directory created, the same
                        // place the other local writes use.
                        var path = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                            global::Android.OS.Environment.DirectoryDownloads);

                        // The using block disposes the writer even if WriteLine throws; the
                        // explicit Close inside it has no further effect.
                        using (var file = System.IO.File.CreateText(System.IO.Path.Combine(path, fileName)))
                        {
                            file.WriteLine(sb);
                            file.Close();
                        }

                        retVal = path;
                    }
                    else
                    {

                        try
                        {
                            // This inner try means a failure in the send path is reported as empty
                            // without reaching the outer catch. The result is the same, but the
                            // nesting keeps the failures apart.
                            if (string.IsNullOrEmpty(((ILumberTrackApp)Xamarin.Forms.Application.Current).UrlAlternative))
                            {
                                foreach (BatchPhysicalCountTagsProducts t in TagsList)
                                {
                                    if (pcOption == "NonTag")
                                    {
                                        var attributes = t.InventoryAttributes.Split(',', StringSplitOptions.None);
                                        string substring0 = attributes[0] + "," + attributes[1] + "," + attributes[2] + "," + attributes[3] + "," + attributes[4];
                                        string substring1 = attributes[5] + "," + attributes[6] + "," + attributes[7] + "," + attributes[8] + "," + attributes[9] + "," + attributes[10] + "," + attributes[11] + "," + attributes[12] + "," + attributes[13] + "," + attributes[14];

                                        if (t == TagsList[TagsList.Count - 1])
                                        {
                                            sb.Append("D," + t.PT + "," + t.Product + "," + substring0 + ",0," + t.Count + "," + substring1 + "," + t.SubLoc);
                                        }
                                        else
                                        {
                                            sb.Append("D," + t.PT + "," + t.Product + "," + substring0 + ",0," + t.Count + "," + substring1 + "," + t.SubLoc + ",\r\n");
                                        }
                                    }
                                    else
                                    {
                                        if (t == TagsList[TagsList.Count - 1])
                                        {
                                            sb.Append("D," + t.TagNumber + "," + t.SubLoc);
                                        }
                                        else
                                        {
                                            sb.Append("D," + t.TagNumber + "," + t.SubLoc + ",\r\n");
                                        }
                                    }
                                }

                                // Same local layout as the "NO" branch: the last row has no
                                // trailing comma, and WriteLine ends the file.
                                var path = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                                    global::Android.OS.Environment.DirectoryDownloads);

                                using (var file = System.IO.File.CreateText(System.IO.Path.Combine(path, fileName)))
                                {
                                    file.WriteLine(sb);
                                    file.Close();
                                }

                                retVal = path;
                            }
                            else
                            {
                                // Unlike the local branches, every uploaded row, including the
                                // last, ends with ",\r\n".
                                foreach (BatchPhysicalCountTagsProducts t in TagsList)
                                {
                                    // The Wi-Fi check is made per row. Rows are added only while
                                    // connected, and the send below runs once after the loop.
                                    if (this.currentApp.Session.IsWifiConnected)
                                    {
                                        if (pcOption == "NonTag")
                                        {
                                            var attributes = t.InventoryAttributes.Split(',', StringSplitOptions.None);
                                            string substring0 = attributes[0] + "," + attributes[1] + "," + attributes[2]
                                                                            + "," + attributes[3] + "," + attributes[4];
                                            string substring1 = attributes[5] + "," + attributes[6] + "," + attributes[7]
                                                                            + "," + attributes[8] + "," + attributes[9] + "," + attributes[10]
                                                                            + "," + attributes[11] + "," + attributes[12] + "," + attributes[13]
                                                                            + "," + attributes[14];

                                            // Same field order as the local NonTag row: five
                                            // attributes, a literal 0, the count, ten attributes,
                                            // then the sub-location.
                                            sb.Append("D," + t.PT + "," + t.Product + "," + substring0 + ",0," + t.Count + "," + substring1
                                                + "," + t.SubLoc + ",\r\n");
                                        }
                                        else
                                        {
                                            sb.Append("D," + t.TagNumber + "," + t.SubLoc + ",\r\n");
                                        }
                                    }
                                    else
                                    {
                                        retVal = string.Empty;
                                    }

                                }

                                // This send runs once with all rows gathered, only while Wi-Fi is
                                // connected, and blocks on Result.
                                if (this.currentApp.Session.IsWifiConnected)
                                {
                                    retVal = this.SendFileOfflineService(sb, AppAreas.PICKING_PHC, fileName).Result;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors from a short InventoryAttributes value or from the blocking
                            // upload land here and give an empty result.
                            retVal = string.Empty;
                        }
                    }
                }
                else
                {
                    retVal = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner try, including those from the "NO" branch's
                // local write.
                retVal = string.Empty;
            }

            return retVal;

        }
        #endregion

        #region "Shipping File"
        /// <summary>
        /// Builds a shipping file synchronously. There is no H line: the V line is followed
        /// directly by one D row per tag number.
        /// </summary>
        public string CreateShippingFile(string fileName, List<ShipmentTags> TagsList)
        {
            string retVal = string.Empty;

            // Read before the empty-list check, so the configuration task is always requested and
            // awaited through Result.
            var value = DependencyService.Get<IDependencyCodesMasterActions>().IsSendFileConfig();

            StringBuilder sb = new StringBuilder();

            try
            {

                if (TagsList.Count > 0)
                {
                    // Shipping version line, with the SHP action and this device's MAC address.
                    sb.Append("V,IM,SHP,1.0," + this.macAddressVal + "\r\n");

                    if (value.Result == "NO")
                    {
                        foreach (ShipmentTags t in TagsList)
                        {
                            // Only the last row is written without CRLF, so a local file ends with
                            // one line break from WriteLine.
                            if (t == TagsList[TagsList.Count - 1])
                            {
                                sb.Append("D," + t.TagNumber);
                            }
                            else
                            {
                                sb.Append("D," + t.TagNumber + "\r\n");
                            }
                        }

                        var path = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                            global::Android.OS.Environment.DirectoryDownloads);

                        // The writer is closed explicitly rather than disposed in a using block.
                        // An exception from WriteLine is caught below, and the method returns
                        // empty.
                        var file = System.IO.File.CreateText(System.IO.Path.Combine(path, fileName));

                        file.WriteLine(sb);
                        file.Close();

                        retVal = path;
                    }
                    else
                    {
                        try
                        {

                            // Reads UrlAlternative from the current application each time rather
                            // than from the captured currentApp field; both refer to the app that
                            // was running at the time.
                            if (string.IsNullOrEmpty(((ILumberTrackApp)Xamarin.Forms.Application.Current).UrlAlternative))
                            {
                                foreach (ShipmentTags t in TagsList)
                                {
                                    if (t == TagsList[TagsList.Count - 1])
                                    {
                                        sb.Append("D," + t.TagNumber);
                                    }
                                    else
                                    {
                                        sb.Append("D," + t.TagNumber + "\r\n");
                                    }
                                }

                                var path = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                                    global::Android.OS.Environment.DirectoryDownloads);

                                var file = System.IO.File.CreateText(System.IO.Path.Combine(path, fileName));

                                file.WriteLine(sb);
                                file.Close();

                                retVal = path;
                            }
                            else
                            {
                                // Shipping uploads require Wi-Fi. Without it the result is empty
                                // and nothing is sent or saved.
                                if (this.currentApp.Session.IsWifiConnected)
                                {
                                    foreach (ShipmentTags t in TagsList)
                                    {
                                        // Every uploaded row ends with CRLF, including the last
                                        // one.
                                        sb.Append("D," + t.TagNumber + "\r\n");
                                    }

                                    // Blocks the calling thread on the upload task. Under
                                    // PICKING_SHP the result is the settings type text on success
                                    // and empty on failure.
                                    retVal = this.SendFileOfflineService(sb, AppAreas.PICKING_SHP, fileName).Result;
                                }
                                else
                                {
                                    retVal = string.Empty;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            retVal = string.Empty;
                        }
                    }
                }
                else
                {
                    retVal = string.Empty;
                }
            }
            catch (Exception ex)
            {
                retVal = string.Empty;
            }

            return retVal;
        }
        #endregion

        #region "Scale LoggingFile"
        /// <summary>
        /// Builds the scale-slip log file: a V line, one H line for the slip, then for each log an
        /// L row followed by its S segment rows, each S row followed by its F defect rows. Dynamic
        /// user-defined fields are added as 'Name',Value pairs. createLocalFile only affects the
        /// local branch. The method changes the passed scale, log and dynamic field objects in
        /// place, for example dates, PaidVal and TagMo.
        /// </summary>
        public string CreateScaleSlipsFile(string fileName, ObservableCollection<ScaleSlipLogBatch> tagsList, ScaleSlipBatch scale
                                            , ObservableCollection<SlpHdrDynamicValues> dynHdrValues
                                            , ObservableCollection<LogHdrDynamicValues> logDynamicList
                                            , ObservableCollection<ScaleLogInfo> logInfoList
                                            , ObservableCollection<ScaleLogSegInfo> logSegInfoList
                                            , string timeVal, bool createLocalFile = true)
        {
            // The device model becomes a record field. A model name longer than 14 characters is
            // cut to its first 15, so a 20-character name keeps 15 and a 14-character name is kept
            // whole.
            this.devName = global::Android.OS.Build.Model;
            if (this.devName.Length > 14)
            {
                this.devName = this.devName.Substring(0, 15);
            }

            string retVal = string.Empty;
            // Written in the header as 0 for gross slips and 1 otherwise.
            var defectsCount = 0;

            StringBuilder sb = new StringBuilder();
            StringBuilder dynlogSb = new StringBuilder();
            StringBuilder dynSegSb = new StringBuilder();
            StringBuilder dynDefSegSb = new StringBuilder();

            try
            {
                // The version line is appended before the list is checked, but an empty list still
                // returns an empty string without writing or sending anything.
                sb.Append("V,FT_SS,EF22,FT" + "\r\n");

                if (tagsList.Count > 0)
                {
                    // The header's dynamic fields are joined into one string in dynlogSb. A null
                    // or empty collection adds nothing, and the shorter header form is used.
                    if (dynHdrValues?.Count > 0)
                    {
                        // Distinct uses the element type's own equality, and Last() re-runs the
                        // Distinct query on each pass to find the element that gets no trailing
                        // comma.
                        var resultHdr = dynHdrValues.Distinct();
                        foreach (var itemj in resultHdr)
                        {
                            // Fields whose type contains UDFDATE are rewritten in place to
                            // MM/DD/YYYY, so the caller's collection holds the converted value
                            // afterward.
                            if (itemj.FieldType.Contains("UDFDATE"))
                            {
                                if (!string.IsNullOrEmpty(itemj.FieldValue))
                                {
                                    itemj.FieldValue = ToMMDDYYY(itemj.FieldValue);
                                }

                            }
                            // Each field is written as a quoted name followed by its value, for
                            // example "'Buyer',X". Pairs are separated by commas, and there is
                            // none after the last.
                            if (itemj == resultHdr.Last())
                            {
                                dynlogSb.Append("\'" + itemj.FieldName + "\'," + itemj.FieldValue);
                            }
                            else
                            {
                                dynlogSb.Append("\'" + itemj.FieldName + "\'," + itemj.FieldValue + ",");
                            }
                        }
                    }

                    // Reformats only the date fields in the log-level dynamic list. Rows are
                    // selected from this list later, per log, when each L row is built.
                    if (logDynamicList?.Count > 0)
                    {
                        foreach (var item in logDynamicList)
                        {
                            if (item.FieldType.Contains("UDFDATE"))
                            {
                                if (!string.IsNullOrEmpty(item.FieldValue))
                                {
                                    item.FieldValue = ToMMDDYYY(item.FieldValue);
                                }

                            }
                        }
                    }

                    // SlipDate is rewritten in place as DD/MM/YYYY, day first, unlike the
                    // MM/DD/YYYY used for dynamic date fields.
                    if (!string.IsNullOrEmpty(scale.SlipDate))
                    {
                        string time1 = scale.SlipDate;
                        try
                        {
                            // Convert.ToDateTime parses with the current culture. If that fails,
                            // the catch tries the d/M/yyyy form, so a day of 3 and a month of 7
                            // become "03/07/" followed by the year.
                            DateTime FinalValue = Convert.ToDateTime(time1);
                            scale.SlipDate = FinalValue.Day.ToString("00") + "/" + FinalValue.Month.ToString("00") + "/" + FinalValue.Year.ToString();
                        }
                        catch (Exception ex)
                        {
                            // An input that matches neither form throws here. The exception goes
                            // to the outer catch, which rethrows it to the caller.
                            DateTime FinalValue = DateTime.ParseExact(time1, "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            scale.SlipDate = FinalValue.Day.ToString("00") + "/" + FinalValue.Month.ToString("00") + "/" + FinalValue.Year.ToString();
                        }
                    }


                    //HEADER
                    if (scale.IsGross.ToUpper() == "YES")
                    {
                        // IsGross is compared without regard to case. Any value other than YES,
                        // including an empty string, counts as not gross.
                        defectsCount = 0;
                    }
                    else
                    {
                        defectsCount = 1;
                    }

                    // PaidVal YES or NO, in any case, becomes 1 or 0; any other value is written
                    // unchanged.
                    if (scale.PaidVal.ToUpper() == "NO")
                    {
                        scale.PaidVal = "0";
                    }
                    if (scale.PaidVal.ToUpper() == "YES")
                    {
                        scale.PaidVal = "1";
                    }

                    // The header uses the same fixed fields either way. When dynamic header fields
                    // exist they are added after the MAC address, behind one more comma.
                    if (string.IsNullOrEmpty(dynlogSb.ToString()))
                    {
                        // Fixed header order: time, device, transaction ID padded to eight digits,
                        // weight ticket, scaled, location, contract, three loggers, trucker,
                        // tract, county, price tag, log rule, gross flag, paid, slip date, MAC.
                        sb.Append("H," + timeVal + "," + this.devName + "," + scale.TransID.PadLeft(8, '0') + "," + scale.WeightTicketVal + "," + scale.ScaledVal + "," + scale.LocVal
                                            + "," + scale.ContractVal + "," + scale.LoggerVal + "," + scale.LoggerVal2 + "," + scale.LoggerVal3 + "," + scale.TruckerVal + "," + scale.TracVal + "," + scale.CountyVal + "," + scale.PriceTagVal + "," + scale.LogRulVal
                                            + "," + defectsCount.ToString() + "," + scale.PaidVal + "," + scale.SlipDate + "," + this.macAddressVal + "\r\n");
                    }
                    else
                    {
                        sb.Append("H," + timeVal + "," + this.devName + "," + scale.TransID.PadLeft(8, '0') + "," + scale.WeightTicketVal + "," + scale.ScaledVal + "," + scale.LocVal
                                            + "," + scale.ContractVal + "," + scale.LoggerVal + "," + scale.LoggerVal2 + "," + scale.LoggerVal3 + "," + scale.TruckerVal + "," + scale.TracVal + "," + scale.CountyVal + "," + scale.PriceTagVal + "," + scale.LogRulVal
                                            + "," + defectsCount.ToString() + "," + scale.PaidVal + "," + scale.SlipDate + "," + this.macAddressVal + "," + dynlogSb + "\r\n");
                    }

                    //END HEADER

                    var value = DependencyService.Get<IDependencyCodesMasterActions>().IsSendFileConfig();
                    // Holds the unit label for the L rows. It is declared once for the whole file,
                    // outside the per-log loop.
                    var txt = string.Empty;

                    // Here the local branch is chosen if either the alternative URL is empty or
                    // sending is turned off. Unlike the other builders, the upload branch below
                    // does not check Wi-Fi.
                    if (string.IsNullOrEmpty(((ILumberTrackApp)Xamarin.Forms.Application.Current).UrlAlternative)
                                    || value.Result == "NO")
                    {
                        //LINEAS

                        foreach (ScaleSlipLogBatch item in tagsList)
                        {
                            // The grade field combines species and grade with a slash, for example
                            // "SP/2".
                            var Grade = item.Species + "/" + item.Grade;

                            // TagMo Y or N, in any case, is rewritten in place on the log item to
                            // 1 or 0; other values are written as they are.
                            if (item.TagMo.ToUpper() == "Y")
                            {
                                item.TagMo = "1";
                            }

                            if (item.TagMo.ToUpper() == "N")
                            {
                                item.TagMo = "0";
                            }

                            if (item.MBF > 0)
                            {
                                txt = "MBF";
                            }

                            // dynlogSb is reused here for each log's own dynamic fields, so it is
                            // cleared after holding the header fields.
                            dynlogSb.Clear();
                            // Selects this log's dynamic fields by tag number and slip
                            // transaction. logDynamicList is not null-checked here, so a null list
                            // with any logs throws; the outer catch rethrows it.
                            var dynalogItm = logDynamicList.Where(w => w.TagNum == item.TagNum && w.ScaleSlipNum == item.TransID);
                            foreach (var dItm in dynalogItm)
                            {
                                if (dItm == dynalogItm.Last())
                                {
                                    if (string.IsNullOrEmpty(dItm.FieldValue))
                                    {
                                        dynlogSb.Append("\'" + dItm.FieldName);
                                    }
                                    else
                                    {
                                        dynlogSb.Append("\'" + dItm.FieldName + "\'," + dItm.FieldValue);
                                    }
                                }
                                else
                                {
                                    dynlogSb.Append("\'" + dItm.FieldName + "\'," + dItm.FieldValue + ",");
                                }
                            }

                            // Local-branch L row: BF is written as stored and CanOverride is
                            // written as its own string form, unlike the upload branch, which
                            // writes a net value and 1/0.
                            sb.Append("L,"
                                + this.devName + "," + item.TransID.PadLeft(8, '0') + "," + item.Length + "," + item.Diam + "," + item.Defect + "," + item.Deduct + "," + item.DeductMethod + "," + item.BF + "," + item.GrossB + "," + item.TagNum + "," + item.TagMo + "," + Grade + "," + item.MBF
                                + "," + txt + "," + item.CanOverride + "," + item.Comment + "," + item.SubLoc);

                            // Dynamic log fields, when present, come after the sub-location.
                            if (!string.IsNullOrEmpty(dynlogSb.ToString()))
                            {
                                sb.Append("," + dynlogSb);
                            }
                            sb.Append("\r\n");

                            //SEGMENTOS
                            if (logInfoList?.Count > 0)
                            {
                                // The first log info whose TagId equals this log's TagNum supplies
                                // the segments. If there is none, the L row gets no S or F rows.
                                var logItem = logInfoList.Where(l => l.TagId == item.TagNum).FirstOrDefault();
                                if (logItem != null)
                                {
                                    if (logItem.SegmentList?.Count > 0)
                                    {
                                        foreach (ScaleSlipLogSegmentBatch segment in logItem.SegmentList)
                                        {

                                            // dynSegSb is cleared after each S row, so it is empty
                                            // here each time and the segment's dynamic fields are
                                            // rebuilt for every segment.
                                            if (string.IsNullOrEmpty(dynSegSb.ToString()))
                                            {
                                                // Dynamic segment fields are matched by the
                                                // segment's system tag ID and segment number.
                                                var dynlogSegItm = logItem.DynSegList.Where(ds => ds.TagNum == segment.systemTagId && ds.SegNum == segment.segmentNumber);

                                                if (dynlogSegItm.Any())
                                                {
                                                    foreach (var dSeg in dynlogSegItm)
                                                    {

                                                        // In this local branch, segment date fields go
                                                        // through Convert.ToDateTime only, with no d/M/yyyy
                                                        // fallback, and become DD/MM/YYYY. A value that does
                                                        // not parse throws, and the outer catch rethrows it.
                                                        if (dSeg.FieldType.Contains("DATE"))
                                                        {
                                                            if (!string.IsNullOrEmpty(dSeg.FieldValue))
                                                            {
                                                                DateTime FinalValue = Convert.ToDateTime(dSeg.FieldValue);
                                                                dSeg.FieldValue = FinalValue.Day.ToString("00") + "/" + FinalValue.Month.ToString("00") + "/" + FinalValue.Year.ToString();
                                                            }

                                                        }

                                                        if (dSeg == dynlogSegItm.Last())
                                                        {

                                                            if (string.IsNullOrEmpty(dSeg.FieldValue))
                                                            {
                                                                dynSegSb.Append("\'" + dSeg.FieldName);
                                                            }
                                                            else
                                                            {
                                                                dynSegSb.Append("\'" + dSeg.FieldName + "\'," + dSeg.FieldValue);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            dynSegSb.Append("\'" + dSeg.FieldName + "\'," + dSeg.FieldValue.Trim() + ",");
                                                        }

                                                    }
                                                }
                                            }
                                            // S row: device, padded transaction, system tag,
                                            // segment number, species/group ID, length, diameter,
                                            // gross volume and comments, then any dynamic fields.
                                            sb.Append("S,"
                                                + this.devName + "," + item.TransID.PadLeft(8, '0') + "," + segment.systemTagId + "," + segment.segmentNumber + "," + segment.spgrId + "," + segment.length + "," + segment.diameter + "," + segment.grossVol
                                                + "," + segment.comments);

                                            if (!string.IsNullOrEmpty(dynSegSb.ToString()))
                                            {
                                                sb.Append("," + dynSegSb);
                                            }

                                            sb.Append("\r\n");
                                            dynSegSb.Clear();

                                            //DefectSegments
                                            var logSegItem = logSegInfoList.Where(d => d.TagId == segment.systemTagId && d.SegNum == segment.segmentNumber).FirstOrDefault();

                                            // Defect rows come from the first logSegInfoList entry
                                            // with the same tag and segment number. logSegInfoList
                                            // itself is not null-checked at this point.
                                            if (logSegItem != null)
                                            {
                                                if (logSegItem.SegDefList?.Count > 0)
                                                {
                                                    foreach (ScaleSlipLogSegDefBatch segDef in logSegItem.SegDefList)
                                                    {
                                                        if (string.IsNullOrEmpty(dynDefSegSb.ToString()))
                                                        {
                                                            // Dynamic defect fields are selected by segment, not
                                                            // by defect, so every F row of one segment gets the
                                                            // same dynamic fields.
                                                            var dynlogDefSegItm = logSegItem.DynSegDefList.Where(seg => seg.TagNum == segment.systemTagId && seg.SegmentNumber == segment.segmentNumber);

                                                            if (dynlogDefSegItm.Any())
                                                            {
                                                                foreach (var dSegDef in dynlogDefSegItm)
                                                                {

                                                                    if (dSegDef.FieldType.Contains("DATE"))
                                                                    {
                                                                        if (!string.IsNullOrEmpty(dSegDef.FieldValue))
                                                                        {
                                                                            // Local-branch defect dates are not parsed. The
                                                                            // first 10 characters are split on '/', and only the
                                                                            // first part is zero-padded, so "3/7/…" becomes
                                                                            // "03/7/…". Values that do not split into three
                                                                            // parts are cut to 10 characters.
                                                                            var splited = dSegDef.FieldValue.Substring(0, Math.Min(10, dSegDef.FieldValue.Length)).Split('/', StringSplitOptions.None);
                                                                            if (splited.Length == 3)
                                                                            {
                                                                                if (splited[0].Length == 1)
                                                                                {
                                                                                    splited[0] = "0" + splited[0];
                                                                                }
                                                                                
                                                                                dSegDef.FieldValue = splited[0] + "/" + splited[1] + "/" + splited[2];
                                                                            }
                                                                            else
                                                                            {
                                                                                dSegDef.FieldValue = dSegDef.FieldValue.Substring(0, Math.Min(10, dSegDef.FieldValue.Length));
                                                                            }
                                                                        }

                                                                    }

                                                                    if (dSegDef == dynlogDefSegItm.Last())
                                                                    {

                                                                        if (string.IsNullOrEmpty(dSegDef.FieldValue))
                                                                        {
                                                                            dynDefSegSb.Append("\'" + dSegDef.FieldName);
                                                                        }
                                                                        else
                                                                        {
                                                                            dynDefSegSb.Append("\'" + dSegDef.FieldName + "\'," + dSegDef.FieldValue);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        dynDefSegSb.Append("\'" + dSegDef.FieldName + "\'," + dSegDef.FieldValue.Trim() + ",");
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // F row: device, padded transaction, system tag,
                                                        // segment, defect type, deduct rate, unit, number of
                                                        // deductions, amount, then True or False for whether
                                                        // the defect affects net weight.
                                                        sb.Append("F,"
                                                            + this.devName + "," + item.TransID.PadLeft(8, '0') + "," + segDef.systemTagId + "," + segDef.segmentNumber + "," + segDef.defectType + "," + segDef.deductRate + "," + segDef.deductUnit + "," + segDef.numDeductions + "," + segDef.deductAmt
                                                            + "," + (segDef.affectNetWeight ? "True" : "False") + "");

                                                        if (!string.IsNullOrEmpty(dynDefSegSb.ToString()))
                                                        {
                                                            sb.Append("," + dynDefSegSb);
                                                        }
                                                        sb.Append("\r\n");
                                                        dynDefSegSb.Clear();

                                                    }
                                                }
                                            }
                                        }
                                        //END SEGMENTOS
                                    }
                                }
                            }
                        }

                        // With createLocalFile false, the local branch builds the text but writes
                        // nothing, and the method returns an empty string.
                        if (createLocalFile)
                        {

                            // The file goes straight into Downloads; fileName must not include
                            // folders, because no directory is created here.
                            var path = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                                global::Android.OS.Environment.DirectoryDownloads);

                            var file = System.IO.File.CreateText(System.IO.Path.Combine(path, fileName));

                            file.WriteLine(sb);
                            file.Close();

                            retVal = path;

                        }
                    }
                    else
                    {
                        try
                        {
                            // The upload branch repeats the local row layout with three
                            // differences: the L row's BF field becomes a net value, CanOverride
                            // is written as 1 or 0, and every date is reformatted to MM/DD/YYYY
                            // through ToMMDDYYY.
                            foreach (ScaleSlipLogBatch item in tagsList)
                            {
                                var Grade = item.Species + "/" + item.Grade;

                                if (item.TagMo.ToUpper() == "Y")
                                {
                                    item.TagMo = "1";
                                }

                                if (item.TagMo.ToUpper() == "N")
                                {
                                    item.TagMo = "0";
                                }

                                if (item.MBF > 0)
                                {
                                    txt = "MBF";
                                }

                                // The net board feet is BF unchanged when DeductMethod is empty or
                                // "0". Otherwise whole BF minus whole Deduct is used: BF 120.7 and
                                // Deduct 20.4 give "120" and "20", so 100.
                                var resultNet = string.IsNullOrEmpty(item.DeductMethod) || (item.DeductMethod == "0") ? item.BF.ToString() : this.CalculateNet(decimal.Truncate(item.BF).ToString(), decimal.Truncate(item.Deduct).ToString());

                                dynlogSb.Clear();
                                var dynalogItm = logDynamicList.Where(w => w.TagNum == item.TagNum && w.ScaleSlipNum == item.TransID);
                                foreach (var dItm in dynalogItm)
                                {
                                    if (dItm == dynalogItm.Last())
                                    {
                                        if (string.IsNullOrEmpty(dItm.FieldValue))
                                        {
                                            dynlogSb.Append("\'" + dItm.FieldName);
                                        }
                                        else
                                        {
                                            dynlogSb.Append("\'" + dItm.FieldName + "\'," + dItm.FieldValue);
                                        }
                                    }
                                    else
                                    {
                                        dynlogSb.Append("\'" + dItm.FieldName + "\'," + dItm.FieldValue + ",");
                                    }
                                }

                                sb.Append("L,"
                                    + this.devName + "," + item.TransID.PadLeft(8, '0') + "," + item.Length + "," + item.Diam + "," + item.Defect + "," + item.Deduct + "," + item.DeductMethod + "," + resultNet + "," + item.GrossB + "," + item.TagNum + "," + item.TagMo + "," + Grade + "," + item.MBF
                                    + "," + txt + "," + (item.CanOverride ? "1" : "0") + "," + item.Comment + "," + item.SubLoc);

                                if (!string.IsNullOrEmpty(dynlogSb.ToString()))
                                {
                                    sb.Append("," + dynlogSb);
                                }
                                sb.Append("\r\n");

                                //SEGMENTOS
                                if (logInfoList?.Count > 0)
                                {
                                    var logItem = logInfoList.Where(l => l.TagId == item.TagNum).FirstOrDefault();
                                    if (logItem != null)
                                    {
                                        if (logItem.SegmentList?.Count > 0)
                                        {
                                            foreach (ScaleSlipLogSegmentBatch segment in logItem.SegmentList)
                                            {
                                                if (string.IsNullOrEmpty(dynSegSb.ToString()))
                                                {
                                                    // Distinct here drops repeated dynamic segment
                                                    // fields before they are joined; the local branch
                                                    // has no such step.
                                                    var dynlogSegItm = logItem.DynSegList.Where(ds => ds.TagNum == segment.systemTagId && ds.SegNum == segment.segmentNumber).Distinct();

                                                    if (dynlogSegItm.Any())
                                                    {
                                                        foreach (var dSeg in dynlogSegItm)
                                                        {

                                                            if (dSeg.FieldType.Contains("DATE"))
                                                            {
                                                                if (!string.IsNullOrEmpty(dSeg.FieldValue))
                                                                {
                                                                    // Uses ToMMDDYYY, which falls back to d/M/yyyy; in
                                                                    // this branch a segment date comes out month first.
                                                                    dSeg.FieldValue = ToMMDDYYY(dSeg.FieldValue);
                                                                }

                                                            }

                                                            if (dSeg == dynlogSegItm.Last())
                                                            {

                                                                if (string.IsNullOrEmpty(dSeg.FieldValue))
                                                                {
                                                                    dynSegSb.Append("\'" + dSeg.FieldName);
                                                                }
                                                                else
                                                                {
                                                                    dynSegSb.Append("\'" + dSeg.FieldName + "\'," + dSeg.FieldValue);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                dynSegSb.Append("\'" + dSeg.FieldName + "\'," + dSeg.FieldValue + ",");
                                                            }
                                                        }
                                                    }
                                                }

                                                sb.Append("S,"
                                                    + this.devName + "," + item.TransID.PadLeft(8, '0') + "," + segment.systemTagId + "," + segment.segmentNumber + "," + segment.spgrId + "," + segment.length + "," + segment.diameter + "," + segment.grossVol
                                                    + "," + segment.comments);

                                                if (!string.IsNullOrEmpty(dynSegSb.ToString()))
                                                {
                                                    sb.Append("," + dynSegSb);
                                                }

                                                sb.Append("\r\n");
                                                dynSegSb.Clear();

                                                //DefectSegments
                                                var logSegItem = logSegInfoList.Where(d => d.TagId == segment.systemTagId && d.SegNum == segment.segmentNumber).FirstOrDefault();

                                                if (logSegItem != null)
                                                {
                                                    if (logSegItem.SegDefList?.Count > 0)
                                                    {
                                                        foreach (ScaleSlipLogSegDefBatch segDef in logSegItem.SegDefList)
                                                        {
                                                            if (string.IsNullOrEmpty(dynDefSegSb.ToString()))
                                                            {
                                                                // As in the local branch, the dynamic fields are
                                                                // selected per segment and repeated on each of its F
                                                                // rows.
                                                                var dynlogDefSegItm = logSegItem.DynSegDefList.Where(seg => seg.TagNum == segment.systemTagId && seg.SegmentNumber == segment.segmentNumber);

                                                                if (dynlogDefSegItm.Any())
                                                                {
                                                                    foreach (var dSegDef in dynlogDefSegItm)
                                                                    {

                                                                        if (dSegDef.FieldType.Contains("DATE"))
                                                                        {
                                                                            if (!string.IsNullOrEmpty(dSegDef.FieldValue))
                                                                            {
                                                                                dSegDef.FieldValue = ToMMDDYYY(dSegDef.FieldValue);
                                                                            }
                                                                        }

                                                                        if (dSegDef == dynlogDefSegItm.Last())
                                                                        {

                                                                            if (string.IsNullOrEmpty(dSegDef.FieldValue))
                                                                            {
                                                                                dynDefSegSb.Append("\'" + dSegDef.FieldName);
                                                                            }
                                                                            else
                                                                            {
                                                                                dynDefSegSb.Append("\'" + dSegDef.FieldName + "\'," + dSegDef.FieldValue);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            dynDefSegSb.Append("\'" + dSegDef.FieldName + "\'," + dSegDef.FieldValue.Trim() + ",");
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            sb.Append("F,"
                                                                + this.devName + "," + item.TransID.PadLeft(8, '0') + "," + segDef.systemTagId + "," + segDef.segmentNumber + "," + segDef.defectType + "," + segDef.deductRate + "," + segDef.deductUnit + "," + segDef.numDeductions + "," + segDef.deductAmt
                                                                + "," + (segDef.affectNetWeight ? "True" : "False") + "");

                                                            if (!string.IsNullOrEmpty(dynDefSegSb.ToString()))
                                                            {
                                                                sb.Append("," + dynDefSegSb);
                                                            }
                                                            sb.Append("\r\n");
                                                            dynDefSegSb.Clear();

                                                        }
                                                    }
                                                }
                                            }
                                            //END SEGMENTOS
                                        }
                                    }
                                }
                            }

                            // With an empty fileName the text is built but not sent, and the
                            // method returns an empty string.
                            if (!string.IsNullOrEmpty(fileName))
                            {
                                // Blocks on the upload under the FIBERTRACK_SCSP area; the result
                                // is the settings type text on success or empty.
                                retVal = this.SendFileOfflineService(sb, AppAreas.FIBERTRACK_SCSP, fileName).Result;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors in the upload branch give an empty result, while errors
                            // elsewhere in the method reach the outer catch.
                            retVal = string.Empty;
                        }
                    }
                }
                else
                {
                    retVal = string.Empty;
                }
            }
            catch (Exception exp)
            {
                // Unlike the other builders, this method does not swallow errors from the header
                // or the local branch: they are rethrown to the caller.
                throw exp;
            }
            return retVal;
        }
        #endregion

        #region "Sending File Functions"

        /// <summary>
        /// Writes prepared text under Downloads on a thread-pool task and returns the Downloads
        /// folder path, not the file path. Exceptions are not caught here; they surface through the
        /// returned task.
        /// </summary>
        public System.Threading.Tasks.Task<string> SendFileLocal(StringBuilder sb, string area, string filename)
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                string retVal = string.Empty;
                var path = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, global::Android.OS.Environment.DirectoryDownloads);
                // The file name may carry a folder (BatchTagCategories sends "DropBox/..."), made here when missing.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.Combine(path, filename)));

                // CreateText overwrites an existing file of the same name.
                var file = System.IO.File.CreateText(System.IO.Path.Combine(path, filename));

                file.WriteLine(sb);
                file.Close();

                retVal = path;

                return retVal;
            });
        }

        /// <summary>
        /// Uploads prepared text through the web-service dependency on a thread-pool task. It
        /// returns the app's SettingsType as text when the push reports success, and an empty
        /// string when the push returns false or throws.
        /// </summary>
        public System.Threading.Tasks.Task<string> SendFileOfflineService(StringBuilder sb, string area, string filename)
        {
            return System.Threading.Tasks.Task.Run(async () =>
            {
                string retVal = string.Empty;
                var response = string.Empty;

                // The web service is looked up on each call rather than stored on the instance.
                IDependencyWebServicePortalData webService = DependencyService.Get<IDependencyWebServicePortalData>();

                try
                {
                    using (StringReader sr = new StringReader(response))
                    {
                        // Encoding.ASCII replaces any character outside 7-bit ASCII, such as an
                        // accented letter in a comment field, with '?'.
                        var ascii = System.Text.Encoding.ASCII.GetBytes(sb.ToString());
                        if (ascii == null)
                        {
                            retVal = string.Empty;
                            return retVal;
                        }

                        // The area decides where the portal files the upload, for example
                        // PICKING_SHP for shipping or FIBERTRACK_SCSP for scale slips.
                        bool b = await webService.PushTransferDataFileAsync(area, filename, ascii);
                        if (b)
                        {
                            // A successful upload returns the app's settings type text, not a
                            // path; callers can only tell success from failure by whether the
                            // string is empty.
                            retVal = ((ILumberTrackApp)Xamarin.Forms.Application.Current).SettingsType.ToString();
                        }
                        else
                        {
                            retVal = string.Empty;
                        }
                    }
                }
                catch (Exception ex)
                {
                    retVal = string.Empty;
                }

                return retVal;
            });
        }
        #endregion

        #endregion

        #region "PDFCreate"

        /// <summary>
        /// Decodes base64 content into a PDF in the temp folder on a thread-pool task. It returns
        /// the temp folder path on success and an empty string if decoding or writing fails.
        /// </summary>
        public System.Threading.Tasks.Task<string> CreatePDFile(string fileName, string content)
        {
            return System.Threading.Tasks.Task.Run(async () =>
            {
                string filePath = string.Empty;

                try
                {
                    var pathTmp = System.IO.Path.GetTempPath();

                    // The file is always written as ShipmentPickingListReport.pdf in the temp
                    // directory; the fileName argument does not affect the name. Invalid base64
                    // throws a FormatException, which is caught below.
                    System.IO.File.WriteAllBytes(System.IO.Path.Combine(pathTmp, "ShipmentPickingListReport.pdf"), Convert.FromBase64String(content));

                    // Returns the folder, not the full file path, so callers must add the fixed
                    // file name to reach the PDF.
                    filePath = pathTmp;

                }
                catch (Exception ex)
                {
                    filePath = string.Empty;
                }

                return filePath;
            });


        }

        /// <summary>
        /// Deletes the report written by CreatePDFile. Each file in the temp folder whose full path
        /// contains the fixed report name is removed.
        /// </summary>
        public void DeletePDFile()
        {

            DirectoryInfo d = new System.IO.DirectoryInfo(System.IO.Path.GetTempPath());
            FileInfo[] Files = d.GetFiles();
            foreach (FileInfo file in Files)
            {
                {
                    // The match is a substring test on the full path, so a name such as
                    // "OldShipmentPickingListReport.pdf" is deleted too.
                    if (file.FullName.Contains("ShipmentPickingListReport.pdf"))
                        System.IO.File.Delete(file.FullName);
                }
            }
        }

        /// <summary>
        /// Returns gross minus deduct as text, both parsed as whole numbers; any parse failure
        /// counts as 0.
        /// </summary>
        public string CalculateNet(string gross, string deduct)
        {

            if (!string.IsNullOrEmpty(deduct))
            {
                Int32 deductInt;
                // Text that is not a valid Int32, such as "12.5", "abc" or a value beyond the
                // Int32 range, becomes 0.
                deductInt = int.TryParse(deduct, out deductInt) ? deductInt : 0;

                Int32 grossInt;
                grossInt = int.TryParse(gross, out grossInt) ? grossInt : 0;

                // A gross of zero or less, including text that failed to parse, returns the
                // original gross text unchanged, so "abc" returns "abc". A deduct larger than
                // gross gives a negative result: "50" and "80" give "-30".
                if (grossInt > 0)
                {
                    return (grossInt - deductInt).ToString();
                }
                else
                {
                    return gross;
                }
            }
            else
            {
                // An empty or null deduct returns gross as given, with no parsing.
                return gross;
            }


        }

        #endregion

        #region "OpenPDF"
        /// <summary>
        /// Opens the PDF at the given path in an installed viewer. The intent is started as a new
        /// task with read permission granted, or an alert is shown when no app can open
        /// application/pdf.
        /// </summary>
        public void OpenPdf(string filename)
        {
            var intent = new global::Android.Content.Intent();
            var directory = Forms.Context.FilesDir;
            // filename must be a full file path; the folder returned by CreatePDFile needs the
            // report name added before it is passed here.
            Java.IO.File file = new Java.IO.File(filename);
            intent.SetAction(global::Android.Content.Intent.ActionView);
            intent.SetFlags(global::Android.Content.ActivityFlags.NewTask | global::Android.Content.ActivityFlags.GrantReadUriPermission);
            // On Android N and later a content URI from this package's ".fileprovider"
            // FileProvider is used, because raw file URIs cannot be shared there; the path must be
            // covered by that provider's configured paths or GetUriForFile throws. Older versions
            // use a plain file URI.
            var uri = (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.N) ? FileProvider.GetUriForFile(Forms.Context, Forms.Context.ApplicationContext.PackageName + ".fileprovider", file) : global::Android.Net.Uri.FromFile(file);
            intent.SetDataAndType(uri, "application/pdf");
            // Checks first that some activity can handle the intent, so StartActivity does not
            // throw when no PDF viewer is installed.
            var activities = Forms.Context.PackageManager.QueryIntentActivities(intent, global::Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);

            if (activities == null || activities.Count == 0)
            {
                // The alert task is not awaited; the method returns at once and the alert appears
                // on the main page.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Unsupported Document", "No viewer is installed to show a document of type " +
                "application/pdf", "OK");
                return;
            }

            Forms.Context.StartActivity(intent);
        }
        #endregion


        #region "DateConverter"

        /// <summary>
        /// Converts a date string to MM/DD/YYYY, trying the current culture first and then
        /// d/M/yyyy.
        /// </summary>
        public static String ToMMDDYYY(String date)
        {
            string value = "";
            try
            {
                // Convert.ToDateTime parses with the current culture, so the same text may give a
                // different month and day on devices with different regional settings.
                value = GetMMDDYYY(Convert.ToDateTime(date));
            }
            catch (Exception ex)
            {
                // Fallback for day-first text: a day of 3 and a month of 7 become "07/03/"
                // followed by the year. Text that matches neither form throws to the caller, since
                // this catch does not handle a second failure.
                value = GetMMDDYYY(DateTime.ParseExact(date, "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            }

            return value;
        }

        /// <summary>
        /// Formats month and day as two digits and the year as is, for example month 7 and day 3
        /// become "07/03/" followed by the year.
        /// </summary>
        public static string GetMMDDYYY(DateTime dtDate)
        {
            return dtDate.Month.ToString().PadLeft(2, '0') + "/" + dtDate.Day.ToString().PadLeft(2, '0') + "/" + dtDate.Year.ToString();
        }

        /// <summary>
        /// Instance wrapper over the static ToMMDDYYY, with the same fallback and the same
        /// exceptions.
        /// </summary>
        public String ParseToMMDDYYY(String date)
        {
            return ToMMDDYYY(date);
        }

        /// <summary>
        /// Instance wrapper over GetMMDDYYY for callers that hold a DateTime rather than text.
        /// </summary>
        public string ToFormatMMDDYYY(DateTime dtDate)
        {
            return GetMMDDYYY(dtDate);
        }
        #endregion

    }
}
