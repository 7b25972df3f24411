/*
 * Converts document-type enums by matching descriptions against the app's supported types, and
 * wraps image bytes as Xamarin.Forms image sources.
 */
using System.IO;
using System.Linq;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.Util;
using Xamarin.Forms;
using DocumentType = Brironix.VelroDex.Common.Objects.Enumerations.DocumentType;

namespace Brironix.VelroDex.Delivery.Objects
{
	public static class DeliveryUtils
	{
		/// <summary>
		/// Converts from <see cref="DocumentTypes"/> enum to <see cref="DocumentType"/> enum.
		/// </summary>
		/// <param name="documentType">Document type.</param>
		/// <returns>Converted <see cref="DocumentType"/>.</returns>
		public static DocumentType ToDocumentType(this DocumentTypes documentType)
		{
			// Picks the first supported scan/track type whose description equals the input's,
			// ignoring case under the current culture.
			var docType = DeliveryApp.Instance.GetSupportedScanTrackDocTypes().Where(w => string.Compare(w.GetDescription(), documentType.GetDescription(), System.StringComparison.CurrentCultureIgnoreCase) == 0)?.FirstOrDefault();
			if (docType == null)
			{
				// Reached when no supported type shares the description, so callers get an
				// exception instead of a default value.
				throw new System.NotImplementedException("This Document Type is not supported");
			}

			return (DocumentType)docType;
		}
	}

	public class ImageConfirmationSource
	{
		public ImageConfirmationSource(ConfirmationImage confirmationImage)
		{
			// The factory builds a new MemoryStream over the same bytes on each read, so the image
			// can be reloaded.
			ImageSource = ImageSource.FromStream(() => new MemoryStream(confirmationImage.ImageData));
		}

		public ImageConfirmationSource(byte[] data)
		{
			ImageSource = ImageSource.FromStream(() => new MemoryStream(data));
		}

		public ImageSource ImageSource { get; private set; }
	}
}
