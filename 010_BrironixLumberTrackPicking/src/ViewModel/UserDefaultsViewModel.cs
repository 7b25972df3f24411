using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.UserDefault;
using Brironix.LumberTrack.Common.Utils;

namespace Brironix.LumberTrack.Picking.ViewModel
{
	[Url ("web/v1/Users/Defaults")]
	public class UserDefaultsViewModel : BaseViewModel
	{
		public Brironix.LumberTrack.Picking.Model.JSON.UserDefault.RootUserDefaults RootDefaults { get; set; }

        public string ErrorMessage { get; set; }

		/// <summary>
		/// Loads the defaults synchronously while being constructed. A failed request surfaces here
		/// as an AggregateException.
		/// </summary>
		public UserDefaultsViewModel ()
        {
            RootDefaults = GetDefaults().Result;
            // Only the first server error is kept. A null result or an empty error list leaves
            // ErrorMessage null.
            if (RootDefaults?.errors?.Count>0)
            {
                ErrorMessage = RootDefaults.errors[0]._errorMsg;
            }
        }

        protected async Task<RootUserDefaults> GetDefaults()
        {
            return await Task.Run(async () =>
            {
                var result = new RootUserDefaults();

                using (var request = new HttpRequest(Uri))
                {
                    result = await request.GetAsync<RootUserDefaults>();
                }

                return result;
            }).ConfigureAwait(false);

        }

	}
}
