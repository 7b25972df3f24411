/*
 * Registers an IPhotographer with the Xamarin.Forms DependencyService. Photos go through a private
 * Snapshot subclass of DependencyDeviceCameraImpl, which raises the camera or library image
 * counters by request code after each base result. TakePictureAsync awaits one image and passes it
 * to an optional callback, then disposes its Snapshot. GetNewCamera returns a Snapshot that the
 * caller owns. ResizeImage scales a bitmap and re-encodes it as JPEG.
 */
[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.DependencyServiceImpl.DependencyPhotographerImpl))]
namespace Brironix.VelroDex.Common.Android.DependencyServiceImpl
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading.Tasks;

	using global::Android.App;
	using global::Android.Content;
	using global::Android.Graphics;

	using Brironix.VelroDex.Common.Android.DependencyServiceImpl;
	using Brironix.VelroDex.Common.Interfaces;
	using Brironix.VelroDex.Common.Objects;
	using Brironix.VelroDex.Common.Util;

	public class DependencyPhotographerImpl : IPhotographer
	{
		private class Snapshot : DependencyDeviceCameraImpl, ISnapshot
		{
			public Snapshot() : base(withResult: true)
			{
			}

			/// <summary>
			/// The count is taken before the base call so that request code 3 adds only the images
			/// the base appended: 2 before and 5 after adds 3. Codes 1 and 2 add one image each,
			/// and other codes change nothing.
			/// </summary>
			protected override void OnResult(Result resultCode, int requestCode, Intent data, TaskCompletionSource<ConfirmationImage> task)
			{
				int num = images?.Count ?? 0;
				base.OnResult(resultCode, requestCode, data, task);
				if (this.images == null)
				{
					return;
				}

				switch (requestCode)
				{
					case 1:
						((IPhotoCamera)this).ImagesFromCamera++;
						break;
					case 2:
						((IPhotoCamera)this).ImagesFromLibrary++;
						break;
					case 3:
						((IPhotoCamera)this).ImagesFromLibrary += this.images.Count - num;
						break;
				}
			}
		}
		public DependencyPhotographerImpl()
		{
		}

		public async Task<TImage> TakePictureAsync<TImage>(Action<TImage> onPictureTakenCallback = null) where TImage : ConfirmationImage
		{
			using (Snapshot snapshot = new Snapshot())
			{
				ConfirmationImage confirmationImage = await snapshot.TakePictureAsync();
				// The cast throws InvalidCastException if the camera returns a ConfirmationImage
				// that is not a TImage.
				TImage val = (TImage)confirmationImage;
				onPictureTakenCallback?.Invoke(val);
				return val;
			}
		}

		public Task<IEnumerable<TImage>> PickImagesFromLibraryAsync<TImage>(Action<IEnumerable<TImage>> onPickedImagesCallback) where TImage : ConfirmationImage
		{
			using (new Snapshot())
			{
				return null;
			}
		}

		public IPhotoCamera GetNewCamera()
		{
			return new Snapshot();
		}

		public byte[] ResizeImage(byte[] imageData, float width, float height, int quality)
		{
			Bitmap original = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
			float originalWidth = original.Width;
			float originalHeight = original.Height;
			// The longer side sets the scale: a 4000x3000 photo with width 800 gives scale 0.2 and
			// an 800x600 result. Square and portrait images scale by height.
			float scale = (originalWidth > originalHeight) ? (width / originalWidth) : (height / originalHeight);
			float scaledHeight = originalHeight * scale;
			float scaledWidth = originalWidth * scale;
			Bitmap scaled = Bitmap.CreateScaledBitmap(original, (int)scaledWidth, (int)scaledHeight, false);
			using (MemoryStream memoryStream = new MemoryStream())
			{
				scaled.Compress(Bitmap.CompressFormat.Jpeg, quality, memoryStream);
				scaled.Recycle();
				original.Recycle();
				return memoryStream.ToArray();
			}
		}
	}
}
