/*
 * Defines a journey stop together with the transactions, products and notes kept for it, each
 * mapped to a local SQLite table. [PrimaryKey] marks each key, and [Ignore] keeps UI and in-memory
 * state out of the tables. A stop's status comes from its arrival and departure times unless one
 * has been set, and its shown position comes from NewStopNumber while that is not -1. Transactions
 * and products compose their keys from the IDs they carry. GetTransactionType matches the stored
 * type text to a DocumentTypes member by description or by name, ignoring case, and yields the
 * zero value when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Common.Objects.Enumerations;
using SQLite.Net.Attributes;

namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// One stop of a journey: where it is, its documents and its planned and actual times.
    /// </summary>
    public class MobileJourneyStop : Interfaces.IDraggableCellContext
    {
        [PrimaryKey]
        public int JourneyStopID { get; set; }
        public int JourneyID { get; set; }
        public int StopNumber { get; set; }
        public int DBStopNumber { get; set; }
        /// <summary>
        /// -1 means there is no unsaved reorder; any other value, 0 included, overrides StopNumber
        /// in DisplayStopNumber.
        /// </summary>
        public int NewStopNumber { get; set; } = -1;
        /// <summary>The stop's number, or the one a reorder not yet saved gives it.</summary>
        public int DisplayStopNumber => NewStopNumber != -1 ? NewStopNumber : StopNumber;
        public string Customer { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public int NoOfDocs { get; set; }
        public int NoOfDrops { get; set; }
        public int NoOfCollections { get; set; }
        public int? DriveTime { get; set; }
        public int? UnloadTime { get; set; }
        public int? DelayTime { get; set; }
        public DateTime? EstimatedArrivalTime { get; set; }
        public DateTime? ActualArrivalTime { get; set; }
        public DateTime? ActualDepartureTime { get; set; }
        public bool ReturnToBranch { get; set; }
        public bool IsReturnToBranchStop { get; set; }
        public bool Send { get; set; } = true;

        /// <summary>
        /// Null until Status is set; while it is null, Status is worked out from the times on each
        /// read.
        /// </summary>
        private MobileJourneyStopStatus? status;

        /// <summary>
        /// The status the server gave, else the one the stop's times tell; the stop's times are what the device keeps.
        /// </summary>
        [Ignore]
        public MobileJourneyStopStatus Status
        {
            // Departure outranks arrival: a stop with both times reads Completed, one with only an
            // arrival reads Arrived, and one with neither reads Planned. Because the setter takes
            // a non-null value, it cannot clear the field once set. [Ignore] means a set status is
            // not stored, so a stop reloaded from the table falls back to its times.
            get => status ?? (ActualDepartureTime.HasValue ? MobileJourneyStopStatus.Completed : ActualArrivalTime.HasValue ? MobileJourneyStopStatus.Arrived : MobileJourneyStopStatus.Planned);
            set => status = value;
        }

        [Ignore]
        public string FormattedActualArrivalTime => ActualArrivalTime?.ToString("g") ?? string.Empty;

        [Ignore]
        public string FormattedActualDepartureTime => ActualDepartureTime?.ToString("g") ?? string.Empty;

        /// <summary>
        /// Starts empty rather than null, so it can be enumerated before any transactions are
        /// loaded.
        /// </summary>
        [Ignore]
        public IEnumerable<MobileJourneyStopTransaction> Transactions { get; set; } = new List<MobileJourneyStopTransaction>();

        [Ignore]
        public bool HasArrived => ActualArrivalTime.HasValue;
        [Ignore]
        public bool HasDeparted => ActualDepartureTime.HasValue;
        /// <summary>
        /// Images are kept in three lists by source; each starts empty and is not stored with the
        /// stop.
        /// </summary>
        [Ignore]
        public List<ConfirmationImage> ImagesFromCamera { get; set; } = new List<ConfirmationImage>();
        [Ignore]
        public List<ConfirmationImage> ImagesFromLibrary { get; set; } = new List<ConfirmationImage>();
        [Ignore]
        public List<ConfirmationImage> ImagesFromSignature { get; set; } = new List<ConfirmationImage>();
        [Ignore]
        public List<MobileJourneyNote> NotesFromJourney { get; set; } = new List<MobileJourneyNote>();
        [Ignore]
        public object SignatureStrokes { get; set; }
        [Ignore]
        public DateTime? Arrivals => ActualArrivalTime;
        /// <summary>
        /// With 3 drops, 1 collection and an arrival at 14:05 in a 24-hour culture, this reads
        /// "Drops: 3  Collections: 1  Arrived: 14:05". Before arrival the Arrived part is left off.
        /// </summary>
        [Ignore]
        public string FormattedDropsCollectionsArrivals => $"Drops: {NoOfDrops}  Collections: {NoOfCollections}" + (HasArrived ? $"  Arrived: {ActualArrivalTime:t}" : "");
        [Ignore]
        public bool ShowDraggableIndicator { get; set; }
        [Ignore]
        public string DraggableIndicator { get; set; }
        [Ignore]
        public bool ShadowMark { get; set; }
        /// <summary>A camera for this stop's photos; dispose it after use.</summary>
        public IDeviceCamera GetCamera() => Xamarin.Forms.DependencyService.Get<IDeviceCamera>(Xamarin.Forms.DependencyFetchTarget.NewInstance);
    }

    public class MobileJourneyStopTransaction
    {
        [PrimaryKey]
        public string PrimaryKey { get => $"{JourneyID}-{JourneyLineID}"; set { } }
        public int JourneyID { get; set; }
        public int JourneyLineID { get; set; }
        public int JourneyStopID { get; set; }
        public string TransactionType { get; set; }
        public string ExternalTransactionTypeName { get; set; }
        public string DocumentNumber { get; set; }
        public bool IsEnabled { get; set; } = true;

        [Ignore]
        public IEnumerable<MobileJourneyTransactionProduct> Products { get; set; }
        [Ignore]
        public List<MobileJourneyNote> TransactionMobileNotes { get; set; } = new List<MobileJourneyNote>();
        [Ignore]
        public bool IsSupported { get; set; } = true;
        [Ignore]
        public string TransactionNumberFormatted => $"{TransactionType} {DocumentNumber}";
        /// <summary>The document type the transaction's type name describes.</summary>
        public DocumentTypes GetTransactionType() => Enum.GetValues(typeof(DocumentTypes)).Cast<DocumentTypes>()
            .FirstOrDefault(t => string.Equals(t.GetDescription(), TransactionType, StringComparison.OrdinalIgnoreCase) || string.Equals(t.ToString(), TransactionType, StringComparison.OrdinalIgnoreCase));
        /// <summary>
        /// A null or non-integer DocumentNumber gives 0 rather than throwing.
        /// </summary>
        public int GetTransactionNo() => int.TryParse(DocumentNumber, out var n) ? n : 0;
    }

    public class MobileJourneyProduct
    {
        [PrimaryKey]
        public string Key { get => $"{JourneyLineID}-{LineNumber}"; set { } }
        public int JourneyID { get; set; }
        public int JourneyLineID { get; set; }
        /// <summary>
        /// When set, MobileJourneyLine.GetDocumentType takes this as the line's type ahead of the
        /// line's own number fields.
        /// </summary>
        public int? DocumentType { get; set; }
        public int DocumentNumber { get; set; }
        public string ExternalDocumentNumber { get; set; }
        public int LineNumber { get; set; }
        public int Identifier { get; set; }
        public string ProductCode { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public string PerCode { get; set; }
    }

    public class MobileJourneyTransactionProduct
    {
        public int LineNumber { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Quantity is text here, where MobileJourneyProduct keeps a decimal.
        /// </summary>
        public string Quantity { get; set; }
        public string PerCode { get; set; }
    }

    /// <summary>
    /// A note taken on a journey stop, kept until it is sent.
    /// </summary>
    public class MobileJourneyNote : MobileNote
    {
        public int JourneyID { get; set; }
        public int JourneyStopID { get; set; }
        public bool Sent { get; set; }
        public int JourneyStopNumber { get; set; }
        public bool IsTransactionNote { get; set; }

        public MobileJourneyNote() { }
        /// <summary>
        /// Goes through the base constructor, so DateCreated is the local time now and MobileNoteID
        /// stays 0.
        /// </summary>
        public MobileJourneyNote(string userName, string noteText, DocumentType documentType) : base(userName, noteText, documentType) { }
        /// <summary>
        /// Copies every MobileNote field by hand, so a field added to MobileNote is carried over
        /// only if it is listed here. Sent and IsTransactionNote stay false, and a null note throws
        /// NullReferenceException.
        /// </summary>
        public MobileJourneyNote(MobileNote note, int journeyID, int journeyStopNumber, int journeyStopID)
        {
            MobileNoteID = note.MobileNoteID; UserID = note.UserID; UserName = note.UserName; DocumentType = note.DocumentType;
            DocumentID = note.DocumentID; NoteText = note.NoteText; DateCreated = note.DateCreated;
            JourneyID = journeyID; JourneyStopNumber = journeyStopNumber; JourneyStopID = journeyStopID;
        }
    }
}
