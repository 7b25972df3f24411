using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.WebServices.Android.DocumentService;

namespace Brironix.VelroDex.WebServices.Android.Util
{
    public static class DocumentTypeHelper
    {
        /// <summary>
        /// The display name of a document type, as the common DocumentType describes it.
        /// </summary>
        public static string Name(DocumentType documentType)
        {
#pragma warning disable 618
            return ((Brironix.VelroDex.Common.Objects.Enumerations.DocumentType)(int)documentType).GetDescription();
#pragma warning restore 618
        }
    }
}
