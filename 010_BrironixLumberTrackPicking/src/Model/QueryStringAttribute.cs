/*
 * Marks a property with a query-string parameter name, at most once per property; subclasses
 * inherit the mark.
 */
using System;

namespace Brironix.LumberTrack.Picking.Model
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class QueryStringAttribute : Attribute
    {
        public QueryStringAttribute(string parameterName)
        {
            Name = parameterName;
        }

        public string Name { get; private set; }
    }
}
