/*
 * Shows a live Camera2 preview in a TextureView and captures still JPEGs, raising PictureTaken
 * with the image bytes. When the texture surface becomes available, a background handler thread
 * starts, SetUpCameraOutputs picks the camera, photo size and preview size and creates the
 * ImageReader, and the camera is opened through cameraStateListener. StartPreview then opens a
 * session over the texture and ImageReader surfaces, and UpdatePreview starts a repeating preview
 * request. TakePicture pauses that request for one still capture, after which UnlockFocus cancels
 * autofocus and resumes it. Destroying the surface closes the session, device and reader and stops
 * the thread, so the cycle can run again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.Params;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Brironix.VelroDex.Common.Android.Listeners;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Java.Lang;
using Xamarin.Forms;
using TextureView = Android.Views.TextureView;
using Size = Android.Util.Size;

namespace Brironix.VelroDex.Common.Android.Controls
{
    public class CameraPreview2 : AbstractCameraPreview, TextureView.ISurfaceTextureListener
    {
        private CameraManager cameraManager;
        private string cameraID;
        private readonly CameraStateListener cameraStateListener;
        private readonly CameraCaptureListener cameraCaptureListener;

        private readonly LensFacing lensFacing;
        /// <summary>
        /// Fetched once and kept across later openings, because SetUpCameraOutputs reads them only
        /// while this is null.
        /// </summary>
        private Size[] supportedJPEGSizes;
        private bool hasFlash;

        private ImageReader imageReader;
        /// <summary>
        /// Delivers session, capture and ImageReader callbacks; it is null before
        /// StartBackgroundThread and after a completed StopBackgroundThread.
        /// </summary>
        private Handler backgroundHandler;
        private HandlerThread backgroundThread;
        /// <summary>
        /// Chosen in SetUpCameraOutputs; StartPreview does nothing while it is null.
        /// </summary>
        private Size previewSize;
        readonly TextureView cameraTexture;
        private CaptureRequest.Builder previewBuilder;
        private CaptureRequest.Builder captureBuilder;
        private CameraCaptureSession previewSession;
        /// <summary>
        /// Built in UpdatePreview and reused by UnlockFocus to resume the preview stream.
        /// </summary>
        private CaptureRequest previewRequest;
        private bool isFlashOn;
        public bool IsCameraOpening { get; set; }

        /// <summary>
        /// JPEG output size used when the camera reports no JPEG sizes; otherwise
        /// SetUpCameraOutputs replaces it with the GetOptimalSize pick.
        /// </summary>
        Size idealPhotoSize = new Size(480, 640);

        /// <summary>
        /// Null means no open device; StartPreview, UpdatePreview and TakePicture return early
        /// while it is null.
        /// </summary>
        public CameraDevice CameraDevice;

        public override event EventHandler<PictureTakenEventArgs> PictureTaken;

        public CameraPreview2(Context context) : base(context)
        {
            LocalContext = context;
            // Registering this as the listener means the texture's availability and destruction
            // are what open and close the camera.
            cameraTexture = new TextureView(context) { SurfaceTextureListener = this };
            AddView(cameraTexture);
            cameraStateListener = new CameraStateListener { Camera = this };
            cameraCaptureListener = new CameraCaptureListener(this);
        }

        /// <summary>
        /// Set here only by UnlockFocus (Preview) and RunPrecaptureSequence (WaitingForPrecapture).
        /// </summary>
        public CameraState State { get; set; }

        public override bool HasFlash()
        {
            return hasFlash;
        }

        /// <summary>
        /// IsCameraOpening stops a second open while one is already in progress; surface teardown
        /// sets it back to false.
        /// </summary>
        private void OpenCamera(int width, int height)
        {
            if (LocalContext == null || IsCameraOpening)
            {
                return;
            }

            IsCameraOpening = true;

            // Must run first: it assigns cameraManager and cameraID, used in the next call, and
            // creates the ImageReader that the capture session needs later.
            SetUpCameraOutputs(width, height);

            // A null handler makes the state callbacks arrive on the calling thread's looper.
            cameraManager.OpenCamera(cameraID, cameraStateListener, null);
        }

        public void StartPreview()
        {
            // If the device, the texture or the chosen size is not ready yet, the call does
            // nothing.
            if (CameraDevice == null || !cameraTexture.IsAvailable || previewSize == null)
            {
                return;
            }

            var texture = cameraTexture.SurfaceTexture;
            global::Android.Graphics.SurfaceTexture surfaceTexture = texture;
            // Sizes the texture buffer to the chosen preview size rather than to the view's size.
            surfaceTexture.SetDefaultBufferSize(previewSize.Width, previewSize.Height);
            var surface = new Surface(texture);
            previewBuilder = CameraDevice.CreateCaptureRequest(CameraTemplate.Preview);
            previewBuilder.AddTarget(surface);

            // Both surfaces must be configured here because TakePicture later targets
            // imageReader.Surface, and Camera2 only accepts request targets that belong to the
            // session.
            CameraDevice.CreateCaptureSession(new List<Surface>() {surface, imageReader.Surface},
                new CameraCaptureStateListener()
                {
                    OnConfigureFailedAction = (session) => { },
                    OnConfiguredAction = (session) =>
                    {
                        // Stored before UpdatePreview, which returns early while previewSession is
                        // null.
                        previewSession = session;
                        UpdatePreview();
                    }
                }, backgroundHandler);
        }

        private void UpdatePreview()
        {
            if (CameraDevice == null || previewSession == null)
            {
                return;
            }

            // This sets the Focus mode for normal image capture.
            previewBuilder.Set(CaptureRequest.ControlAfMode, (int) ControlAFMode.ContinuousPicture);

            // The flash setting is fixed when the request is built, so SwitchFlash affects the
            // preview only after the next rebuild.
            SetFlash(previewBuilder);

            previewRequest = previewBuilder.Build();

            // this Call continually sends picture data to our camera preview and lets it
            // show us what the camera sees.
            previewSession.SetRepeatingRequest(
                previewRequest,
                cameraCaptureListener,
                backgroundHandler);
        }

        private void SetUpCameraOutputs(int width, int height)
        {
            cameraManager = (CameraManager) LocalContext.GetSystemService(Context.CameraService);

            var ids = cameraManager.GetCameraIdList();

            // Requires at least one camera ID; ids[0] stays selected if the loop reassigns
            // nothing.
            cameraID = ids[0];

            // Not all cameras have a Lens Facing Feature that we need.
            // The Front and rear facing camera might have different capabilities.

            for (var i = 0; i < ids.Length; i++)
            {
                var lensCharacteristicCheck = (Integer) cameraManager.GetCameraCharacteristics(ids[i])
                    .Get(CameraCharacteristics.LensFacing);
                if (lensCharacteristicCheck == null || lensCharacteristicCheck != Integer.ValueOf((int) lensFacing))
                {
                    cameraID = ids[i];
                }
            }

            var characteristics = cameraManager.GetCameraCharacteristics(cameraID);
            var map = (StreamConfigurationMap) characteristics
                .Get(CameraCharacteristics.ScalerStreamConfigurationMap);

            if (supportedJPEGSizes == null && characteristics != null)
            {
                supportedJPEGSizes = ((StreamConfigurationMap) characteristics
                    .Get(CameraCharacteristics.ScalerStreamConfigurationMap)).GetOutputSizes((int) ImageFormatType.Jpeg);
            }

            if (supportedJPEGSizes != null && supportedJPEGSizes.Length > 0)
            {
                // The arguments arrive as h=1050 and w=1400, so the target is a 4:3 ratio
                // (1400/1050 ≈ 1.33) with a height near 1050.
                idealPhotoSize = GetOptimalSize(supportedJPEGSizes, 1050, 1400);
            }

            // maxImages is 1, so the reader holds one JPEG at a time.
            imageReader = ImageReader.NewInstance(idealPhotoSize.Width, idealPhotoSize.Height,
                ImageFormatType.Jpeg, 1);

            var imageAvailableListener = new ImageAvailableListener();

            // Each image the reader delivers becomes a PictureTaken event, stamped with the local
            // time of delivery.
            imageAvailableListener.PictureTaken += (sender, buffer) =>
            {
                PictureTakenEventArgs args = new PictureTakenEventArgs();
                args.DateTimeTaken = DateTime.Now;
                args.Photo = buffer;

                PictureTaken?.Invoke(this, args);
            };

            var flashAvailable = (Java.Lang.Boolean) characteristics.Get(CameraCharacteristics.FlashInfoAvailable);

            // A missing FLASH_INFO_AVAILABLE value counts as no flash, and SetFlash then leaves
            // the AE mode alone.
            hasFlash = flashAvailable != null && (bool) flashAvailable;

            // backgroundHandler is already set here because OnSurfaceTextureAvailable starts the
            // thread before calling OpenCamera.
            imageReader.SetOnImageAvailableListener(imageAvailableListener, backgroundHandler);

            // Passes the texture width as h and its height as w. For a 1080x1920 portrait texture
            // the target is ratio 1920/1080 ≈ 1.78 with height 1080, which matches landscape
            // sensor sizes such as 1920x1080.
            previewSize = GetOptimalSize(map.GetOutputSizes(Class.FromType(typeof(SurfaceTexture))), width, height);
        }

        /// <summary>
        /// Keeps the sizes whose width/height ratio lies within ASPECT_TOLERANCE of w/h and picks
        /// the one whose height is closest to h; on a tie the earlier size wins. If no size passes,
        /// the tolerance grows by 0.1 and the scan repeats. Example with h=1050 and w=1400:
        /// 1920x1080 (ratio 1.78) is skipped, and 1440x1080 (difference 30) beats 1280x960
        /// (difference 90).
        /// </summary>
        private Size GetOptimalSize(IList<Size> sizes, int h, int w)
        {
            double ASPECT_TOLERANCE = 0.1;
            var targetRatio = (double) w / h;

            if (sizes == null)
            {
                return null;
            }

            Size optimalSize = null;
            var minDiff = double.MaxValue;

            int targetHeight = h;

            while (optimalSize == null)
            {
                foreach (var size in sizes)
                {
                    if (System.Math.Abs((double) size.Width / size.Height - targetRatio) > ASPECT_TOLERANCE)
                    {
                        continue;
                    }

                    if (System.Math.Abs(size.Height - targetHeight) < minDiff)
                    {
                        optimalSize = size;
                        minDiff = System.Math.Abs(size.Height - targetHeight);
                    }
                }

                if (optimalSize == null)
                {
                    ASPECT_TOLERANCE += 0.1f;
                }
            }

            return optimalSize;
        }

        public void OnSurfaceTextureAvailable(global::Android.Graphics.SurfaceTexture surface, int width, int height)
        {
            // The thread must start first because SetUpCameraOutputs registers the ImageReader
            // listener on backgroundHandler.
            StartBackgroundThread();

            OpenCamera(width, height);
        }

        private void StartBackgroundThread()
        {
            backgroundThread = new HandlerThread("CameraBackground");
            backgroundThread.Start();
            backgroundHandler = new Handler(backgroundThread.Looper);
        }

        private void StopBackgroundThread()
        {
            // QuitSafely lets messages already in the queue run. Join then waits for the thread to
            // end before the fields are cleared, and the fields stay set if Join is interrupted.
            backgroundThread.QuitSafely();

            try
            {
                backgroundThread.Join();
                backgroundThread = null;
                backgroundHandler = null;
            }
            catch (InterruptedException e)
            {
                e.PrintStackTrace();
            }
        }

        public bool OnSurfaceTextureDestroyed(global::Android.Graphics.SurfaceTexture surface)
        {
            // Closes the session, then the device, then the reader; captureBuilder is dropped
            // because the closed device created it.
            previewSession?.Close();
            previewSession = null;
            CameraDevice?.Close();
            CameraDevice = null;
            imageReader?.Close();
            imageReader = null;
            captureBuilder = null;
            // Clearing the flag lets the next OnSurfaceTextureAvailable open the camera again.
            IsCameraOpening = false;
            StopBackgroundThread();
            // Returning true lets the TextureView release the SurfaceTexture itself.
            return true;
        }

        public void OnSurfaceTextureSizeChanged(global::Android.Graphics.SurfaceTexture surface, int width, int height)
        {

        }

        public void OnSurfaceTextureUpdated(global::Android.Graphics.SurfaceTexture surface)
        {

        }

        public override void Release()
        {
        }

        public override void SwitchFlash(bool onOff)
        {
            // Only stores the choice; SetFlash applies it whenever UpdatePreview, TakePicture or
            // UnlockFocus builds a request.
            isFlashOn = onOff;
        }

        public override void TakePicture()
        {
            if (LocalContext == null || CameraDevice == null)
            {
                return;
            }

            // The still-capture builder is created once per open device and reused for later
            // shots.
            if (captureBuilder == null)
            {
                captureBuilder = CameraDevice.CreateCaptureRequest(CameraTemplate.StillCapture);
            }

            captureBuilder.AddTarget(imageReader.Surface);

            // this is for focus settings
            captureBuilder.Set(CaptureRequest.ControlAfMode, (int) ControlAFMode.ContinuousPicture);

            SetFlash(captureBuilder);

            // Pauses the repeating preview so the still request runs alone; UnlockFocus restarts
            // the preview once the capture completes.
            previewSession.StopRepeating();

            // With a null handler, the completion callback runs on the calling thread's looper.
            previewSession.Capture(captureBuilder.Build(), new CapturePictureListener()
            {
                OnCaptureCompletedAction = (session) =>
                {
                    UnlockFocus();
                }
            }, null);
        }

        /// <summary>
        /// Runs after a still capture completes. It sends one request with the AF trigger set to
        /// Cancel, then resumes the repeating preview with previewRequest as UpdatePreview built
        /// it, not with a fresh build of previewBuilder.
        /// </summary>
        public void UnlockFocus()
        {
            try
            {
                previewBuilder.Set(CaptureRequest.ControlAfTrigger, (int) ControlAFTrigger.Cancel);

                SetFlash(previewBuilder);

                previewSession.Capture(
                    previewBuilder.Build(),
                    cameraCaptureListener,
                    backgroundHandler);

                State = CameraState.Preview;

                previewSession.SetRepeatingRequest(
                    previewRequest,
                    cameraCaptureListener,
                    backgroundHandler);
            }
            catch (CameraAccessException e)
            {
                e.PrintStackTrace();
            }
        }

        public void SetFlash(CaptureRequest.Builder requestBuilder)
        {
            if (hasFlash)
            {
                // Leaves the AE mode untouched when the camera reports no flash. isFlashOn selects
                // always-flash or plain auto-exposure.
                requestBuilder.Set(CaptureRequest.ControlAeMode,
                    (int) (isFlashOn ? ControlAEMode.OnAlwaysFlash : ControlAEMode.On));
            }
        }

        /// <summary>
        /// Sends one preview-template request with the AF trigger set to Start; the repeating
        /// preview keeps running and State does not change.
        /// </summary>
        public void Capture()
        {
            try
            {
                previewBuilder.Set(CaptureRequest.ControlAfTrigger, (int) ControlAFTrigger.Start);

                previewSession.Capture(
                    previewBuilder.Build(),
                    cameraCaptureListener,
                    backgroundHandler);
            }
            catch (CameraAccessException e)
            {
                e.PrintStackTrace();
            }
        }

        public void RunPrecaptureSequence()
        {
            try
            {
                previewBuilder.Set(CaptureRequest.ControlAePrecaptureTrigger,
                    (int) ControlAEPrecaptureTrigger.Start);

                // Set before the request is sent, so State already reads WaitingForPrecapture when
                // this request's results arrive on backgroundHandler.
                State = CameraState.WaitingForPrecapture;

                previewSession.Capture(
                    previewBuilder.Build(),
                    cameraCaptureListener,
                    backgroundHandler);
            }
            catch (CameraAccessException e)
            {
                e.PrintStackTrace();
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }
}
