/*
 * Declares a disposable camera that takes a picture or picks a library image asynchronously. It
 * has settable image counts for each source, a Cancelled event, and an ImagesAdded event carrying
 * ConfirmationImage items.
 */
using Brironix.VelroDex.Common.Objects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IPhotoCamera : IDisposable
    {
        event EventHandler Cancelled;

        event EventHandler<IEnumerable<ConfirmationImage>> ImagesAdded;

        int ImagesFromCamera { get; set; }

        int ImagesFromLibrary { get; set; }

        Task<ConfirmationImage> TakePictureAsync();

        Task<ConfirmationImage> SelectImageAsync();
    }
}
