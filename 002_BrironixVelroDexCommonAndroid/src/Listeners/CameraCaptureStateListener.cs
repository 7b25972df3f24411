using System;
using Android.Hardware.Camera2;

namespace Brironix.VelroDex.Common.Android.Listeners
{
	public class CameraCaptureStateListener : CameraCaptureSession.StateCallback
	{
		/// <summary>
		/// Receive the session once it is configured, or when configuring it failed.
		/// </summary>
		public Action<CameraCaptureSession> OnConfiguredAction;
		public Action<CameraCaptureSession> OnConfigureFailedAction;

		public override void OnConfigured(CameraCaptureSession session)
		{
			OnConfiguredAction?.Invoke(session);
		}

		public override void OnConfigureFailed(CameraCaptureSession session)
		{
			OnConfigureFailedAction?.Invoke(session);
		}
	}
}
