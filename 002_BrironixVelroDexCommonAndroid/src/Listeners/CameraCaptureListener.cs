/*
 * Drives the still-capture state machine of a CameraPreview2 from Camera2 capture results. Each
 * completed or partial result is checked against the preview's State, and the autofocus and
 * auto-exposure states decide whether to take the picture now, run the precapture sequence, or
 * wait for a later result. The listener shares State with the preview and sets it to ImageCaptured
 * before calling TakePicture, so results arriving afterwards match no case and do nothing.
 */
using System;
using Android.Hardware.Camera2;
using Brironix.VelroDex.Common.Android.Controls;
using Brironix.VelroDex.Common.Objects.Enumerations;

namespace Brironix.VelroDex.Common.Android.Listeners
{
	public class CameraCaptureListener : CameraCaptureSession.CaptureCallback
	{
		private readonly CameraPreview2 cameraPreview;

		public CameraCaptureListener(CameraPreview2 sender)
		{
			// A null sender throws at construction, so Process can rely on the preview being set.
			cameraPreview = sender ?? throw new ArgumentNullException("owner");			 
		}
		public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
		{
			Process(result);
		}

		/// <summary>
		/// Partial results go through the same logic, so the state can advance before the full
		/// result arrives.
		/// </summary>
		public override void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult)
		{
			Process(partialResult);
		}

		private void Process(CaptureResult result)
		{
			switch (cameraPreview.State)
			{
				case CameraState.WaitingLock:
					{
						Java.Lang.Integer afState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAfState);
						// A null autofocus state means the result carries no AF information, so
						// the picture is taken straight away.
						if (afState == null)
						{							 
							cameraPreview.State = CameraState.ImageCaptured;
							cameraPreview.TakePicture();
						}
						else if (((int)ControlAFState.FocusedLocked == afState.IntValue()) ||
								((int)ControlAFState.NotFocusedLocked == afState.IntValue()))
						{
							// ControlAeState can be null on some devices
							Java.Lang.Integer aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
							// With focus locked, a converged or missing exposure state allows
							// capture at once; any other exposure state makes the preview run the
							// precapture sequence first.
							if (aeState == null || aeState.IntValue() == (int)ControlAEState.Converged)
							{
								cameraPreview.State = CameraState.ImageCaptured;
								cameraPreview.TakePicture();
							}
							else
							{
								cameraPreview.RunPrecaptureSequence();
							}
						}
						break;
					}
				case CameraState.WaitingPrecapture:
					{
						// ControlAeState can be null on some devices
						Java.Lang.Integer aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
						// The wait ends once exposure reports Precapture or FlashRequired, or no
						// state at all; from then on, results are watched for the end of
						// precapture.
						if (aeState == null ||
								aeState.IntValue() == (int)ControlAEState.Precapture ||
								aeState.IntValue() == (int)ControlAEState.FlashRequired)
						{
							cameraPreview.State = CameraState.WaitingNonPrecapture;
						}
						break;
					}
				case CameraState.WaitingNonPrecapture:
					{
						// ControlAeState can be null on some devices
						Java.Lang.Integer aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
						// Any exposure state other than Precapture means the sequence has
						// finished, so the picture is taken.
						if (aeState == null || aeState.IntValue() != (int)ControlAEState.Precapture)
						{
							cameraPreview.State = CameraState.ImageCaptured;
							cameraPreview.TakePicture();
						}
						break;
					}
			}
		}
	}
}
