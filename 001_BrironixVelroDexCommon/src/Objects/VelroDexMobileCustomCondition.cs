/*
 * Pairs a compatibility version with a service call that takes a session and returns a bool
 * response, plus an optional bool callback.
 */
using System;
using Brironix.VelroDex.Common.Interfaces;

namespace Brironix.VelroDex.Common.Objects
{
    public class VelroDexMobileCustomCondition
    {
        public string Version { get; private set; }

        public Func<ISession, ServiceResponse<bool>> Service { get; private set; }

        public Func<bool, bool> Callback { get; private set; }

        public VelroDexMobileCustomCondition(string customVersion, Func<ISession, ServiceResponse<bool>> serviceResponse, Func<bool, bool> callback = null)
        {
            // The version is checked before anything is stored; an unknown one throws
            // InvalidOperationException, and all three properties stay fixed after construction.
            if (!WebTrackCompatibilityVersions.IsValidVersion(customVersion))
            {
                throw new InvalidOperationException("Custom version is not defined in WebTrackCompatibilityVersions");
            }

            this.Version = customVersion;
            this.Service = serviceResponse;
            this.Callback = callback;
        }
    }
}
