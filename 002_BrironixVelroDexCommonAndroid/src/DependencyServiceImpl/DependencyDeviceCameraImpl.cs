/*
 * Starts the camera or the gallery through the current Forms activity and returns a task. That
 * task completes when the app's activity passes its result to the static OnActivityResult. A
 * static slot holds the one instance awaiting a result. A successful result becomes a
 * ConfirmationImage, which is added to the instance list and counted as from the camera or the
 * library.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.DependencyServiceImpl.DependencyDeviceCameraImpl))]
namespace Brironix.VelroDex.Common.Android.DependencyServiceImpl
{
    /// <summary>
    /// The phone's camera (request 1) and gallery (request 2) through the activity that starts them; the picked
    /// or taken files are kept as confirmation images until the list is cleared.
    /// </summary>
    public class DependencyDeviceCameraImpl : IDeviceCamera
    {
        /// <summary>
        /// Holds the single request awaited across all instances; each Start overwrites it.
        /// </summary>
        static DependencyDeviceCameraImpl waiting;
        /// <summary>
        /// When true, results are not added to ImagesFromCamera or ImagesFromLibrary.
        /// </summary>
        readonly bool withResult;
        TaskCompletionSource<ConfirmationImage> pending;
        protected List<ConfirmationImage> images = new List<ConfirmationImage>();

        public DependencyDeviceCameraImpl() : this(false) { }
        public DependencyDeviceCameraImpl(bool withResult) { this.withResult = withResult; }

        public event EventHandler Cancelled;
        public event EventHandler<IEnumerable<ConfirmationImage>> ImagesAdded;
        public int ImagesFromCamera { get; set; }
        public int ImagesFromLibrary { get; set; }
        public string FrontCameraID => "1";
        public bool HasCamera => true;
        public Task<bool> HasCameraAsync() => Task.FromResult(HasCamera);
        public int GetImagesCount() => images.Count;
        /// <summary>
        /// Returns a copy of the list, so callers cannot add or remove entries in it; the image
        /// objects themselves are shared.
        /// </summary>
        public List<ConfirmationImage> GetImagesList() => new List<ConfirmationImage>(images);
        public void ClearImagesList() => images.Clear();
        public byte[] SetWhiteBackground(byte[] image) => image;

        /// <summary>
        /// Request code 1 marks the camera; OnResult treats any other code as the library.
        /// </summary>
        public Task<ConfirmationImage> TakePictureAsync() => Start(new Intent("android.media.action.IMAGE_CAPTURE"), 1);

        public Task<ConfirmationImage> SelectImageAsync() => Start(new Intent("android.intent.action.GET_CONTENT").SetDataAndType(null, "image/*"), 2);

        Task<ConfirmationImage> Start(Intent intent, int requestCode)
        {
            // Set before the activity starts so that a result arriving at once finds this
            // instance.
            pending = new TaskCompletionSource<ConfirmationImage>();
            waiting = this;
            ((Activity)Forms.Context).StartActivityForResult(intent, requestCode);
            return pending.Task;
        }

        /// <summary>Called by the app's activity from OnActivityResult.</summary>
        public static void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            var camera = waiting;
            // Cleared before dispatch, so a second result for the same request finds nothing to
            // complete.
            waiting = null;
            camera?.OnResult(resultCode, requestCode, data, camera.pending);
        }

        protected virtual void OnResult(Result resultCode, int requestCode, Intent data, TaskCompletionSource<ConfirmationImage> task)
        {
            var path = data?.Data?.Path;
            // A non-Ok result, missing data, or a path that is not an existing file all count as
            // cancelled, and the task completes with null rather than faulting.
            if (resultCode != Result.Ok || path == null || !File.Exists(path))
            {
                Cancelled?.Invoke(this, EventArgs.Empty);
                task.TrySetResult(null);
                return;
            }
            var image = new ConfirmationImage
            {
                ImageNumber = images.Count + 1,
                ImageData = File.ReadAllBytes(path),
                FileName = Path.GetFileName(path),
                AbsolutePath = path,
                FileExtension = Path.GetExtension(path).TrimStart('.').ToUpperInvariant(),
                ImageIntent = ((int)ConfirmationImage.Intents.OrderPhoto).ToString(),
                TimestampCreation = DateTime.Now
            };
            images.Add(image);
            if (!withResult) { if (requestCode == 1) ImagesFromCamera++; else ImagesFromLibrary++; }
            // ImagesAdded is raised only for gallery results, not for camera results.
            if (requestCode != 1) ImagesAdded?.Invoke(this, new[] { image });
            task.TrySetResult(image);
        }

        /// <summary>
        /// Releases the static slot only if this instance holds it, so an other instance's pending
        /// request is left alone.
        /// </summary>
        public void Dispose() { images.Clear(); ImagesFromCamera = ImagesFromLibrary = 0; if (waiting == this) waiting = null; }
    }
}
