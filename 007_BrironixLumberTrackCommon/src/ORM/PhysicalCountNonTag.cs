/*
 * Untagged count line; unlike BatchPhysicalCountTagsProducts, Product and Count are integers here,
 * not strings.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class PhysicalCountNonTag
    {
        public string PT { get; set; }

        public Int32 Product { get; set; }

        public String InventoryAttributes { get; set; }

        public Int32 Count { get; set; }
    }
}
