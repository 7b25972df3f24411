/*
 * Declares a camera preview with a rotation value, flash checks and a Release call. TakePicture
 * returns nothing, while PictureTaken carries PictureTakenEventArgs.
 */
using Brironix.VelroDex.Common.Objects;
using System;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface ICameraPreview
    {
        int RotationDegrees { get; }

        event EventHandler<PictureTakenEventArgs> PictureTaken;

        void TakePicture();

        bool HasFlash();

        void SwitchFlash(bool onOff);

        void Release();
    }
}
