/*
 * Hands the capture session to an optional action when a Camera2 capture request completes; with
 * no action set, completion does nothing.
 */
using System;
using Android.Hardware.Camera2;

namespace Brironix.VelroDex.Common.Android.Listeners
{
	public class CapturePictureListener : CameraCaptureSession.CaptureCallback
	{
		public Action<CameraCaptureSession> OnCaptureCompletedAction;

		public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
		{
			OnCaptureCompletedAction?.Invoke(session);
		}
	}
}
