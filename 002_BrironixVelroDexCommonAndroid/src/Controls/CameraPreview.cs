/*
 * Hosts an Android camera preview inside a custom view: a child SurfaceView shows the frames, and
 * this view handles the surface and picture callbacks itself. The constructor opens camera 0 and
 * turns on continuous autofocus where the camera offers it. Assigning Preview refreshes the
 * supported preview sizes and requests layout, so OnMeasure can pick a size that fits the measured
 * view. SurfaceCreated binds the camera to the surface, and SurfaceChanged applies the chosen size
 * and display rotation, then restarts the preview. TakePicture delivers JPEG bytes through
 * OnPictureTaken, which raises PictureTaken with the rotation last computed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using Android.Views;

namespace Brironix.VelroDex.Common.Android.Controls
{
    /// <summary>
    /// Acts as its own shutter, preview and picture callback, so TakePicture can pass this instance
    /// for each of those roles.
    /// </summary>
    public sealed class CameraPreview : AbstractCameraPreview, ISurfaceHolderCallback, global::Android.Hardware.Camera.IPictureCallback,
        global::Android.Hardware.Camera.IPreviewCallback, global::Android.Hardware.Camera.IShutterCallback
    {
        /// <summary>
        /// Camera id that SurfaceChanged passes to GetCameraInfo; the constructor opens the same id
        /// 0.
        /// </summary>
        public const int REAR_CAMERA = 0;
        private readonly SurfaceView surfaceView;
        private readonly ISurfaceHolder holder;
        private readonly IWindowManager windowManager;
        /// <summary>
        /// Set by OnMeasure and read by SurfaceChanged; it stays null until a measure pass runs
        /// with the supported sizes known.
        /// </summary>
        private Camera.Size previewSize;

        private IList<Camera.Size> supportedPreviewSizes;
        public override event EventHandler<Common.Objects.PictureTakenEventArgs> PictureTaken;

        /// <summary>
        /// Backing field of Preview; null after Release.
        /// </summary>
        private global::Android.Hardware.Camera camera;

        public CameraPreview(Context context) : base(context)
        {
            surfaceView = new SurfaceView(context);
            AddView(surfaceView);

            // Supplies the current display rotation that SurfaceChanged turns into degrees.
            windowManager = (IWindowManager)base.Context.GetSystemService("window").JavaCast<IWindowManager>();
            holder = surfaceView.Holder;
            // Registering this view as the holder callback makes SurfaceCreated, SurfaceChanged
            // and SurfaceDestroyed fire for the child surface.
            holder.AddCallback(this);

            //Default to rear camera
            this.Preview = global::Android.Hardware.Camera.Open(0);

            // Parameters are fetched, edited and written back as a whole; editing the local copy
            // alone does not change the camera.
            var parameters = this.Preview.GetParameters();
            // Continuous autofocus for stills, applied only on cameras that support this mode.
            if (parameters.SupportedFocusModes != null && parameters.SupportedFocusModes.Contains("continuous-picture"))
            {
                parameters.FocusMode = "continuous-picture";
                this.Preview.SetParameters(parameters);
            }
        }

        private Camera Preview
        {
            get => camera;
            set
            {
                camera = value;
                

                if (camera != null)
                {
                    // The list is cached so each OnMeasure can choose from it, and RequestLayout
                    // makes a new measure pass run with it.
                    supportedPreviewSizes = this.Preview.GetParameters().SupportedPreviewSizes;
                    this.RequestLayout();
                }
            }
        }

        public override void TakePicture()
        {
            // Runs on a worker task; this instance is passed as the shutter and JPEG callback and
            // null as the raw callback, so OnShutter and then OnPictureTaken fire.
            Task.Run(() => { this.Preview.TakePicture(this, null, this); });  
        }

        public override void Release()
        {
            // A second Release, as from Dispose after an element change, finds no camera.
            this.Preview?.Release();
            // Assigning null through the setter skips the size refresh and the layout request.
            this.Preview = null;
        }

        public override bool HasFlash()
        {
            // A camera without flash reports a null list of flash modes, and that is all this
            // checks.
            return this.Preview.GetParameters().SupportedFlashModes != null;
        }

        /// <summary>
        /// Switches the flash on/off.
        /// </summary>
        /// <param name="onOff">If set to <c>true</c> on.</param>
        public override void SwitchFlash(bool onOff)
        {
            if (HasFlash())
            {
                var mParameters = this.Preview.GetParameters();
                // Only "on" and "off" are ever set here.
                var mode = onOff ? "on" : "off";
                mParameters.FlashMode = mode;
                Preview.SetParameters(mParameters);
            }
        }
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The view takes whatever size the parent's measure specs allow; the preview's aspect
            // ratio does not shape it.
            int width = ResolveSize(SuggestedMinimumWidth, widthMeasureSpec);
            int height = ResolveSize(SuggestedMinimumHeight, heightMeasureSpec);
            SetMeasuredDimension(width, height);

            if (supportedPreviewSizes != null)
            {
                previewSize = GetOptimalPreviewSize(supportedPreviewSizes, width, height);
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Exact specs of this view's own size make the child surface fill it; for example,
            // bounds 0..1080 by 0..1920 give a 1080 by 1920 surface.
            var width = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var height = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            //This will force the surface to use the entire screen view. Aspect ratio might be less than ideal.
            surfaceView.Measure(width, height);
            surfaceView.Layout(0, 0, r - l, b - t);
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            try
            {
                if (Preview != null)
                {
                    // Any exception while binding is written to debug output and swallowed, which
                    // leaves the camera without a display.
                    Preview.SetPreviewDisplay(holder);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(@"		ERROR: ", ex.Message);
            }
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            if (Preview != null)
            {
                // Frames stop before the surface goes away; the camera stays open until Release.
                Preview.StopPreview();
            }
        }



        /// <summary>
        /// Picks the supported size whose height is closest to the view's shorter side, first among
        /// sizes whose width-to-height ratio is within 0.1 of the view's. Example: a 1080 by 1920
        /// view has ratio 0.5625 and target height 1080. A 1920x1080 size has ratio 1.78, so the
        /// first pass rejects it. If nothing matches, the second pass takes the size whose height
        /// is nearest 1080.
        /// </summary>
        private Camera.Size GetOptimalPreviewSize(IList<global::Android.Hardware.Camera.Size> sizes, int w, int h)
        {

            double aspectTolerance = 0.1;
            double targetRatio = (double)w / h;

            if (sizes == null) 
                return null;

            global::Android.Hardware.Camera.Size optimalSize = null;
            double minDiff = Double.MaxValue;

            int targetHeight = Math.Min(h, w);

            // Find size
            foreach (global::Android.Hardware.Camera.Size size in sizes)
            {
                double ratio = (double) size.Width / size.Height;
                if ((Math.Abs(ratio - targetRatio) > aspectTolerance))
                    continue;
                // Strict less-than keeps the first of several equally close sizes.
                if (Math.Abs(size.Height - targetHeight) < minDiff)
                {
                    optimalSize = size;
                    minDiff = Math.Abs(size.Height - targetHeight);
                }
            }

            // Cannot find the one match the aspect ratio, ignore the requirement
            if (optimalSize == null)
            {
                minDiff = Double.MaxValue;
                foreach (global::Android.Hardware.Camera.Size size in sizes)
                {
                    // is_w_gt_h is true only for a square view, so square sizes are skipped unless
                    // the view is square.
                    bool is_w_gt_h = h == w;
                    if (size.Height == size.Width && !is_w_gt_h) continue;
                    // Less-or-equal here lets a later size win a tie.
                    if (Math.Abs(size.Height - targetHeight) <= minDiff)
                    {
                        optimalSize = size;
                        minDiff = Math.Abs(size.Height - targetHeight);
                    }
                }
            }

            // The requested dimensions, every supported size and the choice are written to the
            // console.
            Console.WriteLine(string.Format("w:{0}, h:{1}", w, h));
            foreach (global::Android.Hardware.Camera.Size size in sizes)
            {
                Console.WriteLine(string.Format("****** Height: {0}, Width: {1}", size.Height, size.Width));
            }

            Console.WriteLine(string.Format("OptimalSize Height: {0}, Width: {1}", optimalSize.Height, optimalSize.Width));
            return optimalSize;
        }

        public void SurfaceChanged(ISurfaceHolder holder, global::Android.Graphics.Format format, int width, int height)
        {
            global::Android.Hardware.Camera.Parameters parameters = null;
           
            parameters = Preview.GetParameters();
            // previewSize must already come from OnMeasure; the new size only takes effect through
            // SetParameters below.
            parameters.SetPreviewSize(previewSize.Width, previewSize.Height);
           
            Camera.CameraInfo camInfo = new Camera.CameraInfo();
            Camera.GetCameraInfo(REAR_CAMERA, camInfo);

            int degrees = 0;
            switch (windowManager.DefaultDisplay.Rotation)
            {
                case SurfaceOrientation.Rotation0:
                    degrees = 0;
                    break;
                case SurfaceOrientation.Rotation90:
                    degrees = 90;
                    break;
                case SurfaceOrientation.Rotation180:
                    degrees = 180;
                    break;
                case SurfaceOrientation.Rotation270:
                    degrees = 270;
                    break;
            }

            // Display orientation for a back camera is the sensor orientation minus the display
            // rotation, kept in 0..359. Example: a sensor at 90 with the display at 0 gives 90,
            // and with the display at 270 gives (90 - 270 + 360) % 360 = 180.
            RotationDegrees = (camInfo.Orientation - degrees + 360) % 360;
           
            // Uses the backing field directly; it is the same camera as Preview.
            camera.SetDisplayOrientation(RotationDegrees);

            // The preview is stopped around SetParameters because Android expects the preview size
            // to change only while the preview is stopped.
            Preview.StopPreview();
            Preview.SetParameters(parameters);
            Preview.StartPreview();
        }

        public void OnPictureTaken(byte[] data, Camera camera)
        {

            Task.Run(() =>
            {
                // Android stops the preview once a picture is taken, so it is restarted before
                // subscribers get the JPEG bytes.
                this.Preview.StartPreview();
                // RotationDegrees is the value from the last SurfaceChanged, which lets a consumer
                // turn the image to match the display.
                var photo = new Common.Objects.PictureTakenEventArgs() { Photo = data, RotationDegrees = this.RotationDegrees };
                // The event is raised on a worker thread, not on the UI thread.
                this.PictureTaken?.Invoke(this, photo);
            });



        }

        void global::Android.Hardware.Camera.IPreviewCallback.OnPreviewFrame(byte[] data, Camera camera)
        {
            //Runs on each frame, if you want to run image processing on the image you would do it here.
        }

        void global::Android.Hardware.Camera.IShutterCallback.OnShutter()
        {
            //Runs when the shutter fires.
        }
    }
}
