using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Delivery.Application;
using Brironix.VelroDex.Delivery.Data;
using Brironix.VelroDex.Delivery.Objects;
using Xamarin.Forms;

namespace Brironix.VelroDex.Delivery.UI
{
    /// <summary>
    /// Page whose data work runs on its own cloned session rather than the application's.
    /// </summary>
    class JourneyImagePage : ImageLoadLayoutPage
    {
        ISession pageSession;
        IPhotoCamera camera;

        /// <summary>
        /// Provides access to a session that is unique to this particular page. This session will 
        /// be logged off when the page is closed and will not complicate the process of logging 
        /// off the application session. It is important that all data activities on this page use 
        /// this session. Using the application's session could log this page's activities out when 
        /// the app logs data off.
        /// </summary>
        protected override ISession Session
        { 
            get
            {
                return pageSession;
            }
        }

        protected override IDeviceCamera GetCameraObject()
        {
            return camera as IDeviceCamera;
        }

        public JourneyImagePage(IPhotoCamera camera)
        {
            this.camera = camera;
            // The clone is logged off at once so this page's data work never shares login state
            // with the application's session.
            pageSession = ((Session)DeliveryApp.Instance.GetSession()).Clone();
            pageSession.Logoff(false, true);
        }

        
        internal async static Task<bool> SendDocumentToLocal(List<ConfirmationImage> images, DocumentTypes documentTypeID, int documentNumber, MobileNote mobileNote = null, bool isDelivered = false)
        {
	        var documentType = documentTypeID.ToDocumentType();
	        // A throwaway page is built only to reach the instance method SendDocumentToLocalDB;
	        // its constructor clones and logs off its own session, so no camera is needed here.
	        var journeyImagePage = new JourneyImagePage(null);
	        var localDB = new VelroDexDeliveryLocalDB();
	        var imgs = new List<ConfirmationImage>();
	        foreach(var image in images)
	        {
		        // Images with a DeliveryImageId of zero are indexed in the local database before
		        // being copied; already indexed images are only copied.
		        if(image.DeliveryImageId == 0)
			        localDB.IndexImage(image);
	 
		        // Each image is copied field by field into a new object, so the list handed on is
		        // separate from the caller's list.
		        imgs.Add(new ConfirmationImage
		        {
			        Key = image.Key,
			        OrderNumber = image.OrderNumber,
			        DocumentType = image.DocumentType,
			        ImageNumber = 0, // a new image of the document: AddConfirmationImage gives it the next number, replacing none
			        ImageIntent = image.ImageIntent,
			        FileName = image.FileName,
			        AbsolutePath = image.AbsolutePath,
			        FileExtension = image.FileExtension,
			        ImageData = image.ImageData,
			        TimestampCreation = image.TimestampCreation,
			        SigneeName = image.SigneeName,
			        MobileNoteID = image.MobileNoteID,
			        IsSignature = image.IsSignature,
			        ActiveInJourney = image.ActiveInJourney,
			        HasJourneyError = image.HasJourneyError,
			        DeliveryImageId = image.DeliveryImageId
		        });
	        }
	        // The enum is converted to a document type and cast to int, the form
	        // SendDocumentToLocalDB takes; mobileNote and isDelivered are not passed on.
	        return await journeyImagePage.SendDocumentToLocalDB(imgs, (int)documentType, documentNumber);
        }
    }
}
