/*
 * Groups the tag edit data: Tag headers, bindable Detail rows and List field values, each list
 * null until assigned.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.TagsEdit
{
    public class Tags
    {
        public List<Tag> Tag { get; set; }
        public List<Detail> Detail { get; set; }
        public List<List> List { get; set; }
    }
}
