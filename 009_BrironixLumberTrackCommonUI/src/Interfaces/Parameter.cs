/*
 * Parameter with type and value strings; GetParameter throws NotImplementedException unless a
 * subclass overrides it.
 */
using System;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public class Parameter : IParameter
    {
        public string ParameterType { get; set; }
        public string ParameterValue
        {
            get; set;
        }

        public virtual T GetParameter<T, U>(U Parameter)
        {
            throw new NotImplementedException();
        }
    }
}
