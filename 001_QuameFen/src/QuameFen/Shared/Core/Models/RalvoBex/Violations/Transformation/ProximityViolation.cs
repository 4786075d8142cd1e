/*
 * Pairs a violation with its distance from a given position and the time that position was taken.
 * The constructor stores the violation and computes the distance at once. RecalculateProximity can
 * be called again later with a newer position to refresh both values.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinEssentials;
using QuameFen.Shared.Common;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations.Transformation
{
	public class ProximityViolation : ObjectBase
	{
		public Violation Violation { get; private set; }
		public double? DistanceInMeters { get; private set; }
		public DateTimeOffset? Timestamp { get; private set; }

		public ProximityViolation(Violation violation, IGeolocationPosition currentPosition)
		{
			Logger.Trace($"[{GetType().Name}:{nameof(ProximityViolation)}]");

			Violation = violation;
			RecalculateProximity(currentPosition);
		}

		public bool RecalculateProximity(IGeolocationPosition currentPosition)
		{
			var success = true;
			Logger.Trace($"[{GetType().Name}:{nameof(RecalculateProximity)}]");

			// A null or invalid position leaves DistanceInMeters and Timestamp at their earlier
			// values, which stay null if no usable position was ever given.
			if( currentPosition != null && currentPosition.IsValid == true )
			{
				var latitude = DegreesConverter.FromOTALatitude(Violation?.Latitude);
				var longitude = DegreesConverter.FromOTALongitude(Violation?.Longitude);

				// The violation's stored coordinates are converted first; if either conversion
				// yields no value, neither property is updated.
				if( latitude.HasValue && longitude.HasValue )
				{
					DistanceInMeters = currentPosition?.DistanceInMeters(new GeolocationPosition
					{
						Latitude = latitude.Value,
						Longitude = longitude.Value
					});
					// Timestamp comes from the position itself, so it tells how fresh the location
					// was, not when this distance was computed.
					Timestamp = currentPosition.Timestamp;
					success = true;
				}
			}

			Logger.Trace($"[{GetType().Name}:{nameof(RecalculateProximity)}] {nameof(success)}={success}");
			return success;
		}
	}
}
