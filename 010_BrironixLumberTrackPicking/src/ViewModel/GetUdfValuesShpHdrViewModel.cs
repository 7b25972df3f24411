/*
 * Reads the user-defined field configuration for the shp_hdr table when constructed. The
 * constructor blocks on GetUDFValues, which sends a GET to this.Uri on a thread-pool task and
 * deserializes a RootUdfConfig. If errors are returned, the text form of the first one becomes
 * ErrorMessage.
 */
using System;
using System.Linq;
using Brironix.LumberTrack.Picking.Model;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model.JSON.UDFconfig;
using Brironix.LumberTrack.Common.Utils;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// The table name is fixed in the path's query string, so this view model only ever requests
    /// shp_hdr settings.
    /// </summary>
    [Url("web/v1/Setup/UDFconfig?tablename=shp_hdr")]
    public class GetUdfValuesShpHdrViewModel : BaseViewModel
    {
        public RootUdfConfig RootUDF { get; set; }

        public string ErrorMessage { get; set; }

        public GetUdfValuesShpHdrViewModel()
        {
            RootUDF = GetUDFValues().Result;
            if (RootUDF.errors.Count > 0)
            {
                // The string form of the whole first error element is stored, not a single message
                // field. Count being above zero means FirstOrDefault finds an element.
                ErrorMessage = RootUDF.errors.FirstOrDefault().ToString();
            }
        }

        public async Task<RootUdfConfig> GetUDFValues()
        {
            return await Task.Run(async () =>
            {
                RootUdfConfig root = new RootUdfConfig();
                using (HttpRequest http = new HttpRequest(this.Uri))
                {
                    root = await http.GetAsync<RootUdfConfig>();
                }
                return root;
            });
        }

    }
}
