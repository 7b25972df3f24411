// Generated-style SOAP proxy of LumberTrackServices/MobileService.asmx (wsdl.exe layout), with the operations the app calls.
using System.ComponentModel;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Brironix.LumberTrack.Common.Android.MobileService
{
    [WebServiceBinding(Name = "MobileServiceSoap", Namespace = "http://webtrack.example/")]
    public partial class MobileService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Sent as the SOAP header on each call tagged with a SoapHeader attribute that names this
        /// property, so it must be set before calling.
        /// </summary>
        private WebTrackAuthenticationHeader webTrackAuthenticationHeaderValueField;

        /// <summary>
        /// Created on the first asynchronous push and reused for every later one.
        /// </summary>
        private SendOrPostCallback PushTransferDataFileOperationCompleted;

        public MobileService()
        {
            // Default endpoint; callers set Url to the real server before invoking.
            this.Url = "http://servername/LumberTrackServices/MobileService.asmx";
        }

        public WebTrackAuthenticationHeader WebTrackAuthenticationHeaderValue
        {
            get { return this.webTrackAuthenticationHeaderValueField; }
            set { this.webTrackAuthenticationHeaderValueField = value; }
        }

        /// <summary>
        /// Raised when an asynchronous push ends. Subscribe before starting the push, because with
        /// no handler the completion, including any error, is dropped.
        /// </summary>
        public event AsyncCompletedEventHandler PushTransferDataFileCompleted;

        [SoapHeader("WebTrackAuthenticationHeaderValue")]
        [SoapDocumentMethod("http://webtrack.example/RegisterMACAddress", RequestNamespace = "http://webtrack.example/", ResponseNamespace = "http://webtrack.example/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string RegisterMACAddress(string appName, string macAddress)
        {
            // Invoke returns the reply's values in order; element 0 is the method's return value.
            object[] results = this.Invoke("RegisterMACAddress", new object[] { appName, macAddress });
            return ((string)(results[0]));
        }

        [SoapHeader("WebTrackAuthenticationHeaderValue")]
        [SoapDocumentMethod("http://webtrack.example/PushTransferDataFile", RequestNamespace = "http://webtrack.example/", ResponseNamespace = "http://webtrack.example/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void PushTransferDataFile(string appArea, string fileName, [XmlElement(DataType = "base64Binary")] byte[] fileData)
        {
            // The byte array travels base64-encoded in the envelope, as the XmlElement data type
            // sets.
            this.Invoke("PushTransferDataFile", new object[] { appArea, fileName, fileData });
        }

        public void PushTransferDataFileAsync(string appArea, string fileName, byte[] fileData)
        {
            // Starts the push with a null user state.
            this.PushTransferDataFileAsync(appArea, fileName, fileData, null);
        }

        public void PushTransferDataFileAsync(string appArea, string fileName, byte[] fileData, object userState)
        {
            if ((this.PushTransferDataFileOperationCompleted == null))
            {
                this.PushTransferDataFileOperationCompleted = new SendOrPostCallback(this.OnPushTransferDataFileOperationCompleted);
            }
            // The completion is posted back through the callback on the context captured when the
            // call began.
            this.InvokeAsync("PushTransferDataFile", new object[] { appArea, fileName, fileData }, this.PushTransferDataFileOperationCompleted, userState);
        }

        private void OnPushTransferDataFileOperationCompleted(object arg)
        {
            if ((this.PushTransferDataFileCompleted != null))
            {
                // The push has no return value, so only the error, cancellation flag and user
                // state are passed on.
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.PushTransferDataFileCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapHeader("WebTrackAuthenticationHeaderValue")]
        [SoapDocumentMethod("http://webtrack.example/PullTransferDataFile", RequestNamespace = "http://webtrack.example/", ResponseNamespace = "http://webtrack.example/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(DataType = "base64Binary")]
        public byte[] PullTransferDataFile(string appArea, string fileName)
        {
            object[] results = this.Invoke("PullTransferDataFile", new object[] { appArea, fileName });
            // The serializer has already decoded the reply's base64 element into bytes.
            return ((byte[])(results[0]));
        }

        public new void CancelAsync(object userState)
        {
            // Forwards to the base class; userState must be the object given to
            // PushTransferDataFileAsync.
            base.CancelAsync(userState);
        }
    }

    [XmlType(Namespace = "http://webtrack.example/")]
    [XmlRoot(Namespace = "http://webtrack.example/", IsNullable = false)]
    public partial class WebTrackAuthenticationHeader : SoapHeader
    {
        /// <summary>
        /// Header payload as raw bytes, serialized as base64 under the header's XML namespace.
        /// </summary>
        private byte[] bufferField;

        [XmlElement(DataType = "base64Binary")]
        public byte[] Buffer
        {
            get { return this.bufferField; }
            set { this.bufferField = value; }
        }
    }
}
