/*
 * Copies the first plane of the newest ImageReader image into a byte array sized to the buffer's
 * capacity and raises PictureTaken with it. An exception skips the event, and the image is closed
 * either way.
 */
using System;
using Android.Media;

namespace Brironix.VelroDex.Common.Android.Listeners
{
	public class ImageAvailableListener : Java.Lang.Object, ImageReader.IOnImageAvailableListener
	{
		public event EventHandler<byte[]> PictureTaken;

		public void OnImageAvailable(ImageReader reader)
		{
			Image image = null;
			try
			{
				image = reader.AcquireLatestImage();
				Java.Nio.ByteBuffer buffer = image.GetPlanes()[0].Buffer;
				byte[] bytes = new byte[buffer.Capacity()];
				buffer.Get(bytes);

				PictureTaken?.Invoke(this, bytes);
			}
			catch (Exception)
			{
			}
			finally
			{
				image?.Close();
			}
		}
	}
}
