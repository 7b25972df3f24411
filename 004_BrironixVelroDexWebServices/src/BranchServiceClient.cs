/*
 * Reads branches from the "Branch" controller through the inherited GetAsync and HeadAsync, and is
 * registered with the Xamarin.Forms DependencyService. GetAllowedBranches first probes a user's
 * branch list with a HEAD and falls back to GetBranches when the status is not OK. List results
 * are sorted by BranchID, and a null list stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.WebServices.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.BranchServiceClient))]
namespace Brironix.VelroDex.WebServices
{
    public class BranchServiceClient : RestServiceClient, IBranchService
    {
        public BranchServiceClient() { }

        protected override string ControllerName { get { return "Branch"; } }

        public async Task<Branch> GetBranch(string id)
        {
            var parameters = new Dictionary<string, object>();
            // id must not be null, because ToString is called on it before the request is built.
            parameters["id"] = id.ToString();

            return (await GetAsync<Branch>(parameters)).Response;
        }

        public Task<IEnumerable<Branch>> GetBranches()
        {
            return Task.Run<IEnumerable<Branch>>(async () =>
            {
                var response = await GetAsync<IEnumerable<Branch>>(string.Empty);
                
                // The null-conditional keeps a missing list as null rather than turning it into an
                // empty sequence.
                return response.Response?.OrderBy(o => o.BranchID);
            });
        }

        public Task<IEnumerable<Branch>> GetAllowedBranches(int userId)
        {
            return Task.Run(async () =>
            {
                var query = new string[] { "Users", userId.ToString() };
                
                var response = await HeadAsync(query);

                // Any status other than 200, such as 404, returns all branches through GetBranches
                // instead of the user's own list.
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    return await GetBranches();
                }

                var allowedBranches = (await GetAsync<IEnumerable<Branch>>(query)).Response;

                return allowedBranches?.OrderBy(o => o.BranchID);
            });
        }

        public async Task<IEnumerable<Branch>> GetReadAccessBranches(int userId)
        {
            var url = $"/Users/ReadAccess/{userId}";
            var branches = await GetAsync<IEnumerable<Branch>>(url);

            return branches.Response;
        }

        public async Task<bool> CanGetReadAccessBranches()
        {
            var response = await HeadAsync("CanGetReadAccessBranches");

            // Only a 200 status counts as true; errors and any other status code give false.
            return response.StatusCode == System.Net.HttpStatusCode.OK;
        }
    }
}
