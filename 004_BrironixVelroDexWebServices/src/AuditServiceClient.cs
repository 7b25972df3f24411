/*
 * Fetches a reference id needed to audit a record delete, and signals an audit log-in to the
 * server. The class is registered with the Xamarin.Forms DependencyService, and both calls go
 * through the inherited GetAsync and HeadAsync under the "Audit" controller name it supplies.
 */
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.WebServices.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Diagnostics;
using Brironix.VelroDex.Common.Objects;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.AuditServiceClient))]
namespace Brironix.VelroDex.WebServices
{
    public class AuditServiceClient : RestServiceClient, IAuditService
    {
        protected override string ControllerName { get { return "Audit"; } }

        /// <summary>
        /// 
        /// Get the id required to audit a delete of a given record
        /// 
        /// </summary>
        public async Task<KeyValuePair<string, int>> GetAuditReferenceID(string tableName, string fieldName)
        {
            // tableName and fieldName become the path segments: "Stock" and "ID" give "/Stock/ID".
            var reference = await GetAsync<KeyValuePair<string, int>>($"/{tableName}/{fieldName}");

            return reference.Response;
        }

        public async Task<bool> AuditLogIn()
        {
            var response = await base.HeadAsync("AuditLogIn");

            if (response.HasErrors)
            {
                Debug.WriteLine(response.Exception.Message);
                return false;
            }

            return response.Response;
        }
    }
}
