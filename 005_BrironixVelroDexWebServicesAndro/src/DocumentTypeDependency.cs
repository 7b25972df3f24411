/*
 * Maps document types between an int and a string for Xamarin.Forms code, which finds this class
 * through the assembly-level dependency registration.
 */
using System;
using System.Reflection;
using Brironix.VelroDex.Common;
using Brironix.VelroDex.WebServices.Android.DocumentService;
using Brironix.VelroDex.WebServices.Android.Util;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.Android.DocumentTypeDependency))]
namespace Brironix.VelroDex.WebServices.Android
{
    /// <summary>
    /// Class DocumentTypeDependency.
    /// Implements the <see cref="IDocumentType" />
    /// </summary>
    /// <seealso cref="IDocumentType" />
    public class DocumentTypeDependency : IDocumentType
    {
        ///<inheritdoc />
        public int DocumentTypeEnum(string documentTypeString)
        {
            // Reflection finds the public static field of DocumentType whose name matches the
            // string exactly, including case, and converts its value to int. An unknown name makes
            // GetField return null, so GetValue throws.
            return (int) Convert.ChangeType(typeof(DocumentType)
                .GetField(documentTypeString, BindingFlags.Public | BindingFlags.Static)
                .GetValue(null), typeof(int));
        }

        ///<inheritdoc />
        public string DocumentTypeString(int documentTypeValue)
        {
            // The int is cast to DocumentType and DocumentTypeHelper.Name turns it into the name.
            return DocumentTypeHelper.Name((DocumentType) documentTypeValue);
        }
    }
}
