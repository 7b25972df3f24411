/*
 * Shows a list of batch shipments and lets the user search by shipment, order and tag, tap a row
 * to select it, add a shipment, purge, complete shipping and upload reserve shipments. Completing
 * runs the `action` delegate. It asks for confirmation, updates tracking and ships everything.
 * When file transfer is on, it writes label files through GetInfoForfiles and sends them with the
 * ReportsServer export call, first registering the MAC and validating device and connectivity as
 * the session.File flags require. The send icon uploads queued reserve shipments, sends the file,
 * then re-reads and re-uploads the queue. State is shared through the model, the session,
 * SuccessValidate, ShipItem and the ShpNum/OrdNum/Tagnum snapshot, and OnAppearing rebuilds the
 * model and search box each time the page shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;
using EventHandlers = Brironix.LumberTrack.Common.UI.Events.EventHandlers;
using Brironix.LumberTrack.Common.UI.Dialog;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.Util;
using Brironix.LumberTrack.Common.Translation.Resx;
using Brironix.LumberTrack.Common.UI.Controls.Enums;
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Service.Server;
using Brironix.LumberTrack.Common.Service.Server.Reports;
using Brironix.LumberTrack.Common.Service.Server.Machines;
using Brironix.LumberTrack.Common.Service.Server.Entities;
using System.IO;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchShipping : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        /// <summary>
        /// View model bound to the page; it is replaced in the constructor, in OnAppearing and in
        /// SendIcon_Clicked, and the delegates that use `model` read whichever instance the field
        /// holds when they run.
        /// </summary>
        public ViewModel.BatchShippingViewModel model;

        /// <summary>
        /// Shipment-complete flow built in the constructor; the search view model's cancel delegate
        /// invokes it, so closing the search box starts completion.
        /// </summary>
        public Action action;

        /// <summary>
        /// Shipment picked by the last list tap; the completion flow reads its origin for the
        /// export call and for the success message text.
        /// </summary>
        public Shipments ShipItem ;

        /// <summary>
        /// Starts true and is changed only by ValidateConnectivity; when handshaking is on, the
        /// completion flow sends the file only while this is true.
        /// </summary>
        public System.Boolean SuccessValidate = true;

        /// <summary>
        /// Rebuilt by DisplaySearchBox on every call, so handlers must read the field rather than
        /// keep an older instance.
        /// </summary>
        public HHHeaderSearchBar searchBar;

        /// <summary>
        /// Holds either the default focus behaviour set in DisplaySearchBox or, after a matching
        /// search, a redirect to the batch detail or route page.
        /// </summary>
        public Action actionFocus;

        /// <summary>
        /// Route reference that the row-tap check and SearchBar_Completed use to choose which page
        /// a matching search opens.
        /// </summary>
        public System.String Location;

        /// <summary>
        /// Copy of the toolbar items as they stood when the page was built.
        /// </summary>
        public List<ToolbarItem> Icons;

        public System.String status;

        public Session session;

        public ILumberTrackApp currentApp;

        /// <summary>
        /// Snapshot of the model's shipment number taken in DisplaySearchBox; search completion
        /// compares the refreshed model against it to decide whether to redirect.
        /// </summary>
        public System.Int32 ShpNum;

        public System.Int32 OrdNum;

        /// <summary>
        /// Search text captured with ShpNum and OrdNum; only SearchBar_Completed also requires the
        /// current search text to equal it.
        /// </summary>
        public System.String Tagnum;

        /// <summary>
        /// Diagnostic text built when an export call returns something that is not a number: config
        /// type, server, method constant, origin and the first 50 characters of the returned log.
        /// </summary>
        public System.String SendFileErrorMessage;

        /// <summary>
        /// Send-file mode read once at construction; Constant.FULL and Constant.SENDFILEONLY select
        /// the two send paths in both the completion flow and the upload flow.
        /// </summary>
        public string sendConfig;
        public BatchShipping()
        {
            InitializeComponent();
            // Blocks on the task result so the mode is known before any handler can run.
            sendConfig = DependencyService.Get<IDependencyCodesMasterActions>(DependencyFetchTarget.GlobalInstance).IsSendFileConfig().Result;
            currentApp = (ILumberTrackApp)Application.Current;
            var appc = (App)Application.Current;
            session = (Session)appc.Session;
            Icons = new List<ToolbarItem>();
            foreach (ToolbarItem item in ToolbarItems)
            {
                Icons.Add(item);
            }

            // The model must exist before DisplaySearchBox, which reads its shipment and order
            // numbers and sets its search delegates.
            model = new ViewModel.BatchShippingViewModel();
            this.BindingContext = model;

            DisplaySearchBox(this);
            // Completion sequence: confirm, update tracking, ship all, then, when file transfer is
            // on, write the files and send them under the configured mode, and finally show one
            // message.
            action = async delegate
            {
                await DisplayConfirmation(Constant.ShipmentCompleteMessage).ContinueWith(async (result) =>
                {
                    // Any answer other than Yes leaves tracking and shipments untouched.
                    if (result.Result != Brironix.LumberTrack.Common.Constants.HHMessageButtons.Yes)
                    {
                        return;
                    }
                    // Tracking is updated before ShipAll runs on a worker thread.
                    model.UpdateTracking();
                    // The continuation that follows ShipAll runs whether ShipAll completed or
                    // faulted, because ContinueWith is given no options.
                    await Task.Run(async () =>
                    {
                        model.ShipAll();
                    }).ContinueWith(async (check) =>
                    {
                        // Both messages start empty; an empty ErrorMessage at the end means the
                        // success message is shown.
                        var ErrorMessage = "";
                        var SuccessMessage = "";
                        if (session.File.FileTransfer == true)
                        {
                            // GetInfoForfiles writes the label file and registers it with the
                            // server; it returns true only when session.File.FileTransfer is on.
                            var infoSent = GetInfoForfiles(Constant.ShipmentSendStatus).Result;

                            if (infoSent == true)
                            {
                                // FULL mode: register the MAC and run the handshake as configured,
                                // then send the file only if the handshake is off or succeeded.
                                if (sendConfig == Constant.FULL)
                                {
                                    if (session.File.RegisterMAC == true)
                                    {
                                        // RegisterMACAddress returns the device MAC, or an empty
                                        // string if reading it failed, so the handshake below runs
                                        // only when registration produced no MAC.
                                        var handler = RegisterMACAddress().Result;


                                        if (session.File.HandShaking == true && string.IsNullOrEmpty(handler))
                                        {
                                            await Task.Run(async () =>
                                            {
                                                await ValidateDevice();
                                                await ValidateConnectivity();

                                            });
                                        }
                                    }
                                    else
                                    {
                                        // Without MAC registration, the device and connectivity
                                        // checks run whenever handshaking is enabled.
                                        if (session.File.HandShaking == true)
                                        {
                                            await Task.Run(async () =>
                                            {
                                                await ValidateDevice();
                                                await ValidateConnectivity();

                                            });
                                        }
                                    }


                                    try
                                    {
                                        // Registration runs again here whatever RegisterMAC says;
                                        // when that flag is off the MAC it returns is discarded
                                        // and handler becomes empty.
                                        var handler = RegisterMACAddress().Result;
                                        if (session.File.RegisterMAC == false)
                                        {
                                            handler = "";
                                        }

                                        // If the handshake did not run in this pass, the
                                        // SuccessValidate value left from an earlier check
                                        // decides.
                                        if ((session.File.HandShaking == false) || (session.File.HandShaking == true && SuccessValidate == true))
                                        {


                                            // Sends the shipment file; for the EPICORAPP config
                                            // type the device identifier is the MAC obtained
                                            // above, otherwise the stored session.File.RFMac. This
                                            // call passes the config type where the SENDFILEONLY
                                            // path passes the FileTransfer flag.
                                            string resultcallss = ReportsServer.CallSeagullAndPrint("pp", ShipItem.origin.ToString(), SaveBytesToFile(), session.File.SendConfigType == Constant.EPICORAPP ? handler : session.File.RFMac, session.Name, RSQueries.LTSGFN, string.Empty, session.File.SendConfigType, Constant.ShipmentDetails);



                                            // A reply counts as success only when it parses as a
                                            // decimal; for example "12" takes the else branch,
                                            // while any other text is treated as the path of a log
                                            // file.
                                            if (string.IsNullOrEmpty(resultcallss) || decimal.TryParse(resultcallss, out decimal outValue) == false)
                                            {
                                                // The reply is opened as a file and its text is read
                                                // for the diagnostic message.
                                                var fileinfo = new FileInfo(resultcallss);
                                                var logtovalidate = string.Empty;
                                                var logfile = IOFile.GetString(fileinfo);
                                                logtovalidate = logfile;
                                                // Keeps only the first 50 characters; a
                                                // 120-character log is cut to 50.
                                                if (logtovalidate.Length > 50)
                                                {
                                                    logtovalidate = logtovalidate.Remove(50);
                                                }
                                                SendFileErrorMessage = "Type:" + session.File.SendConfigType + " Server: " + session.File.BrironixServerHost.CompleteUrl + "Method:" + RSQueries.LTSGFN + "args:Constant." + ShipItem.origin + ",PP" +
                                                ", session.File.RegisterMAC == true? (handler = RegisterMACAddress().Result) : session.File.RFMac " + " Section: BatchShipping.cs" + " Msg: " + logtovalidate;
                                                // The raw reply becomes the user-facing error only
                                                // when it has a file name; otherwise ErrorMessage
                                                // stays empty and the success message built next is
                                                // what the user sees.
                                                ErrorMessage = !string.IsNullOrEmpty(fileinfo.Name) ? resultcallss : ErrorMessage;

                                                SuccessMessage = string.Format(@"Shipment Complete (Daily) export {0}: {1}.hij", ShipItem.origin, model.ShipmentNumber);
                                            }
                                            else
                                            {
                                                // The message is formatted before ShipmentNumber is
                                                // reset to 0, so it still contains the shipped
                                                // number.
                                                SuccessMessage = string.Format(@"Shipment Complete (Daily) export {0}: {1}.hij", ShipItem.origin, model.ShipmentNumber);

                                                model.ShipmentNumber = 0;
                                            }

                                        }
                                        else
                                        {
                                            // Handshaking is on but connectivity failed, so
                                            // nothing was sent and a translated connectivity error
                                            // is reported.
                                            if (session.File.HandShaking == true && SuccessValidate == false)
                                            {
                                                ErrorMessage = Translator.GetMessage(ResxMessage.ValidateDeviceConnectivityError);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any exception during registration or sending is shown to
                                        // the user as its message text.
                                        ErrorMessage = ex.Message;
                                    }

                                }
                                else if (sendConfig == Constant.SENDFILEONLY)
                                {
                                    // SENDFILEONLY mode skips the handshake, always registers the
                                    // MAC and passes the FileTransfer flag instead of the config
                                    // type.
                                    var handler = RegisterMACAddress().Result;
                                    string resultcallss = ReportsServer.CallSeagullAndPrint("pp", ShipItem.origin.ToString(), SaveBytesToFile(), session.File.SendConfigType == Constant.EPICORAPP ? handler : session.File.RFMac, session.Name, RSQueries.LTSGFN, string.Empty, session.File.FileTransfer, Constant.ShipmentDetails);



                                    if (string.IsNullOrEmpty(resultcallss) || decimal.TryParse(resultcallss, out decimal outValue) == false)
                                    {
                                        var fileinfo = new FileInfo(resultcallss);
                                        var logtovalidate = string.Empty;
                                        var logfile = IOFile.GetString(fileinfo);
                                        logtovalidate = logfile;
                                        if (logtovalidate.Length > 50)
                                        {
                                            logtovalidate = logtovalidate.Remove(50);
                                        }
                                        // Same diagnostic as the FULL path, except that it reports
                                        // the send-server setting instead of the server host URL.
                                        SendFileErrorMessage = "Type:" + session.File.SendConfigType + " Server: " + session.File.SEAGuLLSendServer + "Method:" + RSQueries.LTSGFN + "args:Constant." + ShipItem.origin + ",PP" +
                                        ", session.File.RegisterMAC == true? (handler = RegisterMACAddress().Result) : session.File.RFMac " + " Section: BatchShipping.cs" + " Msg: " + logtovalidate;
                                        ErrorMessage = !string.IsNullOrEmpty(fileinfo.Name) ? resultcallss : ErrorMessage;

                                        SuccessMessage = string.Format(@"Shipment Complete (Daily) export {0}: {1}.hij", ShipItem.origin, model.ShipmentNumber);
                                    }
                                    else
                                    {

                                        SuccessMessage = string.Format(@"Shipment Complete (Daily) export {0}: {1}.hij", ShipItem.origin, model.ShipmentNumber);
                                        // Resetting the shipment number after a numeric reply
                                        // matches the FULL path.
                                        model.ShipmentNumber = 0;
                                    }

                                }
                            }

                        }
                        // When file transfer is off, both messages are still empty, so this takes
                        // the success branch with an empty message.
                        if (string.IsNullOrEmpty(ErrorMessage))
                        {
                            // Both outcomes go through the translator and finish with
                            // ExecuteCompleteAction as the callback.
                            currentApp.ShowMessage(Translator.GetMessage(SuccessMessage), GetMasterPage(this), ExecuteCompleteAction);
                        }
                        else
                        {
                            currentApp.ShowMessage(Translator.GetMessage(ErrorMessage), GetMasterPage(this), ExecuteCompleteAction);
                        }
                    });
                });
            };

            // Handlers are attached after the model, search box and completion delegate exist.
            this.addIcon.Clicked += this.AddIcon_Clicked;
            this.ShippingList.ItemTapped += ShippingList_ItemTapped;
            this.sendIcon.Clicked += SendIcon_Clicked;
            this.purge.Clicked += Purge_Clicked;
        }

        /// <summary>
        /// At the reserve-shipping location a confirmed purge clears the reserve items; elsewhere
        /// it clears the shipping data. Either way RequestState is set to Success afterwards.
        /// </summary>
        private async void Purge_Clicked(object sender, EventArgs e)
        {
            if (this.session.Config.Location == Constant.RESERVESHIPPING)
            {
                await DisplayConfirmation(Constant.BatchPurgeMessage).ContinueWith((result) =>
                {
                    if (result.Result != Brironix.LumberTrack.Common.Constants.HHMessageButtons.Yes)
                    {
                        return;
                    }
                    model.PurgeItems();
                    this.model.RequestState = ViewModelRequestState.Success;
                });
            }
            else
            {
                await DisplayConfirmation(Constant.BatchPurgeMessage).ContinueWith((result) =>
                {
                    if (result.Result != Brironix.LumberTrack.Common.Constants.HHMessageButtons.Yes)
                    {
                        return;
                    }
                    model.PurgeShipping();
                    this.model.RequestState = ViewModelRequestState.Success;
                });
            }
        }

        /// <summary>
        /// Asks EntityServer.ValidateApp with the server URL and two empty arguments; any non-empty
        /// reply counts as success and is stored in SuccessValidate. An exception returns false
        /// without changing SuccessValidate.
        /// </summary>
        private Task<bool> ValidateConnectivity()
        {
            return Task.Run(async () =>
            {
                try
                {


                    SuccessValidate = string.IsNullOrEmpty(await EntityServer.ValidateApp(new string[] { session.File.BrironixServerHost.CompleteUrl, string.Empty, string.Empty })) ? false : true;

                    return SuccessValidate;
                }
                catch (Exception ex)
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// For the EPICORAPP config type it reads the MAC into session.File.RFMac and validates the
        /// device with it; for other types it validates with an empty string. Errors are logged
        /// rather than thrown, and SuccessValidate is not changed here.
        /// </summary>
        private Task ValidateDevice()
        {
            return Task.Run(async () =>
            {
                try
                {


                    var DeviceMac = string.Empty;
                    if (session.File.SendConfigType == Constant.EPICORAPP)
                    {
                        DependencyService.Get<IDependencyCodesMasterActions>(DependencyFetchTarget.GlobalInstance).AsynchronousCommunication = true;
                        session.File.RFMac = await DependencyService.Get<IDependencyUtils>(DependencyFetchTarget.GlobalInstance).GetMACAddressAsync();
                        DeviceMac = session.File.RFMac;
                    }

                    EntityServer.ValidateDevice(DeviceMac);

                }
                catch (Exception ex)
                {
                    EventHandlers.LogHandler((new Common.UI.Events.LogEventArgs(null, ex.Message, ex, "N/A", true)));
                }
            });
        }
        /// <summary>
        /// Reads the device MAC, stores it in session.File.RFMac, encrypts it joined with
        /// Constant.MACPASSWORD and sends it to the equipment record. The MAC is returned even if
        /// encryption or the upload fails; the result is empty only if reading the MAC failed.
        /// </summary>
        private Task<string> RegisterMACAddress()
        {
            var result = string.Empty;
            return Task.Run(async () =>
            {
                try
                {
                    // Asynchronous communication is switched on before the MAC lookup, as in
                    // ValidateDevice.
                    DependencyService.Get<IDependencyCodesMasterActions>(DependencyFetchTarget.GlobalInstance).AsynchronousCommunication = true;
                    session.File.RFMac = await DependencyService.Get<IDependencyUtils>(DependencyFetchTarget.GlobalInstance).GetMACAddressAsync();


                    result = session.File.RFMac;


                    var encryptedMac = await DependencyService.Get<IAesCrypto>().EncryptValueAzure(string.Concat(result, Constant.MACPASSWORD), PropertiesAES.AES128K);

                    // Colons are removed from the MAC used as the key, so "AA:BB:CC" becomes
                    // "AABBCC", while the encrypted value is built from the MAC with its colons.
                    NumberMachinesServer.UpdateEquipmentMAC(result.Replace(":", string.Empty), encryptedMac);



                }
                catch (Exception ex)
                {
                    EventHandlers.LogHandler((new Common.UI.Events.LogEventArgs(null, ex.Message, ex, "N/A", true)));
                }
                return result;


            });
        }
        /// <summary>
        /// Upload flow for the reserve-shipping location; at any other location the icon does
        /// nothing. After confirmation it prepares the queue, checks the server document status,
        /// uploads, sends the file, then re-reads the queue and uploads again.
        /// </summary>
        private async void SendIcon_Clicked(object sender, EventArgs e)
        {
            if (session.Config.Location == Constant.RESERVESHIPPING)
            {
                await DisplayConfirmation(Constant.ConfirmQueueUpdateMessage).ContinueWith(async (result) =>
                {
                    if (result.Result != Brironix.LumberTrack.Common.Constants.HHMessageButtons.Yes)
                    {
                        return;
                    }

                    // A fresh view model is created for the upload; the page's BindingContext is
                    // not changed here.
                    model = new ViewModel.BatchShippingViewModel();
                    await Task.Run(() =>
                    {
                        if (session.File.FileTransfer == true)
                        {

                            if (session.File.RegisterMAC == true)
                            {
                                // The same MAC registration and handshake rules as the completion
                                // flow decide whether the device and connectivity checks run.
                                var handler = RegisterMACAddress().Result;


                                if (session.File.HandShaking == true && string.IsNullOrEmpty(handler))
                                {
                                    Task.Run(async () =>
                                    {
                                        ValidateDevice();
                                        ValidateConnectivity();

                                    }).Wait();
                                }
                            }
                            else
                            {
                                if (session.File.HandShaking == true)
                                {
                                    Task.Run(async () =>
                                    {
                                        ValidateDevice();
                                        ValidateConnectivity();

                                    }).Wait();
                                }
                            }
                            // Marks the reserve-shipment data for this origin in the server queue,
                            // then loads the rows waiting to be uploaded.
                            model.UpdateReserveShipmentDataToServerQueue(Constant.ItemDateTagFileOrigin);
                            var departmentsQueue = Task.Run(() => model.GetReserveShipmentsToUploadProc()).GetAwaiter().GetResult().ToList();
                            var statusStatus = string.Empty;


                            // Online, the server status of the document decides whether to go on:
                            // an empty status or PROCESSDOCUMENT updates the local queue, while
                            // any other status empties the list so nothing is uploaded. Offline,
                            // the status becomes ERRORSTATUS.
                            if (currentApp.CheckHasInternet() == true)
                            {
                                statusStatus = ReportsServer.GetStatusByDocumentID(ItemData.GetItemDateTagKeyFilename()).Result;

                                if (string.IsNullOrEmpty(statusStatus) || statusStatus == Constant.PROCESSDOCUMENT)
                                {
                                    model.UpdateStatusFromFileDataToServerQueue(statusStatus, Constant.ItemDateTagFileOrigin);
                                }
                                else
                                {
                                    departmentsQueue = new List<Common.ORM.ReserveShipment>();
                                }


                            }
                            else
                            {
                                statusStatus = Constant.ERRORSTATUS;
                            }


                            // The file is sent only if the first upload reports true.
                            var sendupload = Task.Run(async () =>
                            {
                                await model.UploadReserveShipment(departmentsQueue).ContinueWith(async (processstep) =>
                                {
                                    if (processstep.Result)
                                    {

                                        try
                                        {
                                            string resultcallss = string.Empty;

                                            // Number of send passes: FULL gives 1 and SENDFILEONLY
                                            // gives 2; any other mode leaves 0 and skips sending.
                                            int times = 0;

                                            if (sendConfig == Constant.FULL)
                                            {
                                                times = 1;
                                            }
                                            else if (sendConfig == Constant.SENDFILEONLY)
                                            {
                                                times = 2;
                                            }


                                            // With times = 2 the first pass sends using the
                                            // FileTransfer flag and counts down to 1, and the next
                                            // pass sends using the config type and reaches 0. FULL
                                            // sends once, using the config type. resultcallss
                                            // keeps the reply of the last send.
                                            while (times > 0)
                                            {

                                                if (times == 1 && session.File.FileTransfer == true)
                                                {
                                                    resultcallss = ReportsServer.CallSeagullAndPrint("pp", Constant.ItemDateTagFileOrigin, SaveBytesToFile(), session.File.SendConfigType == Constant.EPICORAPP ? RegisterMACAddress().Result : session.File.RFMac, session.Name, RSQueries.LTSGFN, string.Empty, session.File.SendConfigType, Constant.ShipmentDownload);
                                                    times--;
                                                }




                                                if (times == 2 && session.File.FileTransfer == true)
                                                {



                                                    resultcallss = ReportsServer.CallSeagullAndPrint("pp", Constant.ItemDateTagFileOrigin, SaveBytesToFile(), session.File.SendConfigType == Constant.EPICORAPP ? RegisterMACAddress().Result : session.File.RFMac, session.Name, RSQueries.LTSGFN, string.Empty, session.File.FileTransfer, Constant.ShipmentDownload);



                                                    times--;
                                                }


                                            }


                                            // An empty queue, including one emptied by the status
                                            // check, is reported as a completed upload.
                                            if (departmentsQueue.Count == 0)
                                            {
                                                currentApp.HideLoadingDialog();
                                                currentApp.ShowMessage(Translator.GetMessage(Brironix.LumberTrack.Picking.Translation.Resx.ResxMessage.UploadCompletedSuccessfully), GetMasterPage(this), ExecuteCompleteAction);

                                                return;
                                            }
                                            else if (times == 0)
                                            {
                                                // Reloads the queue so rows changed by the first
                                                // upload are picked up before the second one.
                                                departmentsQueue = Task.Run(() => model.GetReserveShipmentsToUploadProc()).GetAwaiter().GetResult().ToList();



                                                if (currentApp.CheckHasInternet() == true)
                                                {
                                                    // A status already STATUS4 or PROCESSDOCUMENT
                                                    // becomes PROCESSDOCUMENT without another server
                                                    // call; otherwise the server is asked again.
                                                    statusStatus = statusStatus == Constant.STATUS4 || statusStatus == Constant.PROCESSDOCUMENT ? Constant.PROCESSDOCUMENT : ReportsServer.GetStatusByDocumentID(ItemData.GetItemDateTagKeyFilename()).Result;

                                                    model.UpdateStatusFromFileDataToServerQueue(statusStatus, Constant.ItemDateTagFileOrigin);
                                                }
                                                else
                                                {
                                                    statusStatus = Constant.ERRORSTATUS;
                                                }

                                                await model.UploadReserveShipment(departmentsQueue).ContinueWith((processsteps) =>
                                                {
                                                    if (processsteps.Result)
                                                    {
                                                        // The send reply is inspected whenever file transfer
                                                        // is on; a non-numeric reply returns the document to
                                                        // PROCESSDOCUMENT on the server and reports the
                                                        // failure together with the reply text.
                                                        if (session.File.FileTransfer == true || String.Equals("0", resultcallss) == true)
                                                        {


                                                            if (string.IsNullOrEmpty(resultcallss) || decimal.TryParse(resultcallss, out decimal outValue) == false)
                                                            {
                                                                currentApp.HideLoadingDialog();
                                                                ReportsServer.UpdateStatusByDocumentID(ItemData.GetItemDateTagKeyFilename(), Constant.PROCESSDOCUMENT);
                                                                currentApp.ShowMessage(string.Format(Translator.GetMessage(ResxMessage.UploadDataUnSuccessfully), resultcallss, "BatchShipping.cs inventoryTransfer "), GetMasterPage(this), ExecuteCompleteAction);
                                                            }
                                                            else
                                                            {
                                                                currentApp.HideLoadingDialog();
                                                                currentApp.ShowMessage(Translator.GetMessage(Brironix.LumberTrack.Picking.Translation.Resx.ResxMessage.UploadCompletedSuccessfully), GetMasterPage(this), ExecuteCompleteAction);
                                                            }

                                                        }
                                                        else
                                                        {
                                                            // File transfer is off and the reply is not "0", so
                                                            // the upload is reported as completed.
                                                            currentApp.HideLoadingDialog();
                                                            currentApp.ShowMessage(Translator.GetMessage(Brironix.LumberTrack.Picking.Translation.Resx.ResxMessage.UploadCompletedSuccessfully), GetMasterPage(this), ExecuteCompleteAction);
                                                        }
                                                    }
                                                });
                                            }
                                        }
                                        catch (FaultException fex)
                                        {  ReportsServer.UpdateStatusByDocumentID(ItemData.GetItemDateTagKeyFilename(), Constant.PROCESSDOCUMENT);
                                            // After the document is returned to PROCESSDOCUMENT,
                                            // the exception text is shown to the user
                                            // untranslated; the same happens for any other
                                            // exception below.
                                            currentApp.ShowMessage(fex.Message, GetMasterPage(this), ExecuteCompleteAction);
                                        }
                                        catch (Exception ex)
                                        {  ReportsServer.UpdateStatusByDocumentID(ItemData.GetItemDateTagKeyFilename(), Constant.PROCESSDOCUMENT);
                                            currentApp.ShowMessage(ex.Message, GetMasterPage(this), ExecuteCompleteAction);
                                        }
                                        finally
                                        {
                                            // The loading dialog is hidden on every path out of
                                            // the send block.
                                            currentApp.HideLoadingDialog();
                                        }
                                    }
                                });
                            });
                        }
                    });
                });
            }
        }
        /// <summary>
        /// Adds labels to the files, then registers the file with the server twice: first under
        /// Constant.ItemDateTagGuid with the given status, and then, if that call did not fault,
        /// under the item tag key file name with the processing status. Returns true when file
        /// transfer is on and false otherwise.
        /// </summary>
        private async Task<bool> GetInfoForfiles(string status)
        {
            var j = 0;
            var result = false;
            await Task.Run(async () =>
          {
              if (session.File.FileTransfer == true)
              {

                  // MAC registration and handshake follow the same rules as the completion flow.
                  if (session.File.RegisterMAC == true)
                  {
                      var handler = RegisterMACAddress().Result;


                      if (session.File.HandShaking == true && string.IsNullOrEmpty(handler))
                      {
                          Task.Run(async () =>
                          {
                              ValidateDevice();
                              ValidateConnectivity();

                          }).Wait();
                      }
                  }
                  else
                  {
                      if (session.File.HandShaking == true)
                      {
                          Task.Run(async () =>
                          {
                              ValidateDevice();
                              ValidateConnectivity();

                          }).Wait();
                      }
                  }

                  // The label name is Constant.SHIP when FileNameSpecialCharacters is empty,
                  // otherwise the model's FName; the count returned is used for both the file data
                  // and the bytes written.
                  var Addcount = model.AddLabelToFiles(string.IsNullOrEmpty(session.File.FileNameSpecialCharacters) == true ? Constant.SHIP : model.FName).Result;



                  // The file name joins three settings with dashes; for example destination "D1",
                  // naming "P" and name "F" give "D1-P-F". The last argument is true only for the
                  // EPICORAPP config type.
                  var response = await ReportsServer.FileData(Constant.ItemDateTagGuid, Addcount, session.File.DestinationCode + "-" + session.File.PrinterFileNaming + "-" + model.FName, Constant.ItemDateTagFileOrigin, status, "", model.Filewrite(Addcount).ToArray(), session.File.SendConfigType == Constant.EPICORAPP ? true : false).ContinueWith((result1) =>
                {

                    return Task.Run(async () =>
                    {
                        // The first registration's outcome is checked through the status text of
                        // its task; a faulted call skips the second registration.
                        if (result1.Status.ToString().Equals(Constant.Faulted))
                        {
                            j = 1;
                        }
                        else
                        {
                            await ReportsServer.FileData(ItemData.GetItemDateTagKeyFilename(), Addcount.ToString(), session.File.DestinationCode + "-" + session.File.PrinterFileNaming + "-" + model.FName, Constant.ItemDateTagFileOrigin, Constant.statusProcessing, "", model.Filewrite(Addcount).ToArray(), session.File.SendConfigType == Constant.EPICORAPP ? true : false);
                        }
                        // RequestState is set to Complete whichever branch ran.
                        model.RequestState = ViewModelRequestState.Complete;

                    });
                });
                  result = true;

              }
              else
              {
                  result = false;

              }
          });
            return result;

        }

        /// <summary>
        /// Refreshes the list after the user submits a search. If rows came back, the shipment
        /// number and order match the snapshot (or the order is 0 and the shipment matches) and the
        /// search text equals Tagnum, it sets up a redirect and completes the page; otherwise it
        /// runs the search delegate.
        /// </summary>
        public async void SearchBar_Completed(object sender, bool e)
        {
            await Task.Run(async () =>
          {
              searchBar.IsEnabled = false;

              await OnRefreshAsync().ContinueWith(async (result) =>
              {
                  if (result.IsFaulted && result.Exception != null)
                  {
                      this.OnActionWithException(result.Exception);
                      return;
                  }
                  else
                  {
                      if (model.ShippingCollection.Count > 0)
                      {
                          // Example: with ShpNum 15 and OrdNum 7, model values 15/0 still match
                          // because an order number of 0 accepts any snapshot order.
                          if (((model.ShipmentNumber == ShpNum && model.OrderNumber == OrdNum) || (model.OrderNumber == 0 && model.ShipmentNumber == ShpNum))
                              && model.SearchViewModel.SearchText == Tagnum)
                          {
                              searchBar.TextArea = TextArea.Reset;
                              actionFocus = new Action(delegate
                              {
                                  // The batch detail route opens a detail page for the first row's
                                  // origin; any other route is resolved to a page through
                                  // IFlowFormView.
                                  if (Location == RouteReference.BatchDetail)
                                  {
                                      currentApp.RedirectTo(new BatchDetailPage(model.ShippingCollection.FirstOrDefault().Origin, ShpNum, OrdNum, model.SearchViewModel.SearchText), this.GetMasterPage<ExtendedMasterDetailPage>());
                                  }
                                  else
                                  {
                                      currentApp.RedirectTo((new IFlowFormView()).FromRouteReference(Location), this.GetMasterPage<ExtendedMasterDetailPage>(), new Action<Brironix.LumberTrack.Common.UI.Controls.HHStatusBarContentPage>(completedPage => this.ExecuteCompleteAction(completedPage)));
                                  }
                              });

                              await this.ExecuteCompleteAction(this);

                              return;
                          }
                      }

                  }

                  // Reached on a refresh with no rows or no match, and also when the flow does not
                  // return earlier.
                  model.SearchViewModel.OnSearchDelegate();
              });
          });
        }
        /// <summary>
        /// Configures the model's search bar from the current shipment and order, takes the
        /// ShpNum/OrdNum/Tagnum snapshot, sets the cancel and search delegates and creates a new
        /// header search bar with a default focus action.
        /// </summary>
        public void DisplaySearchBox(HHStatusBarContentPage page)
        {
            model.ImplementSearchBar(model.ShipmentNumber.ToString(), model.OrderNumber.ToString());
            model.SearchViewModel.CancelText = "Close";
            ShpNum = model.ShipmentNumber;
            OrdNum = model.OrderNumber;
            Tagnum = model.SearchViewModel.SearchText;
            // Cancel clears the search text, switches back to search mode, keeps only the header
            // and search-box menu items, then starts the shipment-complete flow.
            model.SearchViewModel.OnCancelDelegate = new Action(delegate
            {
                if (searchBar != null)
                {
                    searchBar.Text = string.Empty;
                }

                searchBar.TextArea = TextArea.Search;

                this.GetMasterPage<ExtendedMasterDetailPage>().Clear();

                this.GetMasterPage<ExtendedMasterDetailPage>().SetMenuItems(this.GetMasterPage<ExtendedMasterDetailPage>()
                    .MenuItems.Where(x => x is HeaderNavigationItem || x is SearchBoxNavigationItem).ToList());

                action();
            });
            // Copies the search bar's shipment, order and serial number into the model and
            // refreshes; unlike SearchBar_Completed, a match here compares only shipment and
            // order, not the search text.
            model.SearchViewModel.OnSearchDelegate = new Action(delegate
            {

                model.ShipmentNumber = searchBar.ShipmentNumber;
                model.OrderNumber = searchBar.OrderNumber;
                model.PickingSerialNumber = searchBar.SearchText;

                this.OnRefreshAsync().ContinueWith(result =>
                {
                    if (result.IsFaulted && result.Exception != null)
                    {
                        this.OnActionWithException(result.Exception);
                        return;
                    }
                    else
                    {
                        if (model.ShippingCollection.Count > 0)
                        {
                            // The same shipment/order rule as SearchBar_Completed: a model order
                            // of 0 matches any snapshot order when the shipment numbers agree.
                            if ((model.ShipmentNumber == ShpNum && model.OrderNumber == OrdNum) || (model.OrderNumber == 0 && model.ShipmentNumber == ShpNum))
                            {
                                searchBar.TextArea = TextArea.Reset;
                                actionFocus = new Action(delegate
                                {
                                    currentApp.RedirectTo(new BatchDetailPage(model.ShippingCollection.FirstOrDefault().Origin, ShpNum, OrdNum, model.SearchViewModel.SearchText), this.GetMasterPage<ExtendedMasterDetailPage>());

                                });
                                this.ExecuteCompleteAction(this);
                                return;
                            }
                        }
                    }

                    model.SearchViewModel.OnSearchDelegate();

                });
            });


            // A new search bar is built from the model's search view model; removing the handler
            // before adding it keeps a single Completed subscription.
            searchBar = new HHHeaderSearchBar(model.SearchViewModel, true);
            searchBar.Keyboard = Keyboard.Text;
            searchBar.Completed -= SearchBar_Completed;
            searchBar.Completed += SearchBar_Completed;
            // Default focus action: put the bar's process step into reset mode and focus its inner
            // search box with a text keyboard.
            actionFocus = new Action(delegate ()
            {
                var processshipsearch = searchBar.GetChild<HHProcessStep>();
                if (processshipsearch != null)
                {
                    processshipsearch.TextArea = TextArea.Reset;
                    processshipsearch.Focused = true;
                    var sear = processshipsearch.GetChild<HHSearchBox>();
                    if (sear != null)
                    {
                        sear.Keyboard = Keyboard.Text;
                        sear.Focus();
                    }
                }
            });
        }
        /// <summary>
        /// In horizontal layout with a flow header, gives the header a title if it has none, places
        /// this page's search bar among its children, then on the main thread refreshes the header,
        /// focuses the search box and updates the layout.
        /// </summary>
        public async Task ShowSearchBar()
        {
            await Task.Run(() =>
          {
              if (this.IsHorizontal)
              {
                  if (this.GetMasterPage<ExtendedMasterDetailPage>().FlowHeaderNavigationItem != null)
                  {
                      if (string.IsNullOrEmpty(this.GetMasterPage<ExtendedMasterDetailPage>().FlowHeaderNavigationItem.Header))
                      {
                          this.GetMasterPage<ExtendedMasterDetailPage>().FlowHeaderNavigationItem.Header = this.StatusBarHeader;
                      }

                      var children = this.GetMasterPage<ExtendedMasterDetailPage>().FlowHeaderNavigationItem.GetChildren();

                      this.GetMasterPage<ExtendedMasterDetailPage>().FlowHeaderNavigationItem.GetChildren().Clear();

                      if (this.GetMasterPage<ExtendedMasterDetailPage>().FlowHeaderNavigationItem.SearchBox != null)
                      {
                          this.GetMasterPage<ExtendedMasterDetailPage>().FlowHeaderNavigationItem.SearchBox = null;
                          this.GetMasterPage<ExtendedMasterDetailPage>().FlowHeaderNavigationItem.GetChildren().Add(searchBar);
                      }

                      if (searchBar != null)
                      {
                          this.GetMasterPage<ExtendedMasterDetailPage>().FlowHeaderNavigationItem.GetChildren().Add(searchBar);
                      }

                      // The header update and focus are queued on the main thread so they run
                      // after the children have been replaced.
                      Device.BeginInvokeOnMainThread(async () =>
                      {
                          await Task.Run(async () =>
                      {
                          await this.GetMasterPage<ExtendedMasterDetailPage>().UpdateFlowHeaderAsync();
                          await Task.Run(() =>
                          {
                              if (searchBar.ProcessStep != null)
                              {
                                  var processshipsearch = searchBar.GetChild<HHProcessStep>();

                                  if (processshipsearch != null)
                                  {
                                      processshipsearch.TextArea = TextArea.Search;
                                      processshipsearch.Focused = true;
                                      var datashipfocus = processshipsearch.GetChild<HHSearchBox>();
                                      if (datashipfocus != null)
                                      {
                                          datashipfocus.Keyboard = Keyboard.Text;
                                          datashipfocus.Focus();
                                      }
                                  }
                              }

                              this.GetMasterPage<ExtendedMasterDetailPage>().UpdateLayout();
                          });
                      });

                      });
                  }
              }
          });
        }
        /// <summary>
        /// A tap selects a shipment only when the row's parent page is exactly
        /// HHStatusBarContentPage (GetType rejects subclasses) and its picking flow item resolves
        /// Location; the shipment and order are then copied into the model and the search bar.
        /// </summary>
        private async void ShippingList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var page = ShippingList.GetParent<HHStatusBarContentPage>();
            await Task.Run(() =>
          {
              if (e.Item != null && page.GetType().Equals(typeof(HHStatusBarContentPage))
                  && ((page as HHStatusBarContentPage).FlowItem as PickingFlowItem).FromRouteReference(Location) != null)
              {

                  ShipItem = (e.Item as BatchShipmentItem).Shipments;
                  model.ShipmentNumber = ShipItem.shipmentNum;
                  model.OrderNumber = ShipItem.orderNum;

                  if (searchBar != null)
                  {
                      searchBar.ShipmentNumber = model.ShipmentNumber;
                      searchBar.OrderNumber = model.OrderNumber;
                  }
              }
          });
        }
        /// <summary>
        /// Shows a confirmation dialog with a cancel option and two choices: scan, which creates a
        /// shipment in the batch and then marks the request complete on the captured context, or
        /// manual, which replaces the master page's main page with a create-detail page sharing
        /// this model.
        /// </summary>
        private async void AddIcon_Clicked(object sender, System.EventArgs e)
        {
            await Task.Run(async () =>
          {
              var diag = Brironix.LumberTrack.Common.UI.ViewModel.Dialog.ButtonedDialog.Create("");
              diag.Title = Translator.GetMessage(Brironix.LumberTrack.Picking.Translation.Resx.ResxMessage.Confirmation);
              diag.Content = Translator.GetMessage(Brironix.LumberTrack.Picking.Translation.Resx.ResxMessage.MenuShippingMessage);
              diag.IsCancelVisible = true;
              diag.Buttons.Add(new Brironix.LumberTrack.Common.UI.ViewModel.Dialog.ButtonViewModel
              {
                  ButtonType = HHMessageButtons.SimpleScan,
                  OnClicked = async () =>
                  {
                      await model.CreateShipmentInBatchProc().ContinueWith((result) =>
                      {
                          model.RequestState = ViewModelRequestState.Complete;

                      }, TaskScheduler.FromCurrentSynchronizationContext());
                  }
              }
              );
              diag.Buttons.Add(new Brironix.LumberTrack.Common.UI.ViewModel.Dialog.ButtonViewModel
              {
                  ButtonType = HHMessageButtons.SimpleManual,
                  OnClicked = async () =>
                  {
                      var page = this.GetMasterPage<ExtendedMasterDetailPage>();

                      await Task.Run(() =>
                      {
                          // The old main page is removed from navigation and cleared before the
                          // new page is assigned.
                          page.Navigation.RemovePage(page.MainPage);
                          page.MainPage = null;

                          page.MainPage = new CreateBatchDetailPage(model);
                      });
                  }
              }
              );
              await DisplayDialog(diag);

          });
        }

        /// <summary>
        /// Each appearance builds a new model, rebinds it and rebuilds the search box, so the
        /// snapshot and search bar reflect fresh data.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            model = new ViewModel.BatchShippingViewModel();
            this.BindingContext = model;
            DisplaySearchBox(this);
            // The null-conditional check treats a missing ItemsSource like an empty one; otherwise
            // the first row is selected.
            if (ShippingList.ItemsSource?.Cast<object>()?.Any() == true)
            {
                ShippingList.SelectedItem = ShippingList.ItemsSource.Cast<object>().First();
            }
        }
    }
}
