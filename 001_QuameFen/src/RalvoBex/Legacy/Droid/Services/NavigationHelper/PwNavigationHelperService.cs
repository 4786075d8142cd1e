/*
 * Remembers which Android activity to go back to for each return slot, and starts that activity on
 * request. SetReturnActivity and ClearReturnActivity edit an in-memory map keyed by
 * PwReturnActivityType. NavigateReturnActivity reads that map and falls back to the caller's
 * default or to the Home entry. The constructor seeds Home with MainActivity, so that fallback
 * exists until Home is cleared. Each Task-returning method does its work synchronously and wraps
 * the outcome in a completed task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using RalvoBex.Legacy.Droid.UI.Main;

namespace RalvoBex.Legacy.Droid.Services.NavigationHelper
{
    /// <summary>
    /// Unknown is never stored or looked up, so it always makes the methods below skip their map
    /// work.
    /// </summary>
    public enum PwReturnActivityType
    {
        Unknown = 0,

        Home,

        ViolationAdd,
        ViolationList,

        LotList
    }

    public interface IPwNavigationHelperService
    {
        Task<bool> SetReturnActivity(PwReturnActivityType pwReturnActivityType, Type activityType);
        Task<bool> ClearReturnActivity(PwReturnActivityType pwReturnActivityType);

        Task<bool> NavigateReturnActivity(Context context, PwReturnActivityType pwReturnActivityType, Type defaultActivityType = null);
    }

    public class PwNavigationHelperService : IPwNavigationHelperService
    {
        /// <summary>
        /// Holds at most one activity type per slot. SetReturnActivity does not reject a null type,
        /// so a slot can hold null.
        /// </summary>
        protected Dictionary<PwReturnActivityType, Type> ReturnActivities { get; set; }

        public PwNavigationHelperService()
        {
            ReturnActivities = new Dictionary<PwReturnActivityType, Type>();

            ResetToDefaults();
        }

        /// <summary>
        /// Clears all slots and then registers MainActivity as Home, which is the fallback
        /// NavigateReturnActivity uses when no default is passed.
        /// </summary>
        protected void ResetToDefaults()
        {
            ReturnActivities.Clear();

            SetReturnActivity(PwReturnActivityType.Home, typeof(MainActivity));
        }

        public Task<bool> SetReturnActivity(PwReturnActivityType pwReturnActivityType, Type activityType)
        {
            bool blStatus = false;

            if (pwReturnActivityType != PwReturnActivityType.Unknown)
            {
                // The indexer overwrites an existing slot instead of throwing like Add would, so
                // setting the same slot twice keeps the last type.
                ReturnActivities[pwReturnActivityType] = activityType;
                blStatus = true;
            }

            return Task.FromResult(blStatus);
        }

        public Task<bool> ClearReturnActivity(PwReturnActivityType pwReturnActivityType)
        {
            bool blStatus = false;

            if (pwReturnActivityType != PwReturnActivityType.Unknown && ReturnActivities.ContainsKey(pwReturnActivityType))
            {
                ReturnActivities.Remove(pwReturnActivityType);
                blStatus = true;
            }

            return Task.FromResult(blStatus);
        }

        public Task<bool> NavigateReturnActivity(Context context, PwReturnActivityType pwReturnActivityType, Type defaultActivityType)
        {
            bool blSuccess = false;

            // When no default is given, Home must still be registered, because the indexer throws
            // for a missing key.
            Type oNavActivityType = defaultActivityType ?? ReturnActivities[PwReturnActivityType.Home];

            // A registered slot beats the fallback. For example, if ViolationList maps to type A
            // and the caller passes default B, the method navigates to A. If ViolationList is not
            // registered, it navigates to B.
            if (pwReturnActivityType != PwReturnActivityType.Unknown && ReturnActivities.ContainsKey(pwReturnActivityType))
            {
                oNavActivityType = ReturnActivities[pwReturnActivityType];
            }

            // A null context or a null stored type returns false and starts nothing.
            if (context != null && oNavActivityType != null)
            {
                var oIntent = new Intent(context, oNavActivityType);
                // ClearTop finishes any activities above an existing instance of the target in the
                // back stack, so returning does not pile up duplicate screens.
                oIntent.AddFlags(ActivityFlags.ClearTop);
                context.StartActivity(oIntent);
                blSuccess = true;
            }

            return Task.FromResult(blSuccess);
        }
    }
}
