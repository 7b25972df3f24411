/*
 * Holds the request body for saving tag categories. RootCategoriesTemplate wraps Tags, whose Tag
 * list gives each tag number and product type along with six category values, tagCat1 through
 * tagCat6.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.CategoriesSaveTemplate
{
    public class RootCategoriesTemplate
    {
        public Tags Tags { get; set; }
    }

    public class Tag
    {
        public string tagNum { get; set; }
        public string proType { get; set; }
        public string tagCat1 { get; set; }
        public string tagCat2 { get; set; }
        public string tagCat3 { get; set; }
        public string tagCat4 { get; set; }
        public string tagCat5 { get; set; }
        public string tagCat6 { get; set; }
    }

    public class Tags
    {
        public List<Tag> Tag { get; set; }
    }

}
