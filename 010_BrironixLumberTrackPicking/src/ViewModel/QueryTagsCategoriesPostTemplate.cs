/*
 * Saves one tag's category values by wrapping them in a one-element tag list, posting the JSON,
 * and keeping the reply in RootCategTemp. Nothing is sent until SaveCategValues is awaited; the
 * constructor only creates an empty Tag for CategPreviousValues. Any exception is caught and
 * recorded in HasServiceErrors and HTTPErrorMessage instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model.JSON.TagsCategoriesTemplate;

using Brironix.LumberTrack.Picking.Model.JSON.PostData.CategoriesSaveTemplate;
using Tag = Brironix.LumberTrack.Picking.Model.JSON.PostData.CategoriesSaveTemplate.Tag;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Inventory/MobileTagsCategory")]
    public class QueryTagsCategoriesPostTemplate : BaseViewModel
    {
        private string postData;
        public Tag CategPreviousValues { get; set; }

        public string HTTPErrorMessage { get; set; }
        public bool HasServiceErrors { get; set; }
        /// <summary>
        /// Starts as an empty result and keeps its last value when a save fails before assignment.
        /// </summary>
        public RootCategoriesSaveTemp RootCategTemp = new RootCategoriesSaveTemp();
        #region Constructor
        public QueryTagsCategoriesPostTemplate(Tag tagCat)
        {
            CategPreviousValues = new Tag();
        }
        #endregion

        #region Async
        public async Task SaveCategValues(Tag tagCat)
        {
            try
            {
                
                RootCategoriesTemplate rootJSON = new RootCategoriesTemplate();
                rootJSON.Tags = new Tags();
                rootJSON.Tags.Tag = new List<Tag>();
                // Only tagNum, proType and the six category fields are copied into the posted tag.
                rootJSON.Tags.Tag.Add(new Tag() { tagNum = tagCat.tagNum, proType = tagCat.proType, tagCat1 = tagCat.tagCat1, tagCat2 = tagCat.tagCat2, tagCat3 = tagCat.tagCat3, tagCat4 = tagCat.tagCat4, tagCat5 = tagCat.tagCat5, tagCat6 = tagCat.tagCat6 });
                postData = Newtonsoft.Json.JsonConvert.SerializeObject(rootJSON);
                using (var request = new HttpRequest(this.Uri, null))
                {
                    RootCategTemp = await request.PostAsync<RootCategoriesSaveTemp>(postData);

                }

            }
            catch (Exception ex)
            {
                // Catches exceptions from building, serializing or posting. HasServiceErrors is
                // only ever set to true here, so after one failure it stays true for later calls
                // on the same object.
                this.HasServiceErrors = true;
                this.HTTPErrorMessage = ex.Message;
            }

        }
        #endregion
    }
}
