using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Brironix.LumberTrack.Common.Android.Util
{
    /// <summary>
    /// Serialization Binder that resolves types from the assemblies loaded in the current domain.
    /// </summary>
    public class CustomSerializationBinder : SerializationBinder
    {
        /// <summary>
        /// Method to bind object
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // PointF is resolved by type name alone, whatever assembly name is passed.
            if (typeName == typeof(PointF).FullName)
            {
                return typeof(PointF);
            }
            // Needs an exact full-name match with a loaded assembly. SingleOrDefault throws if two
            // loaded assemblies share that full name.
            Assembly ass = AppDomain.CurrentDomain.GetAssemblies()
              .Where(a => a.FullName == assemblyName)
              .SingleOrDefault();

            if (ass == null)
            {
                throw new System.DllNotFoundException(assemblyName + " is not in the current domain.");
            }

            // Returns null when the assembly has no type with this name.
            return ass.GetType(typeName);
        }
    }
}
