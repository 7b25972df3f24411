/*
 * Defines the shared enumerations that name document and order kinds, statuses, permissions,
 * product classifications and screen options as fixed integer values. Many members carry a
 * DescriptionAttribute from System.ComponentModel, which holds display text that can be read back
 * by reflection and differs from the member name in places. Many enums set explicit numbers, so a
 * stored integer maps back to the same member; those left implicit are numbered by position,
 * starting at zero. Several enums declare aliases that share a value with another member, so the
 * integer alone cannot tell such names apart.
 */
using System;
using System.ComponentModel;

namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    /// <summary>
    /// Numbers run 1 to 36 and then jump to 40001, so new members can go below 40001 without
    /// clashing. No member is 0, so default(DocumentTypes) has no name and ToString gives "0".
    /// </summary>
    public enum DocumentTypes
    {
        /// <summary>
        /// The Description text, here "Purchase Order", is what a DescriptionAttribute lookup
        /// returns; the member name itself has no spaces.
        /// </summary>
        [Description("Purchase Order")]
        PurchaseOrder = 1,
        [Description("Sales Order")]
        SalesOrder = 2,
        [Description("Quote")]
        Quote = 3,
        [Description("Reservation")]
        Reservation = 4,
        [Description("Stock Transfer")]
        StockTransfer = 5,
        [Description("Picking Note")]
        PickingNote = 6,
        [Description("Profile Instruction")]
        ProfileInstruction = 7,
        [Description("Delivery Note")]
        DeliveryNote = 8,
        [Description("Collection Note")]
        CollectionNote = 9,
        [Description("Proof Of Delivery")]
        ProofOfDelivery = 10,
        [Description("Material Certification")]
        MaterialCertification = 11,
        [Description("Invoice")]
        Invoice = 12,
        [Description("Cash Sale Invoice")]
        CashSaleInvoice = 13,
        [Description("Credit Note")]
        CreditNote = 14,
        [Description("SCI")]
        SCI = 15,
        [Description("Test Certificate")]
        TestCertificate = 16,
        [Description("Works Order")]
        WorksOrder = 17,
        [Description("Cash Sale Refund")]
        CashSaleRefund = 18,
        [Description("Debit Note")]
        DebitNote = 19,
        [Description("Journey Manifest")]
        JourneyManifest = 20,
        [Description("Customer Return")]
        CustomerReturn = 21,
        [Description("Stock Receipt")]
        StockReceipt = 22,
        [Description("Supplier Return")]
        SupplierReturn = 23,
        [Description("Call Off Order")]
        CallOffOrder = 24,
        [Description("Template Order")]
        TemplateOrder = 25,
        [Description("Works Order Schedule")]
        WorksOrderSchedule = 26,
        [Description("Supplier Invoice")]
        SupplierInvoice = 27,
        [Description("Supplier Credit Note")]
        SupplierCreditNote = 28,
        [Description("Average Cost Adjustment")]
        AverageCostAdjustment = 29,
        [Description("Call Off Purchase Order")]
        CallOffPurchaseOrder = 30,
        [Description("Electronic Payment Receipt")]
        ElectronicPaymentReceipt = 31,
        [Description("Stock Receipt Adjustment")]
        StockReceiptAdjustment = 32,
        [Description("Works Order Partial Process")]
        WorksOrderPartialProcess = 33,
        [Description("Scheduling")]
        Scheduling = 34,
        /// <summary>
        /// The display text leaves out "Header", so a lookup by description text would not match
        /// the member name.
        /// </summary>
        [Description("Works Order Process")]
        WorksOrderProcessHeader = 35,
        [Description("Supplier Request")]
        SupplierRequest = 36,
        /// <summary>
        /// These two sit far above the 1 to 36 block, so code that assumes contiguous values would
        /// skip them.
        /// </summary>
        [Description("External Document")]
        ExternalDocument = 40001,
        [Description("Branch")]
        Branch = 40002
    }

    /// <summary>
    /// Only four distinct values, 0 to 3, exist; every later member is an alias. Enum.ToString on 0
    /// may return any of the five names that share it, so compare values, not names.
    /// </summary>
    public enum HandheldAllowDeliveryChangeOrderStatus
    {
        No = 0,
        YesExcludingUnpaidCashSales = 1,
        YesPromptOnUnpaidCashSales = 2,
        YesIncludingAllCashSales = 3,
        /// <summary>
        /// These four names all equal No (0) and behave exactly like it.
        /// </summary>
        DisAllow = No,
        NeverAllow = No,
        NoChangeStatus = No,
        Disabled = No,
        /// <summary>
        /// Each of these names shares a value with one of the three "Yes" members above; for
        /// example, MarkOrderToDelivered is 1, the same as YesExcludingUnpaidCashSales.
        /// </summary>
        MarkOrderToDelivered = YesExcludingUnpaidCashSales,
        UpdateSalesOrderStatus = YesPromptOnUnpaidCashSales,
        AllowDeliveryOfCashSalesNotFullyPaid = YesIncludingAllCashSales
    }
    /// <summary>
    /// NoIcon is 0, so an unset alignment means no icon is drawn rather than Start.
    /// </summary>
    public enum HorizontalIconAlignment
    {
        NoIcon = 0,
        Start = 1,
        End = 2
    }

    public enum JourneyStatusType
    {
        [Description("Saved")]
        Saved = 0,
        [Description("In Progress")]
        InProgress = 1,
        /// <summary>
        /// The member is named Complete, but its display text is "Completed".
        /// </summary>
        [Description("Completed")]
        Complete = 2
    }
    /// <summary>
    /// Values start at 20 with no zero member, so an unassigned field holds a value that has no
    /// name.
    /// </summary>
    public enum LabelTemplateType
    {
        Bin = 20,
        Item = 21,
        SpecifiedQuantity = 22
    }

    


    /// <summary>
    /// Inside this namespace, this enum takes precedence over
    /// System.ComponentModel.ListSortDirection, which is also imported above, so unqualified uses
    /// here refer to this type.
    /// </summary>
    public enum ListSortDirection
    {
        Ascending = 0,
        Descending = 1
    }

    /// <summary>
    /// Failures are all negative, so a sign test separates them from the two outcomes that are not
    /// failures. Because LogonWorkOffline is 0, an uninitialised LogonResult reads as working
    /// offline rather than as a failure.
    /// </summary>
    public enum LogonResult
    {
        LogonFailed = -1,
        LogonError = -2,
        IncorrectWebTrackVersion = -3,
        Unlicensed = -4,
        UserDisabled = -5,
        InsufficientPermissions = -6,
        LogonWorkOffline = 0,
        LogonComplete = 1,
        /// <summary>
        /// This alias equals LogonComplete (1), so ToString on a successful result may give either
        /// name.
        /// </summary>
        AuthenticationSuccess = LogonComplete
    }

    /// <summary>
    /// Values are implicit, running 0 to 7 in declaration order, so inserting a member renumbers
    /// every member after it.
    /// </summary>
    public enum MobileApplication
    {
        VelroDexDelivery,
        VelroDexCount,
        VelroDexPicking,
        VelroDexReceipt,
        VelroDexAdvancedStockManagement,
        VelroDexStock,
        VelroDexXamarinBCS,
        IndirectPut
    }

    /// <summary>
    /// The numbers do not follow the order of a stop's progress: for example, Skipped is -4,
    /// Planned is -2, Unknown is -1 and Arrived is 1, so ordering by value gives no meaningful
    /// sequence. No member uses -3.
    /// </summary>
    public enum MobileJourneyStopStatus
    {
        Unknown = -1,
        InQueue = 0,
        Arrived = 1,
        Departed = 2,
        Planned = -2,
        /// <summary>Not yet arrived at: the arrive/depart page and the start button both read it so.</summary>
        Pending = Planned,
        Completed = 3,
        ArrivedCompleted = 4,
        Skipped = -4
    }

    /// <summary>
    /// Values are implicit, so Saved is 0, which is also the default, and QuoteRejected is 16.
    /// Reordering these members changes stored meanings.
    /// </summary>
    public enum OrderStatus
    {
        Saved,
        Parked,
        CreditControl,
        AwaitingStock,
        AwaitingPicking,
        AwaitingPickingConfirmation,
        AwaitingDelivery,
        AwaitingInvoicing,
        Invoiced,
        TransferToBeSent,
        TransferToBeReceived,
        TransferComplete,
        CallOffComplete,
        CallOffOpen,
        Open,
        QuoteAccepted,
        QuoteRejected
    }


    /// <summary>
    /// The numbering differs from DocumentTypes. For example, Quote is 2 here but 3 there, so
    /// casting the integer from one enum to the other turns Quote into SalesOrder.
    /// </summary>
    public enum OrderType
    {
        [Description("Unknown")]
        Unknown = 0, 
        [Description("Sales Order")]
        Order = 1,
        [Description("Quote")]
        Quote = 2,
        [Description("Reservation")]
        Reservation = 3,
        [Description("Stock Transfer")]
        Transfer = 4,
        [Description("Call Off Order")]
        CallOffOrder = 5,
        [Description("Template Order")]
        TemplateOrder = 6
    }

    public enum PackSellingOptions
    {
        Never = 0,
        PacksOrLoose = 1,
        AlwaysPacks = 2
    }

    /// <summary>
    /// Values are implicit, running 0 (OnOrder) to 11 (Suspense) by position.
    /// </summary>
    public enum PackStatus
    {
        OnOrder,
        DespatchedExMill,
        Arrived,
        ArrivedInCustoms,
        ReceivedReconcilliation,
        Received,
        Free,
        Allocated,
        Reserved,
        Issued,
        Manufacturing,
        Suspense
    }

    /// <summary>
    /// Starts at 1, so default(PerType) matches no member.
    /// </summary>
    public enum PerType
    {
        Unit = 1,
        Length = 2,
        Area = 3,
        Volume = 4,
        Weight = 5,
        Time = 6
    }

    /// <summary>
    /// Values are not contiguous but fall in blocks: low numbers, 2506, a 6000 block, a 10000 block
    /// and a 16001 to 16039 block. DL6DeliverOrders (10008) is listed last but belongs numerically
    /// to the 10000 block, and no value is repeated.
    /// </summary>
    public enum Permission
    {
        AllowAddPurchaseOrders = 51,
        AllowStockTransfers = 60,
        UserCanSeeCosts = 83,
        ShowOrderMarginWithoutCosts = 166,
        AllowLabelCreation = 2506,
        ProductSellingBandsTab = 6031,
        NotepadCreditControl = 6051,
        ProductAccessStandardBuyPrice = 6038,
        ProductAccessAverageCostWithAdditional = 6040,
        ProductAccessLastCost =6041,
        HandheldAccessAverageCostonProducts = 6039,
        HandheldAccessLastCostWithAdditionalOnProducts = 6042,
        HandheldAccessInternalCostPriceOnProducts = 6022,
        HandheldAccessCommissionCostOnProducts = 6043,
        HandheldProductsPricesTab = 6032,
        HandheldAllowUpdatingProductBarcodesInVelroDexStock = 10007,
        StockAdjustments = 6100,
        HandheldStockCount = 10000,
        HandheldStockVerification = 10001,
        HandheldOrder = 10002,
        HandheldUpdateBinLocation = 10003,
        HandheldAllowStatusChanges = 10004,
        HandheldShowStockActualAndAllocated = 10005,
        HandheldShowStockActualAndVariance = 10006,
        AllowViewAccountInformation = 16001,
        AllowViewOrders = 16002,
        AllowViewQuotes = 16003,
        AllowViewInvoices = 16004,
        AllowViewStatements = 16005,
        AllowRequestStatements = 16006,
        AllowBrowseProductCatalog = 16007,
        AllowPlaceOrders = 16008,
        AllowViewUploadedFiles = 16009,
        AllowViewCreditNotes = 16010,
        AllowViewProofOfReceipt = 16011,
        AllowViewServiceItems = 16012,
        AllowViewOnlyMyTradingBranch = 16013,
        AllowViewChangeRequests = 16014,
        AllowAddNewServiceItems = 16015,
        AllowAddNewChangeRequests = 16016,
        AllowVieweTraining = 16017,
        AllowViewTemplateOrders = 16018,
        AllowViewAddresses = 16019,
        AllowEditAddresses = 16020,
        AllowViewContacts = 16021,
        AllowEditContacts = 16022,
        AllowViewNotepads = 16023,
        AllowEditNotepads = 16024,
        AllowViewOpportunities = 16025,
        AllowEditOpportunities = 16026,
        AllowViewCalendar = 16027,
        AllowViewProductsPurchased = 16028,
        AllowMakingCreditCardAccountPayments = 16029,
        AllowAddProspects = 16030,
        AllowViewCallOffOrders = 16031,
        AllowExportQuickbooks = 16032,
        AllowViewNewsTab = 16033,
        AllowViewKnowledgeBaseTab = 16034,
        AllowViewStock = 16035,
        AllowCreateQuotes = 16036,
        AllowViewInstalledSalesShippingTransactions = 16037,
        AllowMakingCheckAccountPayments = 16038,
        WebLienInformation = 16039,
        DL6DeliverOrders = 10008
    }

    public enum PermissionLevel
    {
        NotSet = 0,
        Granted = 1,
        Revoked = 2,
        Inherited = 3,
        /// <summary>
        /// Yes is an alias of Granted (1), not a separate level.
        /// </summary>
        Yes = Granted
    }

    public enum PriceChangeType
    {
        NewPrice = 1,
        Amount = 2,
        Percent = 3
    }

    public enum PrintingOptions
    {
        VelroDex = 0,
        OnDemand = 1,
        DirectBatch = 2
    }

    public enum ProductIdentifier
    {
        ProductType = 0,
        ProductGroup = 1,
        ProductSupplier = 2,
        ProductCodeRange = 3,
        Bin = 4,
        StockCountGroup = 5,
        PickingZone = 6
    }

    /// <summary>
    /// Values are implicit, so All is 0 and is the default.
    /// </summary>
    public enum ProductSearchType {
        All,
        ProductCode,
        ManufacturerCode,
        BarCode
    }

    /// <summary>
    /// No member uses 2, so Child is 3, not 2.
    /// </summary>
    public enum ProductSubType
    {
        None = 0,
        Parent = 1,
        Child = 3,
        Kit = 4,
        Reel = 5,
        Truss = 6,
        Serialized = 7
    }

    /// <summary>
    /// The underlying type is uint, so casting a negative int to it wraps to a large value that
    /// matches no member. Unspecified (0) is the default.
    /// </summary>
    public enum ProductType : uint
    {
        [Description("Unspecified ProductType")]
        Unspecified = 0u,
        [Description("Generic")]
        Generic = 1u,
        [Description("Sheet Material")]
        TimberSheetMaterial = 5u,
        [Description("Tallied")]
        TimberTallied = 6u,
        [Description("Variable Width")]
        TimberVariableWidth = 7u,
        [Description("Steel Plate")]
        SteelPlate = 10u,
        [Description("Steel Section")]
        SteelSection = 11u,
        [Description("Steel Coil")]
        SteelCoil = 12u,
        [Description("Steel Rod")]
        SteelRod = 13u,
        [Description("AVO")]
        AVO = 100u,
        [Description("Other Order Line")]
        OtherOrderLine = 110u,
        [Description("Reserved")]
        Reserved = 120u,
        [Description("Steel Profile")]
        SteelProfile = 130u,
        [Description("Generic Catalogue")]
        GenericCatalogue = 140u,
        [Description("Luckins")]
        Luckins = 150u,
        [Description("Delivery")]
        Delivery = 160u,
        [Description("Add Cost Charge")]
        AddCostCharge = 170u,
        [Description("Overhead")]
        Overhead = 180u,
        [Description("Time Based")]
        TimeBased = 190u
    }

    

    public enum ProgressStatus
    {
        NotStarted,
        Running,
        Aborted,
        Finished
    }

    public enum QuantityEntryMode
    {
        SingleOnly = 0,
        TallyOnly = 1,
        SingleAndTally = 2
    }

    public enum QuickInputStyle
    {
        CodeThenQty = 0,
        QtyThenCode = 1
    }

    /// <summary>
    /// Values jump from 4 to 10, so Mixed and UPS stand apart from the single sale kinds.
    /// </summary>
    public enum SaleType
    {
        NotApplicable = 0,
        CollectNow = 1,
        CollectLater = 2,
        Delivered = 3,
        Direct = 4,
        Mixed = 10,
        UPS = 11
    }

    public enum SalesOrderTalliedInputScreen
    {
        Empty,
        Standard,
        CutToLength,
        Advanced,
        QuickTally
    }

    public enum Scope
    {
        Branch,
        Company
    }

    public enum SortLineOrder
    {
        OrderLine = 0,
        BinProductCode = 1,
        Manual = 2
    }

    /// <summary>
    /// None is an alias of No (0), so both names mean that tickets are not used.
    /// </summary>
    public enum UseTicketsType
    {
        No = 0,
        OneProductCountPerTicket = 1,
        MultipleProductCountsPerTicket = 2,
        None = No
    }

    /// <summary>
    /// This enum shares names with SortOptions below, but not their numbers: Description is 3 here
    /// and 2 there.
    /// </summary>
    public enum SearchOptions
    {
        LineNumber = 0,
        ProductCodeExact = 1,
        ProductCodePartial = 2,
        Description = 3,
        Barcode = 4
    }

    /// <summary>
    /// The integer values are not interchangeable with SearchOptions. For example, casting
    /// SortOptions.Description (2) gives SearchOptions.ProductCodePartial.
    /// </summary>
    public enum SortOptions
    {
        LineNumber = 0,
        ProductCode = 1,
        Description = 2
    }

    /// <summary>
    /// None is 5, not 0, so default(ToastType) is Info rather than None.
    /// </summary>
    public enum ToastType
    {
        Info = 0,
        Warning = 1,
        Error = 2,
        Custom = 3,
        Success = 4,
        None = 5,
        ToastDefault = 6
    }
}
