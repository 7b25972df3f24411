/*
 * Loads a signature profile, with no query values, as soon as the view model is constructed. The
 * constructor blocks on GetUserSignature and keeps the first returned error message in Message.
 */
using System;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Users/Signature")]
    public class GetSignatureViewModel : BaseViewModel
    {
        public RootGetSignatureProfile RootGetSignature { get; set; }

        public string Message { get; set; }

        public GetSignatureViewModel()
        {
            // Blocks until the request finishes; a failed request surfaces here as an
            // AggregateException.
            RootGetSignature = GetUserSignature().Result;

            // With no errors, Message stays null.
            if (RootGetSignature.errors.Count > 0)
            {
                Message = RootGetSignature.errors[0]._errorMsg;
            }
        }

        public async Task<RootGetSignatureProfile> GetUserSignature()
        {
            return await Task.Run(async () =>
            {
                // This initial instance is replaced by the GetAsync result.
                var rootSignature = new RootGetSignatureProfile();
                using var httpRequest = new HttpRequest(Uri);
                rootSignature = await httpRequest.GetAsync<RootGetSignatureProfile>();
                return rootSignature;
            });
        }
    }
}
