/*
 * Declares an image helper that hands out new IPhotoCamera instances and resizes raw image bytes
 * to a float width, height and int quality. It also takes or picks images typed as
 * ConfirmationImage or a subclass, each call with an optional callback that defaults to null.
 */
using Brironix.VelroDex.Common.Objects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IPhotographer
    {
        IPhotoCamera GetNewCamera();

        Task<TImage> TakePictureAsync<TImage>(Action<TImage> onPictureTakenCallback = null)
            where TImage : ConfirmationImage;

        Task<IEnumerable<TImage>> PickImagesFromLibraryAsync<TImage>(Action<IEnumerable<TImage>> onPickedImagesCallback = null)
            where TImage : ConfirmationImage;

        byte[] ResizeImage(byte[] imageData, float width, float height, int quality);
    }
}
