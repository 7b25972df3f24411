/*
 * Result of adding a confirmation image: the full path and name, the image ID, and a failure flag
 * with its message.
 */
using System;

namespace Brironix.VelroDex.Common.Objects
{
    public class AddConfirmationImageResult
    {
        public string FullPathAndName { get; set; }

        public Int32 ScanTrackImageId { get; set; }

        public Boolean Failed { get; set; }

        public String ErrorMessage { get; set; }
    }
}
