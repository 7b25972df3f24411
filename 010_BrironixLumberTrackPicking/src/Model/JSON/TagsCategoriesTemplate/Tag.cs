/*
 * Category values for one tag, keyed by tagnum, with six string slots tagCat1 to tagCat6 and no
 * label or type fields.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TagsCategoriesTemplate
{
    public class Tag
    {
        public string tagnum { get; set; }
        public string tagCat1 { get; set; }
        public string tagCat2 { get; set; }
        public string tagCat3 { get; set; }
        public string tagCat4 { get; set; }
        public string tagCat5 { get; set; }
        public string tagCat6 { get; set; }
    }
}
