/*
 * RootTagPrinter derives from ResultBase and adds a TagPrinters list; with no constructor, the
 * list is null unless the JSON supplies it, and each TagPrinter holds four strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.TagPrinter
{
    public class RootTagPrinter : ResultBase
    {
        public List<TagPrinter> TagPrinters { get; set; }
    }

    public class TagPrinter
    {
        public string loc { get; set; }
        public string printerid { get; set; }
        public string tagdocument { get; set; }
        public string tagprinter { get; set; }
    }
}
