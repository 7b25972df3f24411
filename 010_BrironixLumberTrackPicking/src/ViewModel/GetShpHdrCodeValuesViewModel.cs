/*
 * Fetches setup code values for a given prefix on demand rather than at construction. GetCodesInfo
 * first stores the prefix in Prefix, which raises PropertyChanged when the value differs. It then
 * sends the request, so the prefix is in place before the request is built. Callers receive the
 * parsed RootCodesValues directly from the returned task.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.ShipmentEditShpHdr;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Setup/Codes")]
    public class GetShpHdrCodeValuesViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private string pref;

        [QueryString("prefix")]
        public string Prefix
        {
            get => pref;
            set
            {
                // Assigning the same prefix again raises no notification.
                if (pref != value)
                {
                    pref = value;
                    OnPropertyChanged(nameof(Prefix));
                }
            }
        }
        public RootCodesValues RootCodes { get; set; }

        public string ErrorMessage { get; set; }

        public GetShpHdrCodeValuesViewModel()
        {
        }

        public async Task<RootCodesValues> GetCodesInfo(string prefix)
        {
            return await Task.Run(async () =>
            {
                // This is set on the worker thread started by Task.Run, so PropertyChanged
                // handlers run on that thread too.
                Prefix = prefix;
                // This initial instance is replaced by the GetAsync result.
                var rootCodes = new RootCodesValues();
                using var httpRequest = new HttpRequest(Uri);
                rootCodes = await httpRequest.GetAsync<RootCodesValues>();
                return rootCodes;
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
