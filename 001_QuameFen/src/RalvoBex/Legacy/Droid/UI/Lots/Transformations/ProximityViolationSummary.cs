/*
 * Wraps a lot's violation summary, passed through the base constructor, and adds a selection flag
 * that starts true plus optional init-only distance and timestamp values for display.
 */
using System;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;

namespace RalvoBex.Legacy.Droid.UI.Lots.Transformations
{
	public class ProximityViolationSummary : ViolationSummary<Lot>
	{
		public bool IsSelected
		{
			get; set;
		} = true;

		public double? DistanceInMeters
		{
			get;
			init;
		}

		public DateTimeOffset? Timestamp
		{
			get;
			init;
		}
		
		public ProximityViolationSummary(ViolationSummary<Lot> violationSummary) : base(violationSummary)
		{
		}
	}
}
