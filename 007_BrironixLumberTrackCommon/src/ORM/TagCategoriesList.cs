/*
 * Lighter form of TagCategories that holds only the tag number and six category values, with no
 * scan time, status, ProType or labels.
 */
using Brironix.LumberTrack.Common.Interfaces;
using SQLite.Net.Attributes;

namespace Brironix.LumberTrack.Common.ORM
{
    public class TagCategoriesList
    {
        public string TagNum { get; set; }
        public string TagCat1 { get; set; }
        public string TagCat2 { get; set; }
        public string TagCat3 { get; set; }
        public string TagCat4 { get; set; }
        public string TagCat5 { get; set; }
        public string TagCat6 { get; set; }
    }
}
