/*
 * Two IPermission implementations, one for storage and one for the camera. Each carries one
 * Android permission string, a fixed name, a fixed reason text and a settable IsAllowed flag.
 */
using System.Collections.ObjectModel;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public class StoragePermission : IPermission
    {
        /// <summary>
        /// Auto-property with no logic; whatever code handles the request must set it.
        /// </summary>
        public bool IsAllowed { get; set; }
        public ReadOnlyCollection<string> Permission
        {
            get
            {
                // A new collection is built on every read, and the read-only wrapper keeps callers
                // from changing the requested list.
                ObservableCollection<string> list = new ObservableCollection<string>()
                {
                    "android.permission.WRITE_EXTERNAL_STORAGE"
                };

                return new ReadOnlyCollection<string>(list);
            }
        }

        public string Reason
        {
            get
            {
                return "Storage access is required to load Seed.sql file, export reports and load custom tags";
            }
        }

        public string Name
        {
            get
            {
                return "Storage";
            }
        }
    }

    public class CameraPermission : IPermission
    {
        public bool IsAllowed { get; set; }
        public ReadOnlyCollection<string> Permission
        {
            get
            {
                // Built on every read in the same way as the storage permission, with the camera
                // permission as the only entry.
                ObservableCollection<string> list = new ObservableCollection<string>()
                {
                    "android.permission.CAMERA"
                };

                return new ReadOnlyCollection<string>(list);
            }
        }

        public string Reason
        {
            get
            {
                return "Camera permission is required.";
            }
        }

        public string Name
        {
            get
            {
                return "Camera";
            }
        }
    }
}
