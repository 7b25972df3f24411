/*
 * Posts a captured signature image as JSON along one of two paths. A shipment document signature
 * goes to web/v1/Shipments/DocSignature, and a user signature goes to the Uri of a
 * UserSignatureCaptureViewModel. For the shipment path, assigning SignatureArray derives
 * ImageString, DocumentKey and DocumentType, so ShipmentNumber has to be set before SignatureArray
 * and SetSignature called after both. Each Set method blocks on a thread-pool request and stores
 * the reply in RootMobilePickingSetSignature. It then sets either Error with ErrorMessage or
 * OkMessage. SignatureList is rebuilt on each call and holds only the latest image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Common.Utils;
using HttpRequest = Brironix.LumberTrack.Common.Utils.HttpRequest;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/DocSignature")]
    public class SignatureCaptureViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private RootSignaturePostData signaturePostData;
        private RootUserSignaturePostData userSignaturePostData;
        /// <summary>
        /// Created by SetSignatureForUser and read by SetUserSignatureEndPoint for its Uri, so the
        /// endpoint method depends on that call having run first.
        /// </summary>
        private UserSignatureCaptureViewModel userSignature;
        private string shpNum;
        private byte[] signArray;
        private bool showEntry;

        public Model.JSON.RootMobilePickingSetSignature RootMobilePickingSetSignature { get; set; }
        public GetSignatureViewModel Signature { get; set; }


        public string Title { get; set; } = "Add Signature";

        public event PropertyChangedEventHandler PropertyChanged;

        public string ShipmentNumber
        {
            get { return shpNum; }
            set
            {
                if (shpNum != value)
                {
                    shpNum = value;
                    OnPropertyChanged("ShipmentNumber");
                }
            }
        }

        public byte[] SignatureArray
        {
            get { return signArray; }
            set
            {
                // The arrays are compared by reference, so a new array with identical bytes still
                // notifies and recomputes. Setting null clears the array but leaves ImageString,
                // DocumentKey and DocumentType as they were.
                if (signArray != value)
                {
                    signArray = value;
                    OnPropertyChanged("SignatureArray");
                    if (signArray != null)
                    {
                        // The Base64 text of the raw bytes is what gets posted as the image.
                        ImageString = Convert.ToBase64String(signArray);
                        // DocumentKey takes ShipmentNumber's value at this moment and is not
                        // updated if ShipmentNumber changes later.
                        DocumentKey = ShipmentNumber;
                        DocumentType = "SHP";
                    }
                }
            }
        }

        public string ImageString { get; set; }

        public string DocumentKey { get; set; }

        public string DocumentType { get; set; }

        public List<Image> SignatureList { get; set; }

        public bool Error { get; set; }
        public string OkMessage { get; set; }
        public string ErrorMessage { get; set; }
        public string SignatureMessage { get; set; }

        public bool ShowEntry
        {
            get
            {
                return showEntry;
            }
            set
            {
                if (showEntry != value)
                {
                    showEntry = value;
                    OnPropertyChanged("showEntry");
                }
            }
        }

        public bool IsDriver { get; set; }

        /// <summary>
        /// Starts with the entry shown and a fresh GetSignatureViewModel in Signature.
        /// </summary>
        public SignatureCaptureViewModel() 
        {
            ShowEntry = true;
            Signature = new GetSignatureViewModel();
        }

        public void SetSignature()
        {
            // Of these values only DocumentType, DocumentKey and ImageString are posted. The fixed
            // file name, path, extension, intent 1 and timestamp appear only in SignatureList.
            Image newSign = new Image()
            {
                DocumentType = DocumentType,
                DocKey = DocumentKey,
                TimestampCreation = DateTime.Now,
                ImageIntent = 1,
                ImageString = ImageString,
                FileName = "filename",
                AbsolutePath = "path",
                FileExtension = "JPG"
            };

            SignatureList = new List<Image>();
            SignatureList.Add(newSign);

            signaturePostData = new RootSignaturePostData();
            signaturePostData.doctype = DocumentType;
            signaturePostData.dockey = DocumentKey;
            signaturePostData.image = ImageString;

            string rootPostData = JsonConvert.SerializeObject(signaturePostData);
            // Blocks the caller until the POST completes.
            RootMobilePickingSetSignature = SetSignatureEndPoint(rootPostData).Result;

            // Error is only ever set to true here, so a success leaves an Error and ErrorMessage
            // from an earlier failure in place beside OkMessage.
            if (RootMobilePickingSetSignature.errors.Count > 0)
            {
                Error = true;
                ErrorMessage = RootMobilePickingSetSignature.errors[0]._errorMsg;
            }
            else
            {
                // The shipment path shows a fixed success text, whereas the user path below
                // includes the transaction reference and number.
                OkMessage = "Signature successfully saved.";
            }
        }

        /// <summary>
        /// Posts to this view model's own Uri and returns the deserialized reply.
        /// </summary>
        private Task<Model.JSON.RootMobilePickingSetSignature> SetSignatureEndPoint(string postData)
        {
            return Task.Run<Model.JSON.RootMobilePickingSetSignature>(async () => {
                Model.JSON.RootMobilePickingSetSignature mp = new Model.JSON.RootMobilePickingSetSignature();

                using (var request = new HttpRequest(Uri))
                {
                    mp = await request.PostAsync<Model.JSON.RootMobilePickingSetSignature>(postData);
                }
                return mp;
            });
        }

        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Takes raw signature bytes and lets a new UserSignatureCaptureViewModel produce the
        /// ImageString. Only that image is sent, with no document type or key.
        /// </summary>
        public void SetSignatureForUser(byte[] array)
        {
            userSignature = new UserSignatureCaptureViewModel();
            userSignature.SignatureArray = array;

            Image newSign = new Image()
            {
                ImageString = userSignature.ImageString
            };

            SignatureList = new List<Image>();
            SignatureList.Add(newSign);

            userSignaturePostData = new RootUserSignaturePostData();
            userSignaturePostData.image = userSignature.ImageString;

            string rootPostData = JsonConvert.SerializeObject(userSignaturePostData);
            RootMobilePickingSetSignature = SetUserSignatureEndPoint(rootPostData).Result;

            if (RootMobilePickingSetSignature.errors.Count > 0)
            {
                Error = true;
                // A fixed message is shown instead of the server's first error text.
                ErrorMessage = "An error occurred setting this signature.";
            }
            else
            {
                OkMessage = "Signature successfully saved. TrnRef: " + RootMobilePickingSetSignature.TrnRef + ". TrnNum: " + RootMobilePickingSetSignature.TrnNum;
            }
        }

        /// <summary>
        /// Same request as SetSignatureEndPoint, but the URI comes from userSignature rather than
        /// from this class.
        /// </summary>
        private Task<Model.JSON.RootMobilePickingSetSignature> SetUserSignatureEndPoint(string postData)
        {
            return Task.Run<Model.JSON.RootMobilePickingSetSignature>(async () => { 
                Model.JSON.RootMobilePickingSetSignature mp = new Model.JSON.RootMobilePickingSetSignature();

                using (var request = new HttpRequest(userSignature.Uri))
                {
                    mp = await request.PostAsync<Model.JSON.RootMobilePickingSetSignature>(postData);
                }
                return mp;
            });
        }

        /// <summary>
        /// Only sets ShowEntry, which notifies only when the value actually changes.
        /// </summary>
        private void DisplayObjects(bool val)
        {
            ShowEntry = val;
        }
    }
}
