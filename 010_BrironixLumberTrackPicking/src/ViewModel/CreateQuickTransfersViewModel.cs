/*
 * Collects a source and a destination location for a quick transfer and posts them as a hand-built
 * JSON shipment request, returning the parsed reply. Location and DestLocation raise
 * PropertyChanged only when their value changes. SaveAsync reads both values when its task body
 * runs, not when it is called, and passes each through JsonEscape before inserting it into the
 * body.
 */
using System;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PostData;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentEditShpHdr;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/")]
    public class CreateQuickTransfersViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private string location;
        private string destinationLoc;

        public string Location
        {
            get { return location; }
            set
            {
                // The comparison goes through the getter, which returns the same field, so
                // assigning an equal string raises nothing.
                if (Location != value)
                {
                    location = value;
                    this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Location"));
                }
            }
        }

        public string DestLocation
        {
            get { return destinationLoc; }
            set
            {
                if (DestLocation != value)
                {
                    destinationLoc = value;
                    this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("DestLocation"));
                }
            }
        }

        internal Task<RootShipmentEditShpHdrResult> SaveAsync()
        {
            // The task completes with whatever PostAsync parses, and an exception from the post
            // faults the returned task.
            return Task.Run(async () =>
            {
                // The initial null is replaced by the post's result before the task returns.
                RootShipmentEditShpHdrResult result = null;

                using (var request = new HttpRequest(Uri, null))
                {
                    // shpnum 0 together with quickTransfer "yes" asks for a new quick-transfer
                    // shipment. The two locations are escaped as JSON string values before they
                    // are inserted.
                    var postData =
                        "{" +
                        "\"Shipments\": { \"Shipment\": [{ " +
                        $"\"shpnum\": 0, " +
                        "\"quickTransfer\": \"yes\", " +
                        $"\"loc\": \"{JsonEscape(Location)}\"" +
                        ",\"destloc\": \"" + JsonEscape(DestLocation) + "\" " + 
                        "}]}}";

                    result = await request.PostAsync<RootShipmentEditShpHdrResult>(postData);
                }

                return result;
            });
        }

        private static string JsonEscape(string value)
        {
            // A null location is sent as an empty JSON string rather than as null.
            if (value == null) return string.Empty;
            // The capacity is only a starting size; escaped characters make the buffer grow as
            // needed.
            var sb = new System.Text.StringBuilder(value.Length);
            foreach (var c in value)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
        }
        
    }
}
