/*
 * Wraps a remote picking web service proxy behind async methods that return the shared VelroDex
 * types. Each public method runs its work on the thread pool and goes through ApplyMethod.
 * ApplyMethod stamps the client, token and user onto one shared proxy under a lock and then makes
 * a single remote call. The proxy's result objects are copied field by field into common objects
 * wrapped in WebServiceCallResult. Result codes are handled the same way in most methods: Ok fills
 * Value, Error copies the server text, and the authentication and unknown codes get fixed text.
 * Exceptions are caught and stored in Error rather than thrown, and calls on one client run one
 * after another.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using Brironix.VelroDex.WebServices.Android.PickingService;
using OrderHeader = Brironix.VelroDex.Common.Objects.OrderHeader;
using Enumerations = Brironix.VelroDex.Common.Objects.Enumerations;
using OrderLine = Brironix.VelroDex.Common.Objects.OrderLine;
using OrderPickingHistory = Brironix.VelroDex.Common.Objects.OrderPickingHistory;
using PickingDetail = Brironix.VelroDex.Common.Objects.PickingDetail;
using PickingLineDetail = Brironix.VelroDex.Common.Objects.PickingLineDetail;
using ProductPack = Brironix.VelroDex.Common.Objects.ProductPack;

namespace Brironix.VelroDex.WebServices.Android.Services
{
    /// <summary>
    /// The client keeps one proxy for its whole lifetime and never resets it between calls. The
    /// URL, the timeout and the last authentication header written all stay on the proxy after each
    /// call returns.
    /// </summary>
    public class PickingServiceClient : IPickingService, IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// One proxy instance is shared by every call. ApplyMethod rewrites its authentication
        /// header each time and holds a lock until the call completes, so calls on the same
        /// client run one at a time.
        /// </summary>
        PickingService.PickingService service;

        /// <summary>
        /// Only ApplyMethod takes this lock. The header setup and the remote call sit inside the
        /// same lock, so a second thread cannot swap the header between another thread's setup and
        /// its call.
        /// </summary>
        private readonly object serviceLock = new object();

        /// <summary>
        /// Write-only. It appends the service file name to the given base address, so a base of X
        /// becomes X/PickingService.asmx. The value goes straight onto the shared proxy and applies
        /// to every call made after it is set.
        /// </summary>
        public string DataSource
        {
            set
            {
                service.Url = string.Format("{0}/{1}", value, "PickingService.asmx");
            }
        }
        /// <summary>
        /// Write-only. The value is taken in seconds and stored on the proxy in milliseconds, so 30
        /// becomes 30000. Like DataSource, it changes the shared proxy and affects only later
        /// calls.
        /// </summary>
        public int Timeout
        {
            set
            {
                service.Timeout = value * 1000;
            }
        }

        /// <summary>
        /// The proxy is created once here and never replaced. Settings assigned later through
        /// DataSource and Timeout therefore change this same instance.
        /// </summary>
        public PickingServiceClient()
        {
            service = new PickingService.PickingService();
        }

        #region IPickingService Members

        /// <summary>
        /// Wrapper to apply the authetication information to the service before executing a method
        /// </summary>
        /// <typeparam name="T">The type of the result</typeparam>
        /// <param name="clientID">The client identifier</param>
        /// <param name="token">The VelroDex Web/Load balancer token</param>
        /// <param name="userID">The user identifier</param>
        /// <param name="f">The method</param>
        /// <returns>Result of the service method</returns>
        private T ApplyMethod<T>(string clientID, string token, int userID,
                                    RemoteMethodBody<T> f)
        {
            // If f throws, the exception leaves through the lock statement, which still releases
            // the lock. The public methods catch inside their delegates, so such exceptions
            // normally end up in a result object instead.
            lock (serviceLock)
            {
                // A new header object is built on every call rather than the old one being edited.
                // All three identity fields therefore come from this call's arguments, and nothing
                // from an earlier caller survives.
                this.service.AuthenticationHeaderValue = new PickingService.AuthenticationHeader();
                this.service.AuthenticationHeaderValue.ClientId = clientID;
                this.service.AuthenticationHeaderValue.Token = new PickingService.AuthenticationToken();
                this.service.AuthenticationHeaderValue.Token.Value = token;
                this.service.AuthenticationHeaderValue.UserId = userID;

                // apply the method
                return f();
            }
        }

        /// <summary>
        /// Returns zone names keyed by position for one branch, with key 0 reserved for the entry
        /// "(All)". The server's zones follow as keys 1 to n in the order received, so zones A and
        /// B give {0: (All), 1: A, 2: B}.
        /// </summary>
        public Task<WebServiceCallResult<Dictionary<int, string>>> GetPickingZones(string clientID, string token, int userID, int branchID)
        {
            // Task.Run moves the blocking proxy call, and the wait for the shared lock, off the
            // caller's thread. The returned task completes with the filled result object.
            return Task.Run(() =>
            {
                return ApplyMethod(clientID, token, userID,
                     delegate ()
                     {
                         // The dictionary and the result are created inside the delegate, so each
                         // call gets its own objects even though the proxy is shared.
                         Dictionary<int, string> pickingZones = new Dictionary<int, string>();
                         var result = new WebServiceCallResult<Dictionary<int, string>>();

                         // The entry is added before the remote call so that "(All)" always holds
                         // key 0. Each zone's key, taken from Count, is then one past the previous
                         // key.
                         pickingZones.Add(0, "(All)");
                         try
                         {
                             // A null response, or a null Value on Ok, makes the following lines
                             // throw. The catch stores that exception in result.Error, and the
                             // task still completes normally.
                             var wsResult = service.GetPickingZones(branchID);

                             switch (wsResult.ResultCode)
                             {
                                 case WebServiceResultCode.Ok:
                                     foreach (string zone in wsResult.Value)
                                     {
                                         // Using Count as the key gives consecutive keys with no
                                         // gaps. A repeated zone name is added again under a new
                                         // key rather than merged with the first.
                                         pickingZones.Add(pickingZones.Count, zone);
                                     }

                                     if (pickingZones.Count > 0)
                                     {
                                         result.Value = pickingZones;
                                     }
                                     else
                                     {
                                         result.ErrorMessage = "Invalid service response.";
                                     }
                                     break;
                                 // Error passes the server text through unchanged. The
                                 // authentication case and unknown codes replace it with fixed
                                 // text, which keeps the "Error:" prefix used throughout this
                                 // method.
                                 case WebServiceResultCode.Error:
                                     result.ErrorMessage = wsResult.ErrorMessage;
                                     break;
                                 case WebServiceResultCode.AuthenticationRequired:
                                     result.ErrorMessage = "Error: Authentication is invalid or has expired.";
                                     break;
                                 default:
                                     result.ErrorMessage = "Error: Invalid service response.";
                                     break;
                             }
                         }
                         catch (Exception ex)
                         {
                             // Exceptions are stored rather than rethrown, so callers must check
                             // Error as well as ErrorMessage. The task itself does not fault
                             // because of a failing remote call.
                             result.Error = ex;
                         }
                         return result;
                     });
            });
        }

        /// <summary>
        /// Works like GetPickingZones but for a single order, and it adds no "(All)" entry, so keys
        /// start at 0: zones A and B give {0: A, 1: B}. Here a null Value on Ok is reported as an
        /// error message instead of surfacing as an exception.
        /// </summary>
        public Task<WebServiceCallResult<Dictionary<int, string>>> GetPickingZonesByOrderID(string clientID, string token, int userID, int orderID)
        {
            return Task.Run(() =>
            {
                return ApplyMethod(clientID, token, userID,
                    delegate ()
                    {
                        Dictionary<int, string> pickingZones = new Dictionary<int, string>();
                        var result = new WebServiceCallResult<Dictionary<int, string>>();

                        try
                        {
                            // A null wsResult throws on the ResultCode check that follows and is
                            // caught below. Only a null Value inside an Ok response gets its own
                            // message.
                            var wsResult = service.GetPickingZonesForOrder(orderID);

                            // This if/else chain maps result codes the same way the switch in
                            // GetPickingZones does, including the "Error:" prefix on the fixed
                            // messages.
                            if (wsResult.ResultCode == WebServiceResultCode.Ok)
                            {
                                if (wsResult.Value != null)
                                {
                                    foreach (string zone in wsResult.Value)
                                    {
                                        pickingZones.Add(pickingZones.Count, zone);
                                    }
                                    // An Ok response with an empty zone array yields an empty
                                    // dictionary, not an error.
                                    result.Value = pickingZones;
                                }
                                else
                                {
                                    result.ErrorMessage = "Error: Invalid service response.";
                                }
                            }
                            else if (wsResult.ResultCode == WebServiceResultCode.Error)
                            {
                                result.ErrorMessage = wsResult.ErrorMessage;
                            }
                            else if (wsResult.ResultCode == WebServiceResultCode.AuthenticationRequired)
                            {
                                result.ErrorMessage = "Error: Authentication is invalid or has expired.";
                            }
                            else
                            {
                                result.ErrorMessage = "Error: Invalid service response.";
                            }
                        }
                        catch (Exception ex)
                        {
                            result.Error = ex;
                        }
                        return result;
                    });

            });
        }

        /// <summary>
        /// Sends the picked quantities for an order and reports the outcome as text in
        /// result.Value, not in ErrorMessage. On success Value is the name of the Ok result code;
        /// on failure it is the text chosen by GetFailureMessage. The mapping into proxy types runs
        /// before ApplyMethod, so only the remote call holds the lock. The parameter order starts
        /// with userID, unlike the other methods.
        /// </summary>
        public Task<WebServiceCallResult<string>> SetOrderPicked(int userID, string clientID, string token, PickingDetail orderHeader, List<PickingLineDetail> orderLines)
        {
            return Task.Run(() =>
            {
                // The result is created outside ApplyMethod because the delegate below writes into
                // it and ApplyMethod's own return value is discarded.
                WebServiceCallResult<string> result = new WebServiceCallResult<string>();
                // The try covers both the mapping and the remote call. A null orderLines or
                // orderHeader therefore throws here and ends up in result.Error, with Value left
                // null.
                try
                {
                    // The proxy expects its own line type, so each common line is copied into a
                    // proxy line. The lines are sent as an array in the same order as orderLines.
                    List<PickingService.PickingLineDetail> lineDetailsList = new List<PickingService.PickingLineDetail>();

                    // Every field listed in the initializer is copied one to one. A field the
                    // common type has but this initializer omits is not sent to the server.
                    foreach (PickingLineDetail line in orderLines)
                    {
                        lineDetailsList.Add(new PickingService.PickingLineDetail()
                        {
                            InputPerId = line.InputPerId,
                            OrderId = line.OrderId,
                            OrderLineId = line.OrderLineId,
                            PickedPackIds = line.PickedPackIds,
                            ProductId = line.ProductId,
                            QuantityPicked = line.QuantityPicked,
                            QuantityTallyPicked = line.QuantityTallyPicked,
                            Substitution = line.Substitution,
                            CutToLength = line.CutToLength,
                            SpecialInstructions = line.SpecialInstructions,
                            BackOrderSpecialInstructions = line.BackOrderSpecialInstructions
                        });
                    }

                    // The header is built from the common PickingDetail one property at a time.
                    // Only these six properties reach the server.
                    PickingService.PickingDetail detailService = new PickingService.PickingDetail();
                    detailService.AllowBackOrder = orderHeader.AllowBackOrder;
                    detailService.BranchID = orderHeader.BranchID;
                    detailService.OrderId = orderHeader.OrderId;
                    detailService.PickingStartedTimestamp = orderHeader.PickingStartedTimestamp;
                    // The display placeholder "(None)" is sent as an empty string so the server
                    // receives no zone. Any other value, including null, passes through unchanged.
                    detailService.PickingZone = orderHeader.PickingZone == "(None)" ? string.Empty : orderHeader.PickingZone;
                    detailService.UserId = orderHeader.UserId;

                    // The generic argument object exists only to satisfy ApplyMethod's signature.
                    // The delegate's real output is the write into the outer result.
                    ApplyMethod<object>(clientID, token, userID,
                         delegate ()
                         {
                             var wsResult = service.SetOrderPicked(detailService, lineDetailsList.ToArray());

                             // Passing true makes GetFailureMessage return the raw server text for
                             // "Could not set order status:" failures. Result codes other than Ok
                             // and Error leave Value as an empty string.
                             result.Value = GetFailureMessage(wsResult, true);

                             return result.Value;
                         });
                }
                catch (Exception ex)
                {
                    result.Error = ex;
                }
                return result;
            });
        }

        /// <summary>
        /// Fetches one order or transfer by number and branch and maps it into an OrderHeader. Name
        /// and DocType depend on whether the record is a customer order or a branch transfer.
        /// </summary>
        public Task<WebServiceCallResult<OrderHeader>> GetOrderHeader(string clientID, string token, int userID, int branchID, int orderID, bool allowPickingOrdersWaitingForStock)
        {
            // These locals are captured by the delegate and filled only when one of the two
            // classification branches below matches. If neither matches, Name and DocType stay
            // empty.
            string documentName = "";
            string docType = "";

            return Task.Run(() =>
            {
                return ApplyMethod(clientID, token, userID,
                    delegate ()
                    {
                        // The header is created before the call but is assigned to result.Value
                        // only when the response carries an order. Every failure path leaves Value
                        // null.
                        OrderHeader ph = new OrderHeader();

                        WebServiceCallResult<OrderHeader> result = new WebServiceCallResult<OrderHeader>();

                        try
                        {
                            // Unlike the zone methods, this method checks for a null response
                            // explicitly and turns it into "Invalid service response." rather than
                            // an exception.
                            var wsResult = service.GetOrderByOrderNumber(orderID, branchID, allowPickingOrdersWaitingForStock);

                            // Check for null result
                            if (wsResult != null)
                            {
                                if (wsResult.ResultCode == WebServiceResultCode.Ok)
                                {
                                    if (wsResult.Value != null)
                                    {
                                        // A blank CustomerCode together with a ToBranchCode marks
                                        // a transfer: the destination branch name becomes Name and
                                        // DocType is "Branch:". Any non-blank CustomerCode marks a
                                        // customer order: the order's own Name is used and DocType
                                        // is "Customer:". For example, CustomerCode "" with
                                        // ToBranchCode "B2" gives "Branch:", while CustomerCode
                                        // "C1" gives "Customer:" whatever ToBranchCode holds.
                                        if (string.IsNullOrEmpty(wsResult.Value.CustomerCode) && !string.IsNullOrEmpty(wsResult.Value.ToBranchCode))
                                        {
                                            documentName = wsResult.Value.ToBranchName;
                                            docType = "Branch:";
                                        }
                                        else if (!string.IsNullOrEmpty(wsResult.Value.CustomerCode))
                                        {
                                            documentName = wsResult.Value.Name;
                                            docType = "Customer:";
                                        }
                                        // CustomerRef and the ToBranch fields are copied
                                        // regardless of the classification above. A customer order
                                        // therefore still carries any destination branch data the
                                        // server returned.
                                        ph.CustomerRef = wsResult.Value.CustomerRef;
                                        ph.CustomerCode = wsResult.Value.CustomerCode;
                                        ph.OrderNumber = wsResult.Value.OrderNumber;
                                        ph.DateRequired = wsResult.Value.DateRequired;
                                        // The sale type crosses from the proxy enum to the common
                                        // enum by name. The proxy value is turned into its name
                                        // and parsed into the common type, so a name the common
                                        // enum lacks throws ArgumentException, which the catch
                                        // stores in result.Error.
                                        ph.SaleType = (Enumerations.SaleType)Enum.Parse(typeof(Enumerations.SaleType), wsResult.Value.SaleType.ToString());
                                        ph.OrderStatus = wsResult.Value.OrderStatus;
                                        ph.OrderID = wsResult.Value.OrderId;
                                        ph.Name = documentName;
                                        ph.ToBranchID = wsResult.Value.ToBranchId;
                                        ph.ToBranchName = wsResult.Value.ToBranchName;
                                        ph.ToBranchCode = wsResult.Value.ToBranchCode;
                                        // This is the device's local time at the moment of
                                        // mapping. Fetching the same order twice therefore gives
                                        // two different start times.
                                        ph.DateTimePickStarted = DateTime.Now; // this is not available from the service

                                        ph.DocType = docType;

                                        result.Value = ph;
                                    }
                                    else
                                    {
                                        // An Ok response without a value is treated as "not found"
                                        // rather than as a malformed response.
                                        result.ErrorMessage = "Order / Transfer not found.";
                                    }
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.Error)
                                {
                                    result.ErrorMessage = wsResult.ErrorMessage;
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.AuthenticationRequired)
                                {
                                    result.ErrorMessage = "Authentication is invalid or has expired.";
                                }
                                else
                                {
                                    result.ErrorMessage = "Invalid service response.";
                                }
                            }
                            else
                            {
                                result.ErrorMessage = "Invalid service response.";
                            }
                        }
                        catch (Exception ex)
                        {
                            result.Error = ex;
                        }
                        return result;
                    });
            });
        }

        /// <summary>
        /// Lists orders for a picking zone, branch and date range. Each order is mapped into an
        /// OrderHeader using the same customer or transfer classification as GetOrderHeader.
        /// </summary>
        public Task<WebServiceCallResult<List<OrderHeader>>> SearchOrders(string clientID, string token, int userID, string pickingZone, int branchID, DateTime startDate, DateTime endDate, bool allowPickingOrdersWaitingForStock)
        {
            // These are declared outside the loop and captured by the delegate. Each order's Name
            // and DocType take whatever the two locals hold after that order's classification
            // checks.
            string documentName = "";
            string docType = "";

            return Task.Run(() =>
            {
                return ApplyMethod(clientID, token, userID,
                                            delegate ()
                                            {
                                                // A single list is collected over the whole loop and
                                                // handed to result.Value.
                                                List<OrderHeader> ph = new List<OrderHeader>();
    
                                                WebServiceCallResult<List<OrderHeader>> result = new WebServiceCallResult<List<OrderHeader>>();
    
                                                try
                                                {
                                                    // A null wsResult throws on the switch, and a null
                                                    // Value on Ok throws in the foreach. Both exceptions
                                                    // are caught and stored in result.Error.
                                                    var wsResult = service.SearchOrders(pickingZone, branchID, startDate, endDate, allowPickingOrdersWaitingForStock);
    
                                                    switch (wsResult.ResultCode)
                                                    {
                                                        case WebServiceResultCode.Ok:
                                                            foreach (Order order in wsResult.Value)
                                                            {                                                            
                                                                // This is the same rule as in GetOrderHeader: a
                                                                // blank customer code plus a destination branch code
                                                                // means a transfer, and any customer code means a
                                                                // customer order.
                                                                if (string.IsNullOrEmpty(order.CustomerCode) && !string.IsNullOrEmpty(order.ToBranchCode))
                                                                {
                                                                    documentName = order.ToBranchName;
                                                                    docType = "Branch:";
                                                                }
                                                                else if (!string.IsNullOrEmpty(order.CustomerCode))
                                                                {
                                                                    documentName = order.Name;
                                                                    docType = "Customer:";
                                                                }
    
                                                                // The money totals are converted to decimal with
                                                                // explicit casts from the proxy's numeric type.
                                                                // SaleType is mapped by enum name and throws on any
                                                                // name the common enum lacks, which drops the whole
                                                                // list into result.Error.
                                                                ph.Add(new OrderHeader
                                                                {
                                                                    OrderID = order.OrderId,
                                                                    OrderNumber = order.OrderNumber,
                                                                    InvoiceNumber = order.InvoiceNumber,
                                                                    OrderStatus = order.OrderStatus,
                                                                    OrderSubstatus = order.OrderSubstatus,
                                                                    JourneyId = order.JourneyId,
                                                                    CustomerRef = order.CustomerRef,
                                                                    JobRef = order.JobRef,
                                                                    DateTimeCreated = order.DateTimeCreated,
                                                                    DateRequired = order.DateRequired,
                                                                    TotalSellPrice = (decimal)order.TotalSellPrice,
                                                                    TotalVat = (decimal)order.TotalVat,
                                                                    TotalAmount = (decimal)order.TotalAmount,
                                                                    NoOfLines = order.NoOfLines,
                                                                    SalesRepName = order.SalesRepName,
                                                                    BranchID = order.BranchId,
                                                                    BranchName = order.BranchName,
                                                                    SaleType = (Enumerations.SaleType)Enum.Parse(typeof(Enumerations.SaleType), order.SaleType.ToString()),
                                                                    CustomerID = order.CustomerID,
                                                                    CustomerCode = order.CustomerCode,
                                                                    Name = documentName,
                                                                    ToBranchID = order.ToBranchId,
                                                                    ToBranchName = order.ToBranchName,
                                                                    ToBranchCode = order.ToBranchCode,
                                                                    DocType = docType
                                                                });
                                                                // Value is assigned inside the loop, so an Ok
                                                                // response with no orders leaves Value null with no
                                                                // ErrorMessage. A non-empty response ends with Value
                                                                // holding the full list.
                                                                result.Value = ph;
    
                                                            }
                                                            break;
                                                        case WebServiceResultCode.Error:
                                                            result.ErrorMessage = wsResult.ErrorMessage;
                                                            break;
                                                        case WebServiceResultCode.AuthenticationRequired:
                                                            result.ErrorMessage = "Authentication is invalid or has expired.";
                                                            break;
                                                        default:
                                                            result.ErrorMessage = "Invalid service response";
                                                            break;
                                                    }
    
                                                }
                                                catch (Exception ex)
                                                {
                                                    result.Error = ex;
                                                }
                                                return result;
                                            });
            });
        }

        /// <summary>
        /// Loads an order's lines and maps each one into the common OrderLine. OrderID is taken
        /// from the argument rather than from the line.
        /// </summary>
        public Task<WebServiceCallResult<List<OrderLine>>> GetOrderLines(string clientID, string token, int userID, int orderID)
        {
            return Task.Run(() =>
            {
                return ApplyMethod(clientID, token, userID,
                    delegate ()
                    {
                        WebServiceCallResult<List<OrderLine>> result = new WebServiceCallResult<List<OrderLine>>();

                        try
                        {
                            // The remote call sits inside ApplyMethod's lock, so a slow order with
                            // many lines holds up any other call on this client.
                            var wsResult = service.GetOrderLines(orderID);

                            if (wsResult != null)
                            {
                                if (wsResult.ResultCode == WebServiceResultCode.Ok)
                                {
                                    // The list is built fresh on each call, so an Ok response with
                                    // zero lines yields an empty list rather than null.
                                    var lines = new List<OrderLine>();

                                    // A null Value or null TallyLengths on an Ok response makes
                                    // the join or the loop throw, and the error lands in
                                    // result.Error.
                                    foreach (var line in wsResult.Value)
                                    {
                                        // TallyLengths is flattened into one comma-separated
                                        // string using the invariant culture, so lengths 2.4 and
                                        // 3.6 become "2.4,3.6" even on a device whose culture
                                        // writes "2,4". An empty length array gives an empty
                                        // string. PackSellingOptions is stored as its integer
                                        // value.
                                        lines.Add(new OrderLine
                                        {
                                            OrderID = orderID,
                                            OrderLineID = line.OrderLineId,
                                            LineNumber = line.LineNumber,
                                            ProductID = line.ProductId,
                                            ProductCode = line.ProductCode,
                                            Description = line.Description,
                                            BinLocation = line.BinLocation,
                                            PickingZone = line.PickingZone,
                                            Quantity = line.Quantity,
                                            QuantityTally = line.QuantityTally,
                                            TallyLengths = string.Join(",", line.TallyLengths.Select(l => l.ToString(CultureInfo.InvariantCulture))),
                                            InputPerID = line.InputPerId,
                                            InputPerCode = line.InputPerCode,
                                            StockPerCode = line.StockPerCode,
                                            StockActual = line.StockActual,
                                            StockControlByLength = line.StockControlByLength,
                                            ProductType = line.ProductType,
                                            ProductSubType = line.ProductSubType,
                                            LineStatus = line.OrderLineStatus,
                                            PackSellingOptions = (int)line.PackSellingOptions,
                                            BranchID = line.BranchID
                                        });
                                    }
                                    result.Value = lines;
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.Error)
                                {
                                    result.ErrorMessage = wsResult.ErrorMessage;
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.AuthenticationRequired)
                                {
                                    result.ErrorMessage = "Authentication is invalid or has expired.";
                                }
                                else
                                {
                                    result.ErrorMessage = "Invalid service response.";
                                }
                            }
                            else
                            {
                                result.ErrorMessage = "Invalid service response.";
                            }
                        }
                        catch (Exception ex)
                        {
                            result.Error = ex;
                        }
                        return result;

                });
            });
        }

        /// <summary>
        /// Loads the barcodes attached to an order's lines, one entry per barcode record. Order,
        /// line, product and barcode text are copied into the common type.
        /// </summary>
        public Task<WebServiceCallResult<List<OrderLineBarCode>>> GetOrderLineBarCodes(string clientID, string token, int userID, int orderID)
        {
            return Task.Run(() =>
            {
                return ApplyMethod(clientID, token, userID,
                    delegate ()
                    {
                        // Despite the capitalised name, this is an ordinary local. An Ok response
                        // with no records returns this list empty.
                        List<OrderLineBarCode> PickingBarcode = new List<OrderLineBarCode>();
                        WebServiceCallResult<List<OrderLineBarCode>> result = new WebServiceCallResult<List<OrderLineBarCode>>();

                        try
                        {
                            var wsResult = service.GetOrderLineBarcodes(orderID);

                            if (wsResult != null)
                            {
                                if (wsResult.ResultCode == WebServiceResultCode.Ok)
                                {
                                    // A null Value on Ok throws here and is stored in
                                    // result.Error. Several barcodes for one line arrive as
                                    // separate entries with the same OrderLineID.
                                    foreach (OrderLineBarcode line in wsResult.Value)
                                    {
                                        PickingBarcode.Add(new OrderLineBarCode
                                        {
                                            OrderID = line.OrderId,
                                            OrderLineID = line.OrderLineId,
                                            ProductID = line.ProductId,
                                            BarCode = line.Barcode
                                        });
                                    }
                                    result.Value = PickingBarcode;
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.Error)
                                {
                                    result.ErrorMessage = wsResult.ErrorMessage;
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.AuthenticationRequired)
                                {
                                    result.ErrorMessage = "Authentication is invalid or has expired.";
                                }
                                else
                                {
                                    result.ErrorMessage = "Invalid service response.";
                                }
                            }
                            else
                            {
                                result.ErrorMessage = "Invalid service response.";
                            }

                        }
                        catch (Exception ex)
                        {
                            result.Error = ex;
                        }
                        return result;

                });
            });
        }

        /// <summary>
        /// Returns an order's picking history per zone: who started picking each zone and when.
        /// There is one entry per record in the response, in the order received.
        /// </summary>
        public Task<WebServiceCallResult<List<OrderPickingHistory>>> GetOrderPickingHistory(string clientID, string token, int userID, int orderID)
        {
            return Task.Run(() =>
            {
                return ApplyMethod(clientID, token, userID,
                    delegate ()
                    {

                        List<OrderPickingHistory> ph = new List<OrderPickingHistory>();

                        WebServiceCallResult<List<OrderPickingHistory>> result = new WebServiceCallResult<List<OrderPickingHistory>>();

                        try
                        {
                            // A null response is checked below and reported as an invalid
                            // response. An exception from the call itself goes to result.Error.
                            var wsResult = service.GetOrderPickingHistory(orderID);

                            if (wsResult != null)
                            {
                                if (wsResult.ResultCode == WebServiceResultCode.Ok)
                                {
                                    // Each loop item is one history record despite its name. An
                                    // empty response gives an empty list, and a null Value throws
                                    // into result.Error.
                                    foreach (var zone in wsResult.Value)
                                    {
                                        ph.Add(new OrderPickingHistory
                                        {
                                            OrderId = zone.OrderId,
                                            PickingZone = zone.PickingZone,
                                            PickingStarted = zone.PickingStarted,
                                            DateTimePickingStarted = zone.DateTimePickingStarted,
                                            PickingStartedById = zone.PickingStartedById,
                                            PickingStartedByUserName = zone.PickingStartedByUserName,
                                            PickingStartedByName = zone.PickingStartedByName
                                        });
                                    }
                                    result.Value = ph;
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.Error)
                                {
                                    result.ErrorMessage = wsResult.ErrorMessage;
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.AuthenticationRequired)
                                {
                                    result.ErrorMessage = "Authentication is invalid or has expired.";
                                }
                                else
                                {
                                    result.ErrorMessage = "Invalid service response.";
                                }
                            }
                            else
                            {
                                result.ErrorMessage = "Invalid service response.";
                            }
                        }
                        catch (Exception ex)
                        {
                            result.Error = ex;
                        }
                        return result;
                    });
            });
        }
        /// <summary>
        /// Loads the packs available for an order's products and maps each one into a ProductPack.
        /// OrderId comes from the argument, and PackStatus is stored as its integer value.
        /// </summary>
        public Task<WebServiceCallResult<List<ProductPack>>> GetProductPacks(string clientID, string token, int userID, int orderID)
        {
            return Task.Run(() =>
            {
                return ApplyMethod(clientID, token, userID,
                    delegate ()
                    {
                        WebServiceCallResult<List<ProductPack>> result = new WebServiceCallResult<List<ProductPack>>();

                        try
                        {
                            // The argument is the order ID, so the server returns packs for the
                            // whole order rather than for a single product.
                            var wsResult = service.GetProductPacks(orderID);

                            if (wsResult != null)
                            {
                                if (wsResult.ResultCode == WebServiceResultCode.Ok)
                                {
                                    List<ProductPack> lstProdPack = new List<ProductPack>();
                                    foreach (var packs in wsResult.Value)
                                    {
                                        lstProdPack.Add(new ProductPack
                                        {
                                            OrderId = orderID,
                                            PackId = packs.PackId,
                                            ProductId = packs.ProductId,
                                            BranchId = packs.BranchId,
                                            BinLocation = packs.BinLocation,
                                            PackRef = packs.PackRef,
                                            PackStatus = (int)packs.PackStatus,
                                            Quantity = packs.Quantity,
                                            QuantityPerCode = packs.QuantityPerCode,
                                            QuantityTally = packs.QuantityTally
                                        });
                                    }
                                    // Only a non-empty list is assigned. An Ok response with no
                                    // packs leaves Value null and sets no ErrorMessage, so callers
                                    // see neither a value nor an error.
                                    if (lstProdPack.Count > 0)
                                    {
                                        result.Value = lstProdPack;
                                    }
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.Error)
                                {
                                    result.ErrorMessage = wsResult.ErrorMessage;
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.AuthenticationRequired)
                                {
                                    result.ErrorMessage = "Authentication is invalid or has expired.";
                                }
                                else
                                {
                                    result.ErrorMessage = "Invalid service response.";
                                }
                            }
                            else
                            {
                                result.ErrorMessage = "Invalid service response.";
                            }
                        }
                        catch (Exception ex)
                        {
                            result.Error = ex;
                        }
                        return result;
                    });
            });
        }

        /// <summary>
        /// Asks the server for a substitute product for an order and maps the returned line into an
        /// OrderLine. A null value on Ok is reported as the product not being found or not valid
        /// for substitution.
        /// </summary>
        public Task<WebServiceCallResult<OrderLine>> GetSubstitution(string clientID, string token, int userID, int orderID, string productID)
        {
            return Task.Run(() =>
            {
                return ApplyMethod(clientID, token, userID,
                    delegate ()
                    {
                        WebServiceCallResult<OrderLine> result = new WebServiceCallResult<OrderLine>();

                        try
                        {
                            // The product is passed as a string identifier, unlike the integer
                            // order ID.
                            var wsResult = service.GetSubstitution(orderID, productID);

                            if (wsResult != null)
                            {
                                if (wsResult.ResultCode == WebServiceResultCode.Ok)
                                {
                                    if (wsResult.Value != null)
                                    {
                                        // The mapping matches GetOrderLines except that
                                        // OrderLineID and LineStatus are not copied. Those two
                                        // keep the values a new OrderLine starts with.
                                        OrderLine orderLine = new OrderLine();
                                        orderLine.OrderID = orderID;
                                        orderLine.LineNumber = wsResult.Value.LineNumber;
                                        orderLine.ProductID = wsResult.Value.ProductId;
                                        orderLine.ProductCode = wsResult.Value.ProductCode;
                                        orderLine.Description = wsResult.Value.Description;
                                        orderLine.BinLocation = wsResult.Value.BinLocation;
                                        orderLine.PickingZone = wsResult.Value.PickingZone;
                                        orderLine.Quantity = wsResult.Value.Quantity;
                                        orderLine.QuantityTally = wsResult.Value.QuantityTally;
                                        // This is the same invariant-culture join as in
                                        // GetOrderLines. A null TallyLengths throws and ends up in
                                        // result.Error.
                                        orderLine.TallyLengths = string.Join(",", wsResult.Value.TallyLengths.Select(l => l.ToString(CultureInfo.InvariantCulture)));
                                        orderLine.InputPerID = wsResult.Value.InputPerId;
                                        orderLine.InputPerCode = wsResult.Value.InputPerCode;
                                        orderLine.StockPerCode = wsResult.Value.StockPerCode;
                                        orderLine.StockActual = wsResult.Value.StockActual;
                                        orderLine.StockControlByLength = wsResult.Value.StockControlByLength;
                                        orderLine.ProductType = wsResult.Value.ProductType;
                                        orderLine.ProductSubType = wsResult.Value.ProductSubType;
                                        orderLine.PackSellingOptions = (int)wsResult.Value.PackSellingOptions;
                                        orderLine.BranchID = wsResult.Value.BranchID;
                                        result.Value = orderLine;
                                    }
                                    else
                                    {
                                        result.ErrorMessage = "Product not found, or not valid for substitution.";
                                    }
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.Error)
                                {
                                    result.ErrorMessage = wsResult.ErrorMessage;
                                }
                                else if (wsResult.ResultCode == WebServiceResultCode.AuthenticationRequired)
                                {
                                    result.ErrorMessage = "Authentication is invalid or has expired.";
                                }
                                else
                                {
                                    // Unlike the other methods, an unknown code is named in the
                                    // message: the fixed text is followed by the enum member's
                                    // name.
                                    result.ErrorMessage = "Unexpected service response: WebServiceResultCode." + wsResult.ResultCode.ToString();
                                }
                            }
                            else
                            {
                                result.ErrorMessage = "Invalid service response.";
                            }
                        }
                        catch (Exception ex)
                        {
                            result.Error = ex;
                        }
                        return result;
                    });
            });
        }
        #endregion

        /// <summary>
        /// Turns a proxy result into the text SetOrderPicked stores in Value. Ok gives the Ok
        /// member's name, and an Error message is matched by prefix against known order-state
        /// failures. Unlisted prefixes go through WebServicesFactory.GetSQLRaisedError together
        /// with this client. Any other result code returns an empty string.
        /// </summary>
        [Obsolete("This method is obsolete and it will be removed in future versions")]
        private string GetFailureMessage(PickingService.WebServiceCallResult result, bool status)
        {
            string returntValue = "";
            // The Ok text is the enum member's name, so callers comparing Value against the Ok
            // member's ToString can detect success.
            if (result.ResultCode == WebServiceResultCode.Ok)
            {
                returntValue = PickingService.WebServiceResultCode.Ok.ToString();
            }
            else if (result.ResultCode == PickingService.WebServiceResultCode.Error)
            {
                // The checks run in this order and the first matching prefix wins. A message that
                // starts with a known prefix and carries more text is cut back to that prefix, so
                // "Order is not marked as picked yet. (id 5)" returns only "Order is not marked as
                // picked yet.".
                if (result.ErrorMessage.StartsWith("The specified order does not exist or has been deleted."))
                {
                    returntValue = "The specified order does not exist or has been deleted.";
                }
                else if (result.ErrorMessage.StartsWith("Order is not marked as picked yet."))
                {
                    returntValue = "Order is not marked as picked yet.";
                }
                else if (result.ErrorMessage.StartsWith("Order is already delivered/collected."))
                {
                    returntValue = "Order is already delivered/collected.";
                }
                else if (result.ErrorMessage.StartsWith("Order is already POD returned."))
                {
                    returntValue = "Order is already POD returned.";
                }
                else if (result.ErrorMessage.StartsWith("Could not set order status:"))
                {
                    // The status flag matters only for this prefix. SetOrderPicked passes true,
                    // which returns the server text unchanged; false runs a text replacement on it
                    // before returning.
                    if (!status)
                    {
                        returntValue = result.ErrorMessage.Replace("Could not set the order:", "An error occurred updating the status for this order.\r\n");
                    }
                    else
                    {
                        returntValue = result.ErrorMessage;
                    }
                }
                else
                {
                    // Messages with none of the known prefixes are passed along with this client
                    // instance. Whatever comes back is used unchanged as the Value text.
                    returntValue = WebServicesFactory.GetSQLRaisedError(this, result.ErrorMessage);
                }
            }
            return returntValue;
        }

        /// <summary>
        /// Reads the picking style setting for the authenticated client. Nothing beyond the
        /// identity arguments is sent.
        /// </summary>
        public Task<WebServiceCallResult<StandardPickingStyle>> GetPickingStyle(string clientID, string token, int userID)
        {
            return Task.Run(() =>
            {
                return ApplyMethod(clientID, token, userID,
                                            delegate ()
                                            {
                                                var result = new WebServiceCallResult<StandardPickingStyle>();

                                                try
                                                {
                                                    var wsResult = service.GetPickingStyle();

                                                    if (wsResult != null)
                                                    {
                                                        if (wsResult.ResultCode == WebServiceResultCode.Ok)
                                                        {
                                                            // The response value is assigned directly, with no
                                                            // field-by-field mapping, so the caller receives the
                                                            // same object the proxy returned.
                                                            result.Value = wsResult.Value;
                                                        }
                                                        else if (wsResult.ResultCode == WebServiceResultCode.Error)
                                                        {
                                                            result.ErrorMessage = wsResult.ErrorMessage;
                                                        }
                                                        else if (wsResult.ResultCode == PickingService.WebServiceResultCode.AuthenticationRequired)
                                                        {
                                                            result.ErrorMessage = "Authentication is invalid or has expired.";
                                                        }
                                                        else
                                                        {
                                                            result.ErrorMessage = "Invalid service response.";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        result.ErrorMessage = "Invalid service response.";
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    result.Error = ex;
                                                }
                                                return result;
                                            });
            });
        }
        /// <summary>
        /// The parameterless callback type used by ApplyMethod. Its return value becomes
        /// ApplyMethod's result, which in turn becomes the result of the task that wraps it.
        /// </summary>
        private delegate T RemoteMethodBody<T>();

    }

}
