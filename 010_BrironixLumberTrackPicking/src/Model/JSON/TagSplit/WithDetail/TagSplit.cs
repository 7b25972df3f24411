/*
 * Tag split with detail: a list of bindable TagDetail rows plus a list of Tag entries, both null
 * until assigned.
 */
using System.Collections.Generic;
namespace Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail
{
    public class TagSplit
    {
        public List<TagDetail> TagDetail { get; set; }
        public List<Tag> Tag { get; set; }
    }
}
