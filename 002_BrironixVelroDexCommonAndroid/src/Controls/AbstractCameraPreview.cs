using System;

using Android.Content;
using Android.Views;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.Common.Android.Controls
{
    /// <summary>
    /// Base class for camera preview 
    /// </summary>
    public abstract class AbstractCameraPreview : ViewGroup
    {
        /// <summary>
        /// The local context
        /// </summary>
        protected Context LocalContext;
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractCameraPreview"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public AbstractCameraPreview(Context context) : base(context)
        {
            // The context is kept so subclasses can reach it after construction.
            LocalContext = context;
        }

        /// <summary>
        /// Gets the rotation degrees.
        /// </summary>
        /// <value>
        /// The rotation degrees.
        /// </value>
        public int RotationDegrees { get; protected set; }

       
        /// <summary>
        /// Occurs when [picture taken].
        /// </summary>
        public abstract event EventHandler<PictureTakenEventArgs> PictureTaken;

        /// <summary>
        /// Determines whether this instance has flash.
        /// </summary>
        /// <returns></returns>
        public abstract bool HasFlash();

        /// <summary>
        /// releases this instance.
        /// </summary>
        public abstract void Release();

        /// <summary>
        /// Switches the flash.
        /// </summary>
        /// <param name="onOff">if set to <c>true</c> switch flash off.</param>
        public abstract void SwitchFlash(bool onOff);

        /// <summary>
        /// Takes the picture.
        /// </summary>
        public abstract void TakePicture();
    }
}
