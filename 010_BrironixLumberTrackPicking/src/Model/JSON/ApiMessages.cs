/*
 * Wraps a list of Message entries under one Messages property for JSON binding.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class ApiMessages
    {
        public List<Message> Messages { get; set; }
    }
}
