/*
 * Holds one image's document key, order number, intent, file path, data and creation time, and
 * derives an uppercase file extension from the path.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Utils
{
    public class Image
    {
        public const int IMAGE_OTHER = 0;
        public const int IMAGE_SIGNATURE = 1;



        private string absolutePath;
        private string key;
        private int documentNumber;

        public Image()
        {
        }

        public string DocKey
        {
            get { return key; }
            set { key = value; }
        }


        public int OrderNumber
        { 
            get { return documentNumber; }
            set { documentNumber = value; }
        }




        // e.g Packing Slip No or Purchase Order No
        public string DocumentType { get; set; }

        public int ImageIntent { get; set; }

        public string FileName { get; set; }

        public string AbsolutePath
        {
            get { return absolutePath; }
            set 
            { 
                absolutePath = value;

                // Text after the last dot: "/a/slip.jpg" gives "JPG". With no dot, LastIndexOf
                // returns -1 and the whole path is kept. Null gives an empty extension.
                string extension = value != null ? value.Substring(value.LastIndexOf('.')+1) : string.Empty;

                FileExtension = extension.ToUpper();
            }
        }

        /// <summary>
        /// Set through AbsolutePath, but writable on its own afterwards.
        /// </summary>
        public string FileExtension { get; set; }

        public byte[] ImageData { get; set; }

        public string ImageString { get; set; }
   
        public DateTime TimestampCreation { get; set; }

    }
}
