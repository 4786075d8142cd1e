/*
 * Keeps a list of violation IDs marked as updated and empties it once more than 120 seconds pass
 * without a new mark. RecentlyUpdated adds an ID and restarts that window. IsRecentlyUpdated only
 * checks membership, so expiry is applied on the next add, not on lookup; stale IDs still report
 * true until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations
{
	public class ViolationRecentUpdatesList : List<long>
	{
		protected const int SECONDS_TO_KEEP_LIST = 120;

		protected DateTime LastUpdatedTimestamp { get; set; }

		public ViolationRecentUpdatesList() : base()
		{
			Logger.Trace($"[{GetType().Name}:{nameof(ViolationRecentUpdatesList)}]");
			// MinValue makes the first call's gap exceed the limit, so it clears the still-empty
			// list.
			LastUpdatedTimestamp = DateTime.MinValue;
		}

		public void RecentlyUpdated(long lViolationID)
		{
			var now = DateTime.Now;
			// Example: marks at 0s, 100s and 200s keep all three IDs, since each gap is under
			// 120s; a mark at 330s clears them and leaves only the new ID.
			if( (now - LastUpdatedTimestamp).TotalSeconds > SECONDS_TO_KEEP_LIST )
				Clear();

			// An ID marked twice is stored twice, not merged.
			Add(lViolationID);

			LastUpdatedTimestamp = now;

			Logger.Trace($"[{GetType().Name}:{nameof(RecentlyUpdated)}] lViolationID={lViolationID}");
			Logger.Trace($"[{GetType().Name}:{nameof(RecentlyUpdated)}] this={string.Join("", this.Select(o => o.ToString()))}");
		}

		public bool IsRecentlyUpdated(long lViolationID)
		{
			Logger.Trace($"[{GetType().Name}:{nameof(IsRecentlyUpdated)}] lViolationID={lViolationID}");
			var bUpdated = this.Contains(lViolationID);
			Logger.Trace($"[{GetType().Name}:{nameof(IsRecentlyUpdated)}] bUpdated={bUpdated}");
			return bUpdated;
		}
	}
}
