/*
 * Holds one delivery journey's header row, stored through SQLite.Net attributes, where [Ignore]
 * properties stay in memory only, along with its journey lines, drop products, raw stops and
 * branches, and turns the lines into ordered display stops. FormatJourneyStops groups
 * JourneyDetails by JourneyStopID and builds one MobileJourneyStop per group: stop number,
 * customer or supplier name, address, coordinates, timings, collection and drop counts, and
 * transactions. Stop numbers come from GetStopNumbersFromDropLines, which walks the lines in drop
 * order and gives each unnumbered line, and every line sharing its stop key, the next number.
 * RebuildRawStops, GetReturnToBranchStop and GetTrip add a final return-to-branch stop that
 * carries the header branch's address from AvailableBranches. RawStops, JourneyDetails,
 * JourneyDropProducts and AvailableBranches are used without null checks in most paths, so set
 * them before calling FormatJourneyStops.
 */
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.Util;


using SQLite.Net.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Brironix.VelroDex.Common.Objects
{
    public class MobileJourneyHeader
    {
        /// <summary>
        /// When BranchName equals this marker, GetReturnToBranchStop produces no return-to-branch
        /// stop.
        /// </summary>
        const string MULTIPLE = "(Multiple)";
        public MobileJourneyHeader()
        {
        }

        /// <summary>
        /// JourneyID is the SQLite primary key for the stored header row.
        /// </summary>
        [PrimaryKey]
        public int JourneyID { get; set; }
        public int JourneyNumber { get; set; }
        public string Reference { get; set; }
        /// <summary>
        /// Raw numeric status; GetJourneyStatusName maps it onto JourneyStatusType.
        /// </summary>
        public byte Status { get; set; }
        public DateTime JourneyDate { get; set; }
        public int? BranchID { get; set; }
        public int? VehicleID { get; set; }
        public string VehicleName { get; set; }
        public int? VehicleTypeID { get; set; }
        public string VehicleTypeName { get; set; }
        public int? DriverID { get; set; }
        public string DriverName { get; set; }
        public string VehicleDetails { get; set; }
        public DateTime PlannedStartDateTime { get; set; }
        public DateTime PlannedFinishDateTime { get; set; }
        public DateTime? DateTimeStarted { get; set; }
        public decimal? StartMileage { get; set; }
        public DateTime? DateTimeFinished { get; set; }
        public decimal? FinishMileage { get; set; }
        public decimal? TransportCost { get; set; }
        public int? ApplyTransportCostTo { get; set; }
        public int? AdditionalCostChargeID { get; set; }
        public int? SupplierID { get; set; }
        public string Notes { get; set; }
        public decimal TotalWeight { get; set; }
        public decimal TotalVolume { get; set; }
        public int NoOfPacks { get; set; }
        public int NoOfDrops { get; set; }
        public int NoOfCollections { get; set; }
        /// <summary>
        /// NoOfStops is a stored count. CountStops is worked out from JourneyStops, which stays
        /// null until FormatJourneyStops runs, so reading CountStops before then throws.
        /// </summary>
        public int NoOfStops { get; set; }
        public int CountStops => this.JourneyStops.ToList().Count();
        public decimal MaximumWidth { get; set; }
        public decimal MaximumLength { get; set; }
        public DateTime? CutOffDateTime { get; set; }
        public int? DeliveryAreaID { get; set; }
        public int? LastModifiedByID { get; set; }
        public bool MarkedAsFull { get; set; }
        public int? TruckVehicleID { get; set; }
        public int? TrailerVehicleID { get; set; }
        public int? JourneyForwardPlanningID { get; set; }
        public bool OptimizeRoutes { get; set; }
        public bool Deleted { get; set; }
        public string BranchName { get; set; }
        public decimal VehicleMaxWeight { get; set; }
        public decimal VehicleMaxVolume { get; set; }
        public decimal TrailerMaxWeight { get; set; }
        public decimal TrailerMaxVolume { get; set; }
        public string CollectionNaming { get; set; }
        public bool DefaultSystemToImperial { get; set; }

        /// <summary>
        /// Unit-of-measure settings are held in memory only and are not stored with the header.
        /// </summary>
        [Ignore]
        public Per WeightPer { get; set; }
        [Ignore]
        public Per VolumePer { get; set; }
        [Ignore]
        public Per LengthPer { get; set; }
        public int WeightDecimalPlaces { get; set; }

        /// <summary>
        /// One line per document on the journey. Lines that share a JourneyStopID form one display
        /// stop.
        /// </summary>
        [Ignore]
        public IEnumerable<MobileJourneyLine> JourneyDetails { get; set; }
        /// <summary>
        /// Product rows linked to journey lines by JourneyLineID. The first row for a line decides
        /// that line's DocumentType, its transaction products and its document number.
        /// </summary>
        [Ignore]
        public IEnumerable<MobileJourneyProduct> JourneyDropProducts { get; set; }

        /// <summary>
        /// Rebuilds JourneyStops from JourneyDetails, JourneyDropProducts and RawStops. Each call
        /// replaces the previous result. With no details, JourneyStops becomes an empty sequence
        /// rather than null.
        /// </summary>
        public void FormatJourneyStops()
        {
            List<MobileJourneyStop> journeyStops = new List<MobileJourneyStop>();
            // Takes the JourneyStopID of the first raw stop flagged ReturnToBranch. Lines on that
            // stop are filtered out below so the branch return never shows as a customer stop. If
            // no raw stop is flagged, no line is excluded.
            var returnToBranchID = this.RawStops.FirstOrDefault(s => s.ReturnToBranch == true)?.JourneyStopID;

            if (this.JourneyDetails?.Any() == true)
            {
                var journeyLinesToDisplay = this.JourneyDetails.Where(r => r.JourneyStopID != returnToBranchID).GroupBy(g => g.JourneyStopID);
                // When no line has an EstimatedArrival, every stop shows PlannedFinishDateTime as
                // its estimate instead of a per-stop time.
                var noDriveTime = this.JourneyDetails.All(w => !w.EstimatedArrival.HasValue);

                foreach (var journeyLine in journeyLinesToDisplay)
                {
                    // Each group comes from GroupBy and is never empty. Its first line supplies
                    // the stop-level fields: name, address, coordinates and times.
                    var journeyDetail = journeyLine.FirstOrDefault();
                    var mobileJourneyStop = new MobileJourneyStop();
                    // Each call renumbers every journey line, so this runs once per stop group and
                    // overwrites StopNumber on all lines each time.
                    mobileJourneyStop.StopNumber = GetStopNumberFromLine(this.JourneyDetails, JourneyDropProducts, journeyDetail);
                    // NoOfDocs counts the documents at the stop, for example 3 for a group of
                    // three lines.
                    mobileJourneyStop.NoOfDocs = journeyLine.Count();
                    mobileJourneyStop.Customer = GetCustomerSupplierToBranchName(journeyDetail);
                    mobileJourneyStop.City = journeyDetail.CustomerDeliveryCity;
                    mobileJourneyStop.Address = GetAddress(journeyDetail);
                    // Coordinates come from the first non-null source in this order: delivery
                    // address, credit note address, delivery note address, collection address.
                    // Latitude below uses the same order.
                    mobileJourneyStop.Longitude = journeyDetail.DeliveryAddressLongitude ?? journeyDetail.CreditNoteAddressLongitude ?? journeyDetail.DeliveryNoteDeliveryAddressLongitude ?? journeyDetail.CollectionAddressLongitude;
                    mobileJourneyStop.Latitude = journeyDetail.DeliveryAddressLatitude ?? journeyDetail.CreditNoteAddressLatitude ?? journeyDetail.DeliveryNoteDeliveryAddressLatitude ?? journeyDetail.CollectionAddressLatitude;
                    mobileJourneyStop.DriveTime = journeyDetail.DriveTime;
                    mobileJourneyStop.UnloadTime = journeyDetail.UnloadTime;
                    mobileJourneyStop.DelayTime = journeyDetail.DelayTime;
                    mobileJourneyStop.EstimatedArrivalTime = noDriveTime ? this.PlannedFinishDateTime : journeyDetail.EstimatedArrival;
                    mobileJourneyStop.ActualArrivalTime = journeyDetail.ActualArrival;
                    mobileJourneyStop.ActualDepartureTime = journeyDetail.ActualDeparture;
                    // The group is already keyed by JourneyStopID, so the stop filter matches
                    // every line and only DropIsCollection splits the counts. A group of three
                    // lines with one collection gives NoOfCollections 1 and NoOfDrops 2.
                    mobileJourneyStop.NoOfCollections = journeyLine?.Where(w => w.JourneyStopID == journeyDetail.JourneyStopID && w.DropIsCollection == true)?.Count() ?? 0;
                    mobileJourneyStop.NoOfDrops = journeyLine?.Where(w => w.JourneyStopID == journeyDetail.JourneyStopID && w.DropIsCollection == false)?.Count() ?? 0;
                    mobileJourneyStop.Transactions = GetTransactionsFromJourneyDetails(journeyLine.ToList());
                    mobileJourneyStop.JourneyID = journeyDetail.JourneyID;
                    mobileJourneyStop.JourneyStopID = journeyDetail.JourneyStopID;
                    // NewStopNumber and Send come from the raw stop with the same JourneyStopID.
                    // With no match they default to -1 and true.
                    mobileJourneyStop.NewStopNumber = this.RawStops?.FirstOrDefault(s => s.JourneyStopID == journeyDetail.JourneyStopID)?.NewStopNumber ?? -1;
                    mobileJourneyStop.Send = this.RawStops?.FirstOrDefault(s => s.JourneyStopID == journeyDetail.JourneyStopID)?.Send ?? true;

                    journeyStops.Add(mobileJourneyStop);
                }

            }

            // OrderBy is deferred, so JourneyStops sorts the list by DisplayStopNumber again each
            // time it is enumerated.
            this.JourneyStops = journeyStops.OrderBy(s => s.DisplayStopNumber);
        }

        /// <summary>
        /// If any line still has JourneyStopID 0, numbering falls back to the line's own
        /// StopNumber, or 1 for a null line. Otherwise the whole journey is renumbered and the
        /// number given to the first line on the same stop is returned.
        /// </summary>
        int GetStopNumberFromLine(IEnumerable<MobileJourneyLine> mobileJourneyLines, IEnumerable<MobileJourneyProduct> mobileJourneyProducts, MobileJourneyLine currentJourneyLine)
        {
            if (mobileJourneyLines.Where(w => w.JourneyStopID == 0).Any())
            {
                return currentJourneyLine?.StopNumber ?? 1;
            }

            return this.GetStopNumbersFromDropLines(mobileJourneyLines, mobileJourneyProducts)?.Where(w => w.JourneyStopID == currentJourneyLine.JourneyStopID)?.Select(s=> s.StopNumber)?.FirstOrDefault() ?? currentJourneyLine.StopNumber;

        }

        /// <summary>
        /// Assigns stop numbers to lines, starting from 1, in DropNumber order. Worked example:
        /// drop 1 at address X, drop 2 at Y, drop 3 at X. Drop 1 claims drops 1 and 3 as stop 1.
        /// Drop 2 becomes stop 2. Drop 3 is already numbered, matches nothing, and idx stays at 2.
        /// The result lists each numbered line once, grouped by stop.
        /// </summary>
        public IEnumerable<MobileJourneyLine> GetStopNumbersFromDropLines(IEnumerable<MobileJourneyLine> mobileJourneyLines, IEnumerable<MobileJourneyProduct> mobileJourneyProducts)
        {
            int idx = 0;
            List<MobileJourneyLine> mobileJourneyStops = new List<MobileJourneyLine>();

            var orderedJourneyList = mobileJourneyLines.OrderBy(l => l.DropNumber).ToList();
            // Every StopNumber is reset to 0 first, because the match queries below only claim
            // lines still at 0. Earlier numbers must not block this pass.
            orderedJourneyList.ForEach(f => { f.StopNumber = 0; });

            foreach (var line in orderedJourneyList)
            {
                var documentType = line.GetDocumentType(mobileJourneyProducts);

                List<MobileJourneyLine> mobileLinesByAddress = new List<MobileJourneyLine>();
                if (documentType.IsAGroupByAddressType())
                {
                    // For document types grouped by address, every unnumbered line of such a type
                    // whose final address string is exactly equal (ordinal compare) joins this
                    // line's stop.
                    mobileLinesByAddress = mobileJourneyLines.Where(w => w.StopNumber == 0 && w.GetDocumentType(mobileJourneyProducts).IsAGroupByAddressType() == true && string.Compare(w.GetFinalAddress(w.GetDocumentType(mobileJourneyProducts)), line.GetFinalAddress(documentType)) == 0).ToList();
                }
                else
                {
                    // Document types other than the four cases below match nothing. Such lines
                    // keep StopNumber 0 and are left out of the returned list.
                    switch (documentType)
                    {
                        case DocumentTypes.StockTransfer:

                            // A delivered stock transfer is grouped by destination branch
                            // (ToBranchID). Any other sale type is grouped by source branch
                            // (BranchID).
                            if (line.GetSaleType() == SaleType.Delivered)
                            {
                                mobileLinesByAddress = mobileJourneyLines.Where(w => w.StopNumber == 0 && w.ToBranchID == line.ToBranchID && w.GetDocumentType(mobileJourneyProducts) == DocumentTypes.StockTransfer).ToList();
                            }
                            else
                                mobileLinesByAddress = mobileJourneyLines.Where(w => w.StopNumber == 0 && w.BranchID == line.BranchID && w.GetDocumentType(mobileJourneyProducts) == DocumentTypes.StockTransfer).ToList();
                            break;
                        case DocumentTypes.PurchaseOrder:
                            // Purchase order lines are grouped by supplier, works orders by works
                            // order number, and process headers by process header ID.
                            mobileLinesByAddress = mobileJourneyLines.Where(w => w.StopNumber == 0 && w.PurchaseOrderSupplierID == line.PurchaseOrderSupplierID).ToList();
                            break;
                        case DocumentTypes.WorksOrder:
                            mobileLinesByAddress = mobileJourneyLines.Where(w => w.StopNumber == 0 && w.WorksOrderNumber == line.WorksOrderNumber).ToList();
                            break;
                        case DocumentTypes.WorksOrderProcessHeader:
                            mobileLinesByAddress = mobileJourneyLines.Where(w => w.StopNumber == 0 && w.WorksOrderProcessHeaderID == line.WorksOrderProcessHeaderID).ToList();
                            break;
                    }
                }
                // Every matched line gets the next number. idx advances only when something
                // matched, so already-numbered lines use up no number.
                mobileLinesByAddress.ForEach(f => { f.StopNumber = idx + 1; });
                if (mobileLinesByAddress.Any()) ++idx;


                mobileJourneyStops.AddRange(mobileLinesByAddress);
            }
            return mobileJourneyStops;
        }

        /// <summary>
        /// Only FormatJourneyStops assigns this, so it is null until that method has run.
        /// </summary>
        [Ignore]
        public IEnumerable<MobileJourneyStop> JourneyStops { get; private set; }
        /// <summary>
        /// Stops as stored. They supply NewStopNumber, Send and DBStopNumber, and may include the
        /// stop flagged ReturnToBranch.
        /// </summary>
        [Ignore]
        public IEnumerable<MobileJourneyStop> RawStops { get; set; }
        /// <summary>
        /// Branch records used to look up branch addresses for works order, stock transfer and
        /// return-to-branch stops.
        /// </summary>
        [Ignore]
        public IEnumerable<Branch> AvailableBranches { get; set; }

        /// <summary>
        /// Label copied onto external-document transactions as ExternalTransactionTypeName.
        /// </summary>
        [Ignore]
        public string ExtermalDocumentName { get; set; }

        /// <summary>
        /// When there are fewer raw stops than display stops, RawStops is replaced with the display
        /// stops plus a new return-to-branch stop. With 4 display stops and 2 raw stops, RawStops
        /// becomes 5 entries, and the last has StopNumber 5. JourneyStops must already be set, or
        /// Count throws.
        /// </summary>
        public void RebuildRawStops()
        {
            var countRawStops = this.RawStops.Count();
            var countJourneyStops = this.JourneyStops.Count();

            if (countRawStops < countJourneyStops)
            {
                if (!this.JourneyStops.Any())
                {
                    this.FormatJourneyStops();
                }

                var journeyStops = this.JourneyStops.ToList();
                var returnToBranchStop = this.GetNewReturnToBranch();
                journeyStops.Add(returnToBranchStop);
                this.RawStops = journeyStops;
            }
        }

        /// <summary>
        /// Builds the return stop numbered one past the display stops. AddBranchAddress returns
        /// null when the header BranchID is not in AvailableBranches.
        /// </summary>
        MobileJourneyStop GetNewReturnToBranch()
        {
            return AddBranchAddress(new MobileJourneyStop()
            {
                StopNumber = this.JourneyStops.Count() + 1,
                JourneyID = this.JourneyID,
                ReturnToBranch = true
            });
        }

        /// <summary>
        /// Enum.Parse accepts the decimal string of the byte, so the Status value picks the
        /// JourneyStatusType member with that underlying value. GetDescription then supplies the
        /// display text.
        /// </summary>
        public string GetJourneyStatusName()
        {
            return ((JourneyStatusType)Enum.Parse(typeof(JourneyStatusType), this.Status.ToString())).GetDescription();
        }

        /// <summary>
        /// Returns the first drop product for the journey line, or null when there is none.
        /// </summary>
        MobileJourneyProduct GetJourneyProductByJourneyLineID(int journeyLineID)
        {
            var res = JourneyDropProducts.Where(w => w.JourneyLineID == journeyLineID);
            if (res == null) return null;

            return res.FirstOrDefault();
        }

        /// <summary>
        /// Builds a one-line address for a journey line. The document type comes from its first
        /// drop product. When the line has no product, the null DocumentType makes .Value throw
        /// InvalidOperationException, and the type is inferred from the line's document numbers
        /// instead.
        /// </summary>
        string GetAddress(MobileJourneyLine mobileJourneyLine)
        {
            DocumentTypes documentType = 0;
            string address = string.Empty, city = string.Empty, county = string.Empty, postCode = string.Empty;

            try
            {
                documentType = (DocumentTypes)(GetJourneyProductByJourneyLineID(mobileJourneyLine.JourneyLineID)?.DocumentType).Value;
            }
            catch (InvalidOperationException)
            {
                // The inference checks numbers in this fixed order: sales order, credit note,
                // customer return, picking note, purchase order, supplier return, works order,
                // then process header ID. The first populated one decides the type.
                if (string.IsNullOrWhiteSpace(mobileJourneyLine.OrderNumber?.ToString()))
                    if (string.IsNullOrWhiteSpace(mobileJourneyLine.CreditNoteNumber?.ToString()))
                        if (string.IsNullOrWhiteSpace(mobileJourneyLine.CustomerReturnNumber?.ToString()))
                            if (string.IsNullOrWhiteSpace(mobileJourneyLine.PickingNoteNumber?.ToString()))
                                if (string.IsNullOrWhiteSpace(mobileJourneyLine.PurchaseOrderNumber?.ToString()))
                                    if (string.IsNullOrWhiteSpace(mobileJourneyLine.SupplierReturnNumber.ToString()))
                                        if (string.IsNullOrWhiteSpace(mobileJourneyLine.WorksOrderNumber?.ToString()))
                                            if (mobileJourneyLine.WorksOrderProcessHeaderID == null)
                                            {
                                                // A line with no product and none of these numbers
                                                // throws here, which ends FormatJourneyStops with
                                                // NotImplementedException.
                                                throw new NotImplementedException();
                                            }
                                            else
                                                documentType = DocumentTypes.WorksOrderProcessHeader;
                                        else
                                            documentType = DocumentTypes.WorksOrder;
                                    else
                                        documentType = DocumentTypes.SupplierReturn;
                                else
                                    documentType = DocumentTypes.PurchaseOrder;
                            else
                                documentType = DocumentTypes.PickingNote;
                        else
                            documentType = DocumentTypes.CustomerReturn;
                    else
                        documentType = DocumentTypes.CreditNote;
                else
                    documentType = DocumentTypes.SalesOrder;
            }

            switch (documentType)
            {
                case DocumentTypes.SalesOrder:
                case DocumentTypes.ExternalDocument:
                    // Some document types supply a single address field only, so their city,
                    // county and postcode stay empty.
                    address = mobileJourneyLine.DeliveryAddress;
                    break;
                case DocumentTypes.PickingNote:
                    address = mobileJourneyLine.CustomerDeliveryAddress1;
                    city = mobileJourneyLine.CustomerDeliveryCity;
                    county = mobileJourneyLine.CustomerDeliveryCounty;
                    postCode = mobileJourneyLine.CustomerDeliveryPostCode;
                    break;
                case DocumentTypes.CreditNote:
                    address = mobileJourneyLine.CreditNoteAddress;
                    break;
                case DocumentTypes.CustomerReturn:
                    address = mobileJourneyLine.CollectionAddress;
                    break;
                case DocumentTypes.PurchaseOrder:
                    address = mobileJourneyLine.PurchaseOrderAddress;
                    break;
                case DocumentTypes.SupplierReturn:
                    address = mobileJourneyLine.SupplierReturnAddress1;
                    city = mobileJourneyLine.SupplierReturnCity;
                    county = mobileJourneyLine.SupplierReturnCounty;
                    break;
                case DocumentTypes.StockTransfer:
                case DocumentTypes.WorksOrder:
                    // Works order and stock transfer stops use a branch address:
                    // WorksOrderBranchID when it is non-zero, otherwise ToBranchID. A branch
                    // missing from AvailableBranches leaves every part null, and each null becomes
                    // blank below.
                    var branchID = mobileJourneyLine.WorksOrderBranchID.GetValueOrDefault() != 0 ? mobileJourneyLine.WorksOrderBranchID.GetValueOrDefault() : mobileJourneyLine.ToBranchID.GetValueOrDefault();
                    var toBranch = AvailableBranches.Where(b => b.BranchID == branchID);
                    var branchAddress = toBranch?.FirstOrDefault()?.BranchAddress;
                    address = branchAddress?.Address1;
                    city = branchAddress?.City;
                    county = branchAddress?.County;
                    postCode = branchAddress?.PostCode;
                    break;
                case DocumentTypes.DeliveryNote:
                    address = mobileJourneyLine.DeliveryAddress;
                    city = mobileJourneyLine.DeliveryNoteDeliveryCity;
                    break;
                case DocumentTypes.WorksOrderProcessHeader:
                    address = mobileJourneyLine.SupplierAddress;
                    city = mobileJourneyLine.SupplierAddressCity;
                    county = mobileJourneyLine.SupplierAddressCounty;
                    documentType = DocumentTypes.WorksOrderProcessHeader;
                    break;
                // Any document type not listed above throws NotImplementedException.
                default:
                    throw new NotImplementedException();
            }
            // Each optional part is preceded by ", " when it has text and by a single space when
            // it is empty. Example: address "A1", city "Town", no county, postcode "PC1" gives
            // "A1, Town , PC1 ".
            string cSeparator = string.IsNullOrEmpty(city) ? " " : ", ";
            string cCounty = string.IsNullOrEmpty(county) ? " " : ", ";
            string cPostcode = string.IsNullOrEmpty(postCode) ? " " : ", ";

            return (address ?? string.Empty) + cSeparator + (city ?? string.Empty) + cCounty + (county ?? string.Empty) + cPostcode + (postCode ?? string.Empty) + " ";
        }

        /// <summary>
        /// Picks the customer, supplier or branch name to show for a stop. It uses the same
        /// product-or-inference rule as GetAddress, but before throwing it tries one more fallback:
        /// a line with an ExternalDocumentNumber is treated as an external document.
        /// </summary>
        string GetCustomerSupplierToBranchName(MobileJourneyLine mobileJourneyLine)
        {
            DocumentTypes documentType = 0;

            try
            {
                documentType = (DocumentTypes)(GetJourneyProductByJourneyLineID(mobileJourneyLine.JourneyLineID)?.DocumentType).Value;
            }
            catch (InvalidOperationException)
            {
                if (string.IsNullOrWhiteSpace(mobileJourneyLine.OrderNumber?.ToString()))
                    if (string.IsNullOrWhiteSpace(mobileJourneyLine.CreditNoteNumber?.ToString()))
                        if (string.IsNullOrWhiteSpace(mobileJourneyLine.CustomerReturnNumber?.ToString()))
                            if (string.IsNullOrWhiteSpace(mobileJourneyLine.PickingNoteNumber?.ToString()))
                                if (string.IsNullOrWhiteSpace(mobileJourneyLine.PurchaseOrderNumber?.ToString()))
                                    if (string.IsNullOrWhiteSpace(mobileJourneyLine.SupplierReturnNumber?.ToString()))
                                        if (string.IsNullOrWhiteSpace(mobileJourneyLine.WorksOrderNumber?.ToString()))
                                            if (mobileJourneyLine.WorksOrderProcessHeaderID == null)
                                            {
                                                if (string.IsNullOrEmpty(mobileJourneyLine.ExternalDocumentNumber))
                                                {
                                                    throw new NotImplementedException();
                                                }
                                                else
                                                    documentType = DocumentTypes.ExternalDocument;
                                            }
                                            else
                                                documentType = DocumentTypes.WorksOrderProcessHeader;
                                        else
                                            documentType = DocumentTypes.WorksOrder;
                                    else
                                        documentType = DocumentTypes.SupplierReturn;
                                else
                                    documentType = DocumentTypes.PurchaseOrder;
                            else
                                documentType = DocumentTypes.PickingNote;
                        else
                            documentType = DocumentTypes.CustomerReturn;
                    else
                        documentType = DocumentTypes.CreditNote;
                else
                    documentType = DocumentTypes.SalesOrder;
            }

            // Sales orders, picking notes, delivery notes and external documents all show the
            // customer name. Other types use their own name field.
            switch (documentType)
            {
                case DocumentTypes.SalesOrder:
                case DocumentTypes.PickingNote:
                case DocumentTypes.DeliveryNote:
                case DocumentTypes.ExternalDocument:
                    return mobileJourneyLine.CustomerName;
                case DocumentTypes.CreditNote:
                    return mobileJourneyLine.CreditNoteCustomerName;
                case DocumentTypes.CustomerReturn:
                    return mobileJourneyLine.CustomerReturnCustomerName;
                case DocumentTypes.PurchaseOrder:
                    return mobileJourneyLine.PurchaseOrderSupplierName;
                case DocumentTypes.SupplierReturn:
                    return mobileJourneyLine.SupplierReturnSupplierName;
                case DocumentTypes.WorksOrder:
                    return mobileJourneyLine.WorksOrderBranchName;
                case DocumentTypes.StockTransfer:
                    return mobileJourneyLine.ToBranchName;
                case DocumentTypes.WorksOrderProcessHeader:
                    return mobileJourneyLine.WorksOrderProcessSupplierName;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Produces one transaction per line in the stop group, in the group's order.
        /// </summary>
        IEnumerable<MobileJourneyStopTransaction> GetTransactionsFromJourneyDetails(IEnumerable<MobileJourneyLine> mobileJourneyLines)
        {
            List<MobileJourneyStopTransaction> transactions = new List<MobileJourneyStopTransaction>();

            transactions.AddRange(mobileJourneyLines.Select(s => CreateJourneyStopFromJourneyLine(s)));

            return transactions;
        }

        /// <summary>
        /// Builds one transaction for a journey line. A line with a drop product gets a typed empty
        /// transaction. A line without one gets a bare transaction, and its type and number are
        /// then inferred from the line.
        /// </summary>
        MobileJourneyStopTransaction CreateJourneyStopFromJourneyLine(MobileJourneyLine line)
        {
            var journeyProducts = GetJourneyProductByJourneyLineID(line.JourneyLineID);

            var transaction = journeyProducts != null ? line.CreateEmptyJourneyStopTransaction((DocumentTypes)journeyProducts.DocumentType) : new MobileJourneyStopTransaction();
            // Products are matched on the JourneyLineID the transaction carries, not directly on
            // the line passed in.
            transaction.Products = GetProductsFromJourneyDetails(transaction);
            if (transaction.Products.Any())
            {
                // The first drop product supplies the type and the number. A non-empty
                // ExternalDocumentNumber is used in preference to the numeric DocumentNumber.
                var document = JourneyDropProducts.Where(w => w.JourneyLineID == line.JourneyLineID)?.Select(s => new { DocumentType = s.DocumentType, DocumentNumber = string.IsNullOrEmpty(s.ExternalDocumentNumber) ? s.DocumentNumber.ToString() : s.ExternalDocumentNumber })?.FirstOrDefault();
                transaction.JourneyID = line.JourneyID;
                transaction.TransactionType = ((DocumentTypes)document.DocumentType).GetDescription();
                transaction.ExternalTransactionTypeName = ExtermalDocumentName;
                transaction.DocumentNumber = document.DocumentNumber;
            }

            else
            {
                MapTransactionDocument(transaction, line);
            }
            return transaction;
        }

        /// <summary>
        /// Takes the first document number greater than zero, checked in this order: credit note,
        /// delivery note, picking note, purchase order, supplier return, works order, then process
        /// works order. Next comes a non-empty external number, and otherwise the sales order
        /// number. A null number compares false with &gt; 0, so it counts as absent. Example:
        /// CreditNoteNumber 0 and PickingNoteNumber 57 give a picking note transaction numbered
        /// "57".
        /// </summary>
        void MapTransactionDocument(MobileJourneyStopTransaction transaction, MobileJourneyLine line)
        {
            if (line.CreditNoteNumber > 0)
            {
                transaction.TransactionType = DocumentTypes.CreditNote.GetDescription();
                transaction.DocumentNumber = line.CreditNoteNumber.ToString();
            }
            else if (line.DeliveryNoteNumber > 0)
            {
                transaction.TransactionType = DocumentTypes.DeliveryNote.GetDescription();
                transaction.DocumentNumber = line.DeliveryNoteNumber.ToString();
            }
            else if (line.PickingNoteNumber > 0)
            {
                transaction.TransactionType = DocumentTypes.PickingNote.GetDescription();
                transaction.DocumentNumber = line.PickingNoteNumber.ToString();
            }
            else if (line.PurchaseOrderNumber > 0)
            {
                transaction.TransactionType = DocumentTypes.PurchaseOrder.GetDescription();
                transaction.DocumentNumber = line.PurchaseOrderNumber.ToString();
            }
            else if (line.SupplierReturnNumber > 0)
            {
                transaction.TransactionType = DocumentTypes.SupplierReturn.GetDescription();
                transaction.DocumentNumber = line.SupplierReturnNumber.ToString();
            }
            else if (line.WorksOrderNumber > 0)
            {
                transaction.TransactionType = DocumentTypes.WorksOrder.GetDescription();
                transaction.DocumentNumber = line.WorksOrderNumber.ToString();
            }
            else if (line.WorksOrderProcessWorksOrderNumber > 0)
            {
                transaction.TransactionType = DocumentTypes.WorksOrderProcessHeader.GetDescription();
                transaction.DocumentNumber = line.WorksOrderProcessWorksOrderNumber.ToString();
            }

            else if (!string.IsNullOrEmpty(line.ExternalDocumentNumber))
            {
                transaction.TransactionType = DocumentTypes.ExternalDocument.GetDescription();
                transaction.ExternalTransactionTypeName = ExtermalDocumentName;
                transaction.DocumentNumber = line.ExternalDocumentNumber;
            }
            else
            {
                transaction.TransactionType = DocumentTypes.SalesOrder.GetDescription();
                transaction.DocumentNumber = line.OrderNumber.ToString();
            }
            transaction.JourneyID = line.JourneyID;
        }

        /// <summary>
        /// Copies each drop product for the transaction's JourneyLineID into a display row.
        /// Quantity is formatted with "N", which uses the current culture's group separator and its
        /// default decimal digits, for example 1234.5 as "1,234.50" in en-US.
        /// </summary>
        IEnumerable<MobileJourneyTransactionProduct> GetProductsFromJourneyDetails(MobileJourneyStopTransaction stopTransaction)
        {
            List<MobileJourneyTransactionProduct> products = new List<MobileJourneyTransactionProduct>();

            var journeyProducts = this.JourneyDropProducts.Where(w => w.JourneyLineID == stopTransaction.JourneyLineID);
            journeyProducts.ToList().ForEach(product =>
            {
                products.Add(new MobileJourneyTransactionProduct
                {
                    LineNumber = product.LineNumber,
                    ProductCode = product.ProductCode,
                    ProductName = product.Description,
                    Quantity = product.Quantity.ToString("N"),
                    PerCode = product.PerCode
                });
            });
            return products;
        }

        /// <summary>
        /// Returns the first raw stop flagged ReturnToBranch, with the header branch's address
        /// written onto that same object. It returns null when BranchName is empty or "(Multiple)",
        /// when no raw stop is flagged, or when the branch is not in AvailableBranches.
        /// </summary>
        public MobileJourneyStop GetReturnToBranchStop()
        {
            var returnToBranch = !string.IsNullOrEmpty(BranchName) && BranchName != MULTIPLE ? this.AddBranchAddress(this.RawStops.Where(s => s.ReturnToBranch == true)?.FirstOrDefault()) : null;
            if (returnToBranch != null)
            {
                returnToBranch.IsReturnToBranchStop = true;
                // The return stop is numbered by the raw stop count. For example, 5 raw stops
                // including the return gives StopNumber 5.
                returnToBranch.StopNumber = this.RawStops.Count();
            }

            return returnToBranch;
        }

        /// <summary>
        /// Returns a new list made of the display stops with the return-to-branch stop appended
        /// when one is available. FormatJourneyStops must have run first.
        /// </summary>
        public IEnumerable<MobileJourneyStop> GetTrip()
        {
            var FinalTrip = this.JourneyStops.ToList();

            var returnToBranch = this.GetReturnToBranchStop();
            if (returnToBranch != null)
                FinalTrip.Add(returnToBranch);

            return FinalTrip;
        }

        /// <summary>
        /// Overwrites the stop's address, city and coordinates with the header branch's address. A
        /// null stop comes back as null, and so does a branch that cannot be found. Unlike
        /// GetAddress, every part is joined with ", " even when empty, so a missing county gives
        /// "A1, Town, , PC1 ".
        /// </summary>
        private MobileJourneyStop AddBranchAddress(MobileJourneyStop stop)
        {
            if (stop != null)
            {
                var branch = AvailableBranches.Where(b => b.BranchID == this.BranchID).FirstOrDefault();
                if (branch != null)
                {
                    var branchAddress = branch?.BranchAddress;
                    var address = branchAddress?.Address1;
                    var city = branchAddress?.City;
                    var county = branchAddress?.County;
                    var postCode = branchAddress?.PostCode;
                    stop.Address = (address ?? string.Empty) + ", " + (city ?? string.Empty) + ", " + (county ?? string.Empty) + ", " + (postCode ?? string.Empty) + " ";
                    stop.City = city;
                    stop.Latitude = branchAddress?.Latitude;
                    stop.Longitude = branchAddress?.Longitude;
                }
                else
                    return null;
            }
            return stop;
        }

        /// <summary>
        /// Numbers the drop products 1, 2, 3 and so on, in enumeration order. The numbers only line
        /// up between calls if JourneyDropProducts keeps its order.
        /// </summary>
        public void GenerateProductsIdentifer()
        {
            int identifier = 1;
            foreach (var journeyProduct in JourneyDropProducts)
            {
                journeyProduct.Identifier = identifier;
                identifier++;
            }
        }

        /// <summary>
        /// Builds a text dump for diagnostics: a header line, then one line per journey line. Any
        /// exception produces the exception message in place of the dump.
        /// </summary>
        public override string ToString()
        {
            try
            {
                // If stops have not been formatted yet, an empty list stands in so the join has
                // something to read.
                var jSptops = this.JourneyStops ?? new List<MobileJourneyStop>();

                var header = ($"JourneyID: {JourneyID}  JourneyNumber: {JourneyNumber} Reference {Reference} ");

                // Both joins are inner joins on JourneyStopID, so a journey line appears only when
                // a raw stop and a display stop both match it. Rows are ordered by DropNumber.
                var joinDetailsWithRaw =
                        (from b in JourneyDetails.Join(RawStops.DefaultIfEmpty(), details => details.JourneyStopID, rawStops => rawStops.JourneyStopID, (details, rawStops) => new { details, rawStops })
                        join stops in jSptops.DefaultIfEmpty() on b.details.JourneyStopID equals stops.JourneyStopID
                    orderby b.details.DropNumber
                    select new
                    {
                        // The "!!! " prefix marks rows where the display StopNumber differs from
                        // the raw StopNumber or from the raw DBStopNumber.
                        details = $"{((stops?.StopNumber == b.rawStops?.StopNumber) && stops?.StopNumber == b.rawStops?.DBStopNumber ? "" : "!!! ")}  JourneyStopID:  {b.rawStops?.JourneyStopID} -  JourneyLineID: {b.details.JourneyLineID} - Customer/Supplier/ToBranch: {stops?.Customer} - DropNumber:  {b.details.DropNumber} - StopNumber:  {stops?.StopNumber} - DBStopNumber: {stops?.DBStopNumber} - RawStopNumber:  {b.rawStops?.StopNumber} - RawDBStopNumber: {b.rawStops?.DBStopNumber} - NewStopNumber: {stops?.NewStopNumber} - Arrival: {stops?.FormattedActualArrivalTime} - Departure: {stops?.FormattedActualDepartureTime}"
                    });


                return (header + Environment.NewLine + string.Join(Environment.NewLine, joinDetailsWithRaw.Select(d => d.details)));
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }


}
