/*
 * Renders SignatureLayout, a BoxView, as a SignaturePadView colored from app resources and
 * restores any strokes already saved on the layout. When the layout raises SignatureAccepted, the
 * strokes are drawn to a JPEG temp file and stamped with EXIF date/time and, when available, GPS
 * data. The file is then read back into bytes and handed to the layout along with the strokes.
 * Clearing the pad sets the layout's image to null.
 */
using System;
using System.IO;
using System.Drawing;
using Android.Content;
using Android.Graphics;
using AndroidX.ExifInterface.Media;
using Android.Views;
using Android.Widget;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.Common.UI;
using Xamarin.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Brironix.VelroDex.Common.Objects.Enumerations;
using AColor = Android.Graphics.Color;
using Bitmap = Android.Graphics.Bitmap;
using Path = System.IO.Path;
using PointF = System.Drawing.PointF;
using SizeF = System.Drawing.SizeF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.SignatureLayout), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.SignatureLayoutRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
	public class SignatureLayoutRenderer : ViewRenderer<BoxView, SignaturePadView>
	{
		SignaturePadView nativeSignaturePadView;
		SignatureLayout signatureLayout;
		readonly Context localContext;

		public SignatureLayoutRenderer(Context context) : base(context) => localContext = context;

		protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
		{
			base.OnElementChanged(e);

			var lineColor = ((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["CepicorBlack"]).ToAndroid();
			var backgroundColor = ((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["CSignaturePadBackground"]).ToAndroid();

			if (e.OldElement != null)
			{
				// Runs before the fields are set for the new element, so they still hold the old ones.
				((SignatureLayout)e.OldElement).SignatureAccepted -= OnSignatureAccepted;
				if (nativeSignaturePadView != null)
					nativeSignaturePadView.Cleared -= OnSignatureCleared;
			}
			if (e.NewElement != null)
			{
				// After base.OnElementChanged, Element is the new element.
				signatureLayout = (SignatureLayout)Element;

				nativeSignaturePadView = new SignaturePadView(localContext)
				{
					SignatureLineColor = lineColor,
					StrokeColor = lineColor,
					StrokeWidth = 1.5F,
					CaptionTextColor = lineColor,
					ClearLabelTextColor = lineColor,
					SignaturePromptTextColor = lineColor,
				};

				signatureLayout.SignatureAccepted += OnSignatureAccepted;
				nativeSignaturePadView.Cleared += OnSignatureCleared;
				nativeSignaturePadView.SetBackgroundColor(backgroundColor);
				SetNativeControl(nativeSignaturePadView);

				// The type pattern already rules out null.
				if (signatureLayout.Strokes is PointF[][] strokes && strokes != null)
				{
					nativeSignaturePadView.LoadStrokes(strokes);
				}
			}
		}

		private void OnSignatureCleared(object sender, EventArgs e) => signatureLayout.SetImage(null);

		async System.Threading.Tasks.Task OnSignatureAccepted(object sender, EventArgs e)
		{
			// A blank pad produces nothing, so the layout keeps its previous image.
			if (!nativeSignaturePadView.IsBlank)
			{
				float height = 0;
				float width = 0;

				foreach (PointF[] points in nativeSignaturePadView.Strokes)
					foreach (PointF p in points)
					{
						// The size is the largest X and Y over all points measured from the
						// origin, not a tight box: a top point of (120.5, 40) gives 121.5 × 41
						// after the +1.
						height = p.Y > height ? p.Y : height;
						width = p.X > width ? p.X : width;
					}

				var size = new SizeF(width + 1, height + 1);
				Bitmap bitmap = nativeSignaturePadView.GetImage(AColor.Black, AColor.White, size, false, true);

				//Render high quality compressed image.
				bitmap.Density = 1200;
				byte[] bitmapData = new byte[0];

				// With this format the name is the temp path plus signature_tmp.jpg once the
				// trailing space is trimmed; the Replace only alters names that contain jpg_tmp.
				string tmpFile = string.Format("{0}{1}_tmp{2} ", Path.GetTempPath(), "signature", ".jpg").Trim();
				tmpFile = tmpFile.Replace("jpg_tmp.", "");
				using (FileStream fileStream = new FileStream(tmpFile, FileMode.Create, FileAccess.Write))
				{
					// JPEG at quality 75, written before the EXIF pass opens the same file.
					bitmap.Compress(Bitmap.CompressFormat.Jpeg, 75, fileStream);
				}

				//Capture Location of signature
				Location? xamarinLocation = null;
				Boolean locationDisabled = false;

				try
				{
					// Asks for best accuracy with a 5-second timeout. A null result shows a
					// timeout toast, and any exception is treated as location being disabled.
					var request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(5));
					xamarinLocation = await Geolocation.GetLocationAsync(request);
					if (xamarinLocation == null)
						await Alert.DisplayToastMessage("Location request timed out");
				}
				catch (Exception)
				{
					locationDisabled = true;
				}

				if (locationDisabled)
				{
					await Alert.DisplayToastMessage("Location services disabled");
				}

				//Update EXIF data in shadow image
				ExifInterface exif = new ExifInterface(tmpFile);

				if (xamarinLocation != null)
				{
					// GPS tags are written only when both a location and its altitude exist;
					// without altitude, latitude and longitude are skipped too.
					if (xamarinLocation.Altitude != null)
					{
						exif.SetAltitude((double)xamarinLocation.Altitude);

						exif.SetLatLong(xamarinLocation.Latitude, xamarinLocation.Longitude);

						// Timestamps use EXIF's colon-separated date format.
						exif.SetAttribute("GPSDateStamp", xamarinLocation.Timestamp.ToString("yyyy:MM:dd HH:mm:ss"));
					}
				}

				//Date/Time stamp
				var exifDateTime = System.DateTime.Now.ToString("yyyy:MM:dd HH:mm:ss");
				// DateTime and DateTimeOriginal both receive the device's local time at
				// acceptance.
				exif.SetAttribute("DateTime", exifDateTime);
				exif.SetAttribute("DateTimeOriginal", exifDateTime);

				// SaveAttributes writes the tags into the file, so it must come before the bytes
				// are read back.
				exif.SaveAttributes();

				//Read back EXIF data
				bitmapData = File.ReadAllBytes(tmpFile);
				// The temp file is deleted once its bytes are in memory.
				File.Delete(tmpFile);


				// Strokes are saved on the layout so a later renderer can restore them with
				// LoadStrokes.
				signatureLayout.Strokes = nativeSignaturePadView.Strokes;
				signatureLayout.SetImage(bitmapData);
			}
		}
	}
}
