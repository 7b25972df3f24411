/*
 * Response shape for the category save: the BeforeImage tag list, a transaction reference and int
 * number, and a typed errors list.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.TagsCategoriesTemplate
{
    public class RootCategoriesSaveTemp
    {
        public BeforeImage BeforeImage { get; set; }
        public string TrnRef { get; set; }
        public List<Error> errors { get; set; }
        public int TrnNum { get; set; }
    }
}
