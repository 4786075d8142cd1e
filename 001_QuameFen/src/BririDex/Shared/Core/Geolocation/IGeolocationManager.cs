/*
 * Tracks device position: start listening, optionally with a timeout in seconds, receive
 * PositionChanged events, read LastPosition, then stop.
 */
using System;

namespace BririDex.Shared.Core.Geolocation
{
    public interface IGeolocationManager
    {
        IGeolocationPosition LastPosition { get; }

        event EventHandler<GeolocationPositionChangedEventArgs> PositionChanged;

        bool StartListening();
        bool StartListening(int iTimeoutInSeconds);
        void StopListening();
    }
}
