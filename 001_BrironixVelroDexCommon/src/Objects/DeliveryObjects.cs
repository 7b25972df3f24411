/*
 * Holds the records that delivery confirmation keeps in the local SQLite store and sends on:
 * images and their bytes, order status flags, order positions, notes, branches with addresses,
 * document types and small lookup records. The SQLite.Net attributes shape the tables:
 * [PrimaryKey] picks each table's key, and [Ignore] keeps a property out of its table.
 * MobileOrderStatusDetail is built from a stored OrderStatus plus a user ID, so the REST form
 * carries the same flag values the device holds.
 */
using System;
using SQLite.Net.Attributes;

namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// A photo or signature taken against a document, kept locally until it is sent.
    /// </summary>
    public class ConfirmationImage
    {
        public ConfirmationImage() { }
        /// <summary>
        /// Only the three numbers given are set here; Key, TimestampCreation and every other
        /// property keep their initializer or default.
        /// </summary>
        public ConfirmationImage(int orderNumber, int imageNumber, int documentType) { OrderNumber = orderNumber; ImageNumber = imageNumber; DocumentType = documentType; }

        /// <summary>
        /// Each new instance gets a fresh GUID string as its key, so two images made with the same
        /// order, image and document numbers still get separate rows; setting Key afterwards
        /// replaces the GUID.
        /// </summary>
        [PrimaryKey]
        public string Key { get; set; } = Guid.NewGuid().ToString();
        public int OrderNumber { get; set; }
        public int DocumentType { get; set; }
        public int ImageNumber { get; set; }
        public byte[] ImageData { get; set; }
        public string FileExtension { get; set; }
        public string ImageIntent { get; set; }
        public string FileName { get; set; }
        public string AbsolutePath { get; set; }
        /// <summary>
        /// Intents is a nested type and not a column; ImageIntent holds a string, not an Intents
        /// value.
        /// </summary>
        public enum Intents { OrderSigned = 1, OrderPhoto = 2 }
        /// <summary>
        /// Set from the local clock, not UTC, when the object is constructed.
        /// </summary>
        public DateTime TimestampCreation { get; set; } = DateTime.Now;
        public bool IsSignature { get; set; }
        public string SigneeName { get; set; }
        public int MobileNoteID { get; set; }
        /// <summary>
        /// Matches DeliveryImageId of the DeliveryImage table, which holds a picture's bytes apart
        /// from this description.
        /// </summary>
        public int DeliveryImageId { get; set; }
        public bool ActiveInJourney { get; set; }
        public bool HasJourneyError { get; set; }
        public bool JourneyCompleted { get; set; }
    }

    /// <summary>
    /// The bytes of a confirmation image, stored apart from its description.
    /// </summary>
    public class DeliveryImage
    {
        /// <summary>
        /// The key is a plain int the caller sets; with no default, rows left at 0 share one key.
        /// </summary>
        [PrimaryKey]
        public int DeliveryImageId { get; set; }
        public byte[] ImageData { get; set; }
    }

    /// <summary>
    /// Delivered / POD returned flags to set on an order.
    /// </summary>
    public class OrderStatus
    {
        public OrderStatus() { }

        /// <summary>
        /// Each flag has three states: true, false or null. The constructor stores them as given,
        /// and IsExternalDocument, MobileNoteID and IsJourneyActive stay at their defaults.
        /// </summary>
        public OrderStatus(int orderNumber, bool? markAsDelivered, bool? markAsPodReturned)
        {
            OrderNumber = orderNumber;
            MarkAsDelivered = markAsDelivered;
            MarkAsPodReturned = markAsPodReturned;
        }

        /// <summary>
        /// One row per order number, so a second status saved for the same order lands on the same
        /// key.
        /// </summary>
        [PrimaryKey]
        public int OrderNumber { get; set; }
        public bool? MarkAsDelivered { get; set; }
        public bool? MarkAsPodReturned { get; set; }
        public bool IsExternalDocument { get; set; }
        public int MobileNoteID { get; set; }
        public bool IsJourneyActive { get; set; }
    }

    /// <summary>
    /// The REST form of an order status change.
    /// </summary>
    public class MobileOrderStatusDetail
    {
        public int OrderNumber { get; set; }
        public int UserID { get; set; }
        public bool? MarkAsDelivered { get; set; }
        public bool? MarkAsPodReturned { get; set; }
        public int MobileNoteID { get; set; }
        public bool IsExternalDocument { get; set; }

        public MobileOrderStatusDetail() { }
        /// <summary>
        /// Copies the five values the REST form shares with the status and adds the user ID;
        /// IsJourneyActive is not carried across. A null status throws NullReferenceException on
        /// the first assignment.
        /// </summary>
        public MobileOrderStatusDetail(OrderStatus orderStatus, int userID)
        {
            OrderNumber = orderStatus.OrderNumber; UserID = userID; MarkAsDelivered = orderStatus.MarkAsDelivered;
            MarkAsPodReturned = orderStatus.MarkAsPodReturned; MobileNoteID = orderStatus.MobileNoteID; IsExternalDocument = orderStatus.IsExternalDocument;
        }
    }

    public class OrderLocation
    {
        public OrderLocation() { }
        /// <summary>
        /// Latitude and longitude are stored as given, with no range check, one position per order
        /// number.
        /// </summary>
        public OrderLocation(int orderNumber, double latitude, double longitude) { OrderNumber = orderNumber; Latitude = latitude; Longitude = longitude; }

        [PrimaryKey]
        public int OrderNumber { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>
    /// A note a user writes against a document.
    /// </summary>
    public class MobileNote
    {
        public MobileNote() { }

        /// <summary>
        /// Stores the document type as its int value and stamps DateCreated with local time;
        /// MobileNoteID, UserID and DocumentID stay at their defaults.
        /// </summary>
        public MobileNote(string userName, string noteText, Enumerations.DocumentType documentType)
        {
            UserName = userName;
            NoteText = noteText;
            DocumentType = (int)documentType;
            DateCreated = DateTime.Now;
        }

        /// <summary>
        /// Neither constructor sets this key, so notes left at 0 share one key until it is
        /// assigned.
        /// </summary>
        [PrimaryKey]
        public int MobileNoteID { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
        public int DocumentType { get; set; }
        public string DocumentID { get; set; }
        public string NoteText { get; set; }
        public DateTime DateCreated { get; set; }
    }

    public class Branch
    {
        [PrimaryKey]
        public int BranchID { get; set; }
        public string BranchName { get; set; }
        /// <summary>
        /// [Ignore] keeps both address objects out of the Branch table. BranchAddress carries its
        /// own key on BranchID, so it can be stored apart and matched back by that ID.
        /// </summary>
        [Ignore]
        public BranchAddress BranchAddress { get; set; }
        [Ignore]
        public Address Address { get; set; }
    }

    public class Address
    {
        public string Address1 { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string PostCode { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }

    /// <summary>
    /// Inherits every address field from Address and adds BranchID as its key, which allows one
    /// address row per branch.
    /// </summary>
    public class BranchAddress : Address
    {
        [PrimaryKey]
        public int BranchID { get; set; }
    }

    /// <summary>
    /// A document type ScanTrack knows, with the barcode prefix that marks it.
    /// </summary>
    public class ScanTrackDocumentType
    {
        [PrimaryKey]
        public int ScanTrackDocTypeID { get; set; }
        public string Name { get; set; }
        public string BarcodePrefix { get; set; }
        public bool DefaultDocument { get; set; }
        public int ExtApprovalAction { get; set; }
        public int ObjectType { get; set; }
        public int ExtLinkTypeID { get; set; }
        public bool HasBarcode { get; set; }
        public string Prompt1 { get; set; }
        public string Prompt2 { get; set; }
        public string SubFolder { get; set; }
    }

    public class AdvancedOptionsMobile
    {
        public string ExternalDocumentNaming { get; set; }
        public int CountryCode { get; set; }
    }

    public class UserPermission
    {
        public int UserID { get; set; }
        public int PermissionID { get; set; }
        /// <summary>
        /// PerYes holds a PermissionLevel value, not a yes/no flag.
        /// </summary>
        public Enumerations.PermissionLevel PerYes { get; set; }
    }

    /// <summary>
    /// A unit of measure (per) of a product.
    /// </summary>
    public class Per
    {
        public int PerID { get; set; }
        public string PerCode { get; set; }
    }
}
