using System;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class SignatureLayout : BoxView
    {
        #region Fields

        /// <summary>
        /// raised when an accept signature is triggered
        /// </summary>
        public event EventHandler OnAccept;

        /// <summary>
        /// raised when a signature is drawn
        /// </summary>
        public event EventHandler OnDraw;

        /// <summary>
        /// Carries the image string passed to LoadImage to subscribers.
        /// </summary>
        public event EventHandler<string> OnImageLoaded;

        private byte[] image;

        private bool isBlank;

        private TaskCompletionSource<byte[]> imageCompletion;

        #endregion //end Fields

        #region Properties

        public object Signature { get; set; }

        #endregion //end Properties

        #region Constructors
        public SignatureLayout()
        {
            
        }
        #endregion //end Constructors

        #region Methods

        /// <summary>
        /// A pending completion source is completed with the image; otherwise a fresh one is made
        /// and completed at once, so GetImageAsync sees only the latest image.
        /// </summary>
        public void SetImage(byte[] image)
        {
            if (this.imageCompletion == null || this.imageCompletion.Task.IsCompleted)
                this.imageCompletion = new TaskCompletionSource<byte[]>();
            this.image = image;
            this.imageCompletion.SetResult(image);
        }

        /// <summary>
        /// Yields an image already set and not yet handed out; otherwise waits for the next
        /// call to SetImage.
        /// </summary>
        public Task<byte[]> GetImageAsync()
        {
            if (this.imageCompletion == null)
                this.imageCompletion = new TaskCompletionSource<byte[]>();
            var task = this.imageCompletion.Task;
            if (task.IsCompleted)
                this.imageCompletion = null;
            return task;
        }

        public byte[] GetImage()
        {
            return this.image;
        }

        /// <summary>
        /// The blank state is recorded by the caller and never derived from the stored image.
        /// </summary>
        public void SetBlank(bool isBlank)
        {
            this.isBlank = isBlank;
        }

        public bool IsBlank()
        {
            return this.isBlank;
        }

        public void Accept()
        {
            this.OnAccept?.Invoke(this, null);
        }

        public void Draw()
        {
            this.OnDraw?.Invoke(this, null);
        }

        public void LoadImage(string image)
        {
            this.OnImageLoaded?.Invoke(this, image);
        }
        #endregion //end Methods
    }
}
