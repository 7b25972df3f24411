/*
 * Declares a disposable location monitor with Start and Stop calls, five parameterless events for
 * permission, service and GPS conditions, and GetLocation returning an ICoordinate.
 */
using System;

namespace Brironix.VelroDex.Common
{
    public interface ILocationServicesMonitor : IDisposable
    {
        event EventHandler LocationServicesDisabled;
        event EventHandler AuthorizationDenied;
        event EventHandler GpsSignalLost;
        event EventHandler LocationChanged;
        event EventHandler GpsNotDetected;
        bool HasLocationPermission { get; }

        bool AreLocationServicesEnabled { get; }

        void Start();

        void Stop();

        ICoordinate GetLocation();
    }
}
