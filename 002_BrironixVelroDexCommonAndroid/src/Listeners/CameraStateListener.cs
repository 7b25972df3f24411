/*
 * Forwards CameraDevice open, disconnect and error callbacks to the CameraPreview2 in the public
 * Camera field. If Camera is null, OnOpened and OnDisconnected return at once, while OnError still
 * closes the device.
 */
using Android.Hardware.Camera2;
using Brironix.VelroDex.Common.Android.Controls;

namespace Brironix.VelroDex.Common.Android.Listeners
{
	public class CameraStateListener : CameraDevice.StateCallback
	{
		public CameraPreview2 Camera;

		public override void OnOpened(CameraDevice camera)
		{
			if (Camera == null) return;
			Camera.CameraDevice = camera;
			Camera.StartPreview();
			Camera.IsCameraOpening = false;
		}

		public override void OnDisconnected(CameraDevice camera)
		{
			if (Camera == null) return;

			camera.Close();
			Camera.CameraDevice = null;
			Camera.IsCameraOpening = false;
		}

		public override void OnError(CameraDevice camera, CameraError error)
		{
			camera.Close();
			if (Camera == null) return;
			Camera.CameraDevice = null;
			Camera.IsCameraOpening = false;
		}
	}
}
