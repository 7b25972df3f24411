// Stand-in for the Mono.Android Camera2 API (Android.Hardware.Camera2, ImageReader, TextureView, SurfaceTexture, HandlerThread) that 002's CameraPreview2 calls.
// The device has no Camera2 preview: CameraManager lists one camera (it answers scans with the device's "scan CODE"), but opening or querying it fails,
// so no CameraDevice, session, capture result or image is ever made; those types are abstract or only hold what is set on them.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.Hardware.Camera2
{
    public enum LensFacing { Front = 0, Back = 1, External = 2 }
    public enum CameraTemplate { Preview = 1, StillCapture = 2 }
    public enum CameraError { CameraInUse = 1, MaxCamerasInUse = 2, CameraDisabled = 3, CameraDevice = 4, CameraService = 5 }
    public enum ControlAFMode { Off = 0, Auto = 1, ContinuousPicture = 4 }
    public enum ControlAFTrigger { Idle = 0, Start = 1, Cancel = 2 }
    public enum ControlAEPrecaptureTrigger { Idle = 0, Start = 1, Cancel = 2 }
    public enum ControlAFState { Inactive = 0, FocusedLocked = 4, NotFocusedLocked = 5 }
    public enum ControlAEMode { Off = 0, On = 1, OnAutoFlash = 2, OnAlwaysFlash = 3 }
    public enum ControlAEState { Inactive = 0, Converged = 2, FlashRequired = 4, Precapture = 5 }

    public class CameraAccessException : Java.Lang.Exception { }

    public partial class CameraManager
    {
        /// <summary>
        /// Unlike Android, where OpenCamera opens a known camera ID and later calls the callback,
        /// this stub throws IllegalArgumentException for every ID, so the callback is never called.
        /// </summary>
        public void OpenCamera(string cameraId, CameraDevice.StateCallback callback, Handler handler) => throw new Java.Lang.IllegalArgumentException();
        /// <summary>
        /// Unlike Android, which returns the characteristics of a known camera ID, this stub throws
        /// IllegalArgumentException for every ID.
        /// </summary>
        public CameraCharacteristics GetCameraCharacteristics(string cameraId) => throw new Java.Lang.IllegalArgumentException();
    }

    public class CameraCharacteristics : Java.Lang.Object
    {
        public class Key : Java.Lang.Object { }
        public static readonly Key LensFacing = new Key(), ScalerStreamConfigurationMap = new Key(), FlashInfoAvailable = new Key();
        readonly Dictionary<Key, Java.Lang.Object> values = new Dictionary<Key, Java.Lang.Object>();
        internal CameraCharacteristics() { }
        public Java.Lang.Object Get(Key key) => values.TryGetValue(key, out var v) ? v : null;
    }

    public abstract class CameraDevice : Java.Lang.Object
    {
        public abstract CaptureRequest.Builder CreateCaptureRequest(CameraTemplate templateType);
        public abstract void CreateCaptureSession(IList<Surface> outputs, CameraCaptureSession.StateCallback callback, Handler handler);
        public abstract void Close();
        public abstract class StateCallback : Java.Lang.Object
        {
            public abstract void OnOpened(CameraDevice camera);
            public abstract void OnDisconnected(CameraDevice camera);
            public abstract void OnError(CameraDevice camera, CameraError error);
        }
    }

    public abstract class CameraCaptureSession : Java.Lang.Object
    {
        public abstract int Capture(CaptureRequest request, CaptureCallback listener, Handler handler);
        public abstract int SetRepeatingRequest(CaptureRequest request, CaptureCallback listener, Handler handler);
        public abstract void StopRepeating();
        public abstract void Close();
        public abstract class StateCallback : Java.Lang.Object
        {
            public abstract void OnConfigured(CameraCaptureSession session);
            public abstract void OnConfigureFailed(CameraCaptureSession session);
        }
        public abstract class CaptureCallback : Java.Lang.Object
        {
            public virtual void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result) { }
            public virtual void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult) { }
        }
    }

    public class CaptureRequest : Java.Lang.Object
    {
        public class Key : Java.Lang.Object { }
        public static readonly Key ControlAfMode = new Key(), ControlAfTrigger = new Key(), ControlAeMode = new Key(), ControlAePrecaptureTrigger = new Key();
        readonly Dictionary<Key, Java.Lang.Object> values;
        readonly List<Surface> targets;
        CaptureRequest(Dictionary<Key, Java.Lang.Object> values, List<Surface> targets) { this.values = values; this.targets = targets; }
        public class Builder : Java.Lang.Object
        {
            readonly Dictionary<Key, Java.Lang.Object> values = new Dictionary<Key, Java.Lang.Object>();
            readonly List<Surface> targets = new List<Surface>();
            internal Builder() { }
            public void AddTarget(Surface outputTarget) => targets.Add(outputTarget);
            public void Set(Key key, Java.Lang.Object value) => values[key] = value;
            public CaptureRequest Build() => new CaptureRequest(new Dictionary<Key, Java.Lang.Object>(values), new List<Surface>(targets));
        }
    }

    public class CaptureResult : Java.Lang.Object
    {
        public class Key : Java.Lang.Object { }
        public static readonly Key ControlAfState = new Key(), ControlAeState = new Key();
        readonly Dictionary<Key, Java.Lang.Object> values = new Dictionary<Key, Java.Lang.Object>();
        internal CaptureResult() { }
        public Java.Lang.Object Get(Key key) => values.TryGetValue(key, out var v) ? v : null;
    }
    public class TotalCaptureResult : CaptureResult { internal TotalCaptureResult() { } }
}

namespace Android.Hardware.Camera2.Params
{
    public class StreamConfigurationMap : Java.Lang.Object
    {
        internal StreamConfigurationMap() { }
        /// <summary>
        /// Unlike Android, which lists the sizes the camera supports for the format, this stub
        /// always returns an empty array.
        /// </summary>
        public Android.Util.Size[] GetOutputSizes(int format) => new Android.Util.Size[0];
        /// <summary>
        /// Like the format overload, this returns no sizes, whereas Android lists those supported
        /// for the class.
        /// </summary>
        public Android.Util.Size[] GetOutputSizes(Java.Lang.Class klass) => new Android.Util.Size[0];
    }
}

namespace Android.Media
{
    /// <summary>Receives the camera's pictures; with no camera none arrive, so AcquireLatestImage finds none.</summary>
    public class ImageReader : Java.Lang.Object
    {
        public interface IOnImageAvailableListener { void OnImageAvailable(ImageReader reader); }
        ImageReader() { }
        public static ImageReader NewInstance(int width, int height, ImageFormatType format, int maxImages) => new ImageReader();
        public Surface Surface { get; } = new Surface();
        /// <summary>
        /// Unlike Android, this stub discards the listener, so OnImageAvailable is never called.
        /// </summary>
        public void SetOnImageAvailableListener(IOnImageAvailableListener listener, Handler handler) { }
        public Image AcquireLatestImage() => null;
        public void Close() { }
    }
    public abstract class Image : Java.Lang.Object
    {
        public abstract Plane[] GetPlanes();
        public abstract void Close();
        public abstract class Plane : Java.Lang.Object { public abstract Java.Nio.ByteBuffer Buffer { get; } }
    }
}

namespace Android.Graphics
{
    public class SurfaceTexture : Java.Lang.Object
    {
        public void SetDefaultBufferSize(int width, int height) { }
    }
}

namespace Android.Views
{
    public class Surface : Java.Lang.Object
    {
        internal Surface() { }
        public Surface(SurfaceTexture surfaceTexture) { }
    }
    /// <summary>A view nothing draws on: its surface never becomes available.</summary>
    public class TextureView : View
    {
        public TextureView(Context context) : base(context) { }
        public bool IsAvailable => SurfaceTexture != null;
        public SurfaceTexture SurfaceTexture { get; private set; }
        public ISurfaceTextureListener SurfaceTextureListener { get; set; }
        public interface ISurfaceTextureListener
        {
            void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height);
            bool OnSurfaceTextureDestroyed(SurfaceTexture surface);
            void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height);
            void OnSurfaceTextureUpdated(SurfaceTexture surface);
        }
    }
}

namespace Android.OS
{
    /// <summary>The device runs every Handler's work on its main queue, so this thread only hands out a Looper.</summary>
    public class HandlerThread : Java.Lang.Object
    {
        public HandlerThread(string name) { }
        public Looper Looper { get; private set; }
        public void Start() => Looper = new Looper();
        public bool QuitSafely() { Looper = null; return true; }
        /// <summary>
        /// Unlike Android, where Join blocks until the thread has ended, this stub returns at once
        /// because no thread is started.
        /// </summary>
        public void Join() { }
    }
}

namespace Java.Lang
{
    public class Boolean : Object
    {
        readonly bool v;
        public Boolean(bool v) { this.v = v; }
        public static explicit operator bool(Boolean b) => b.v;
    }
}
