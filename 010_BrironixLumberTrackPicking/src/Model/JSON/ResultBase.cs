/*
 * Base class for server replies that carry an errors list.
 */
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class ResultBase : IErrors
    {
        public List<RootSaveObjects.Error> errors { get; set; }

        public bool HasErrors()
        {
            // A reply with no errors list leaves it null, which counts as no errors; an empty list
            // also returns false through Any.
            if (errors == null) return false;
            return errors.Any();
        }
    }
}
