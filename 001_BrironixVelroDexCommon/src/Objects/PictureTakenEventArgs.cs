/*
 * Event data for a captured picture: full image and thumbnail bytes, file path, rotation in
 * degrees, location and capture time.
 */
using System;
using Xamarin.Essentials;

namespace Brironix.VelroDex.Common.Objects
{
    public class PictureTakenEventArgs : EventArgs
    {
        public int RotationDegrees { get; set; }
        public byte[] Thumbnail { get; set; }
        public byte[] Photo { get; set; }
        public string Path { get; set; }
        public Location GpsInfo { get; set; }
        public DateTime DateTimeTaken { get; set; }
    }
}
