/*
 * Client for the MobileSettings controller, registered with the Xamarin.Forms dependency service.
 * It asks the server whether advanced options can be fetched, using a HEAD request, and fetches
 * them with a GET of the AdvancedOptions resource. Both calls run inside a thread-pool task and
 * hand back the inherited result's Response value unchanged.
 */
using System.Threading.Tasks;

using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.MobileSettingsServiceClient))]
namespace Brironix.VelroDex.WebServices
{
    public class MobileSettingsServiceClient : RestServiceClient, IMobileSettings
    {
        protected override string ControllerName { get { return "MobileSettings"; } }

        public Task<bool> CanGetAdvancedOptions()
        {
            return Task.Run(async () =>
                            {
                                var result = await HeadAsync("CanGetAdvancedOptions").ConfigureAwait(false);

                                return result.Response;

                            });
        }

        public Task<AdvancedOptionsMobile> GetAdvancedOptions()
        {
            return Task.Run(async () =>
                            {
                                var result = await GetAsync<AdvancedOptionsMobile>("AdvancedOptions").ConfigureAwait(false);

                                return result.Response;
                            });
        }

    }
}
