/*
 * Declares contracts that platform code implements for the shared Xamarin.Forms layer: barcode
 * scanning, a deprecated camera, data-template binding, toast messages, document-type conversion
 * and a geographic coordinate. Only signatures live here, so behaviour depends on each
 * implementation.
 */
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common
{
    public interface IBarCode
    {
        System.Boolean IsZXingAppInstalled();

        System.Threading.Tasks.Task<System.Collections.Generic.List<System.String>> ScanHyphenSeparatedCode();

        /// <summary>
        /// The optional argument defaults to false, so callers that omit it do not request the
        /// front camera.
        /// </summary>
        System.Threading.Tasks.Task<System.String> ScanCode(System.Boolean useFrontCameraIfAvailable = false);
    }

    /// <summary>
    /// Any use of this interface raises a compiler warning that directs callers to ISnapshot.
    /// </summary>
    [System.Obsolete("Obsolete. Use ISnapshot")]
    public interface IDeviceCamera : IPhotoCamera, System.IDisposable
    {
        System.String FrontCameraID { get; }

        System.Boolean HasCamera { get; }

        System.Int32 GetImagesCount();

        System.Collections.Generic.List<ConfirmationImage> GetImagesList();

        void ClearImagesList();

        System.Byte[] SetWhiteBackground(System.Byte[] image);

        System.Threading.Tasks.Task<System.Boolean> HasCameraAsync();
    }

    public interface IDataTemplate
    {
        DataTemplate VisualContext { get; }

        System.Collections.IList CreateDataContext();

        void Focus(System.Object bindingContext = null);
    }

    public interface IDependencyMessage
    {
        void Show(System.String message, System.Boolean isLongTimeDuration = false, ToastType toastType = ToastType.Info);
    }

    public interface IDocumentType
    {
        /// <summary>
        /// Pairs with DocumentTypeString to convert a document type between its text form and its
        /// integer form.
        /// </summary>
        System.Int32 DocumentTypeEnum(System.String documentTypeString);

        System.String DocumentTypeString(System.Int32 documentTypeValue);
    }

    public interface ICoordinate
    {
        System.Double Latitude { get; set; }

        System.Double Longitude { get; set; }

        System.Double Altitude { get; set; }

        System.Int32 Distance { get; set; }
    }
}
