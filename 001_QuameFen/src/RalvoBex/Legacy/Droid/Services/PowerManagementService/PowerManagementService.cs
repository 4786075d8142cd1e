namespace RalvoBex.Legacy.Droid.Services.PowerManagementService
{
    using System;

    using Android.App;
    using Android.Content;
    using Android.OS;

    using QuameFen.Shared.Common;

    using Logger = BririDex.Shared.Core.Diagnostics.Logger;

    /// <summary>
    /// Holds at most one partial wake lock, which keeps the CPU running while the screen may turn
    /// off.
    /// </summary>
    public class PowerManagementService : ObjectBase, IPowerManagementService
    {
        #region | Construction |
        // ---------------------------------------------------------------------
        // CONSTRUCTION
        // ---------------------------------------------------------------------

        // Populated by AcquireCpuLock, Could be null upon request to release is WakeLock allocation has already expired
        private PowerManager.WakeLock WakeLock { get; set; }

        public PowerManagementService()
        {
            Logger.Trace("[PowerManagementService:PowerManagementService] Power Management");
        }
        #endregion

        #region | IPowerManagementService |
        // ---------------------------------------------------------------------
        // IPowerManagementService
        // ---------------------------------------------------------------------

        /// <summary>
        /// Acquire a WakeLock for this service from the operating system.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        public bool AcquireCpuLock()
        {
            // Vars
            bool bSuccess = false;

            // A lock that is already stored returns true without acquiring again. Repeated calls
            // do not stack, and one release frees it.
            if (WakeLock == null)
            {
                try
                {
                    // Acquire WakeLock
                    Logger.Trace("[PowerManagementService:AcquireCpuLock] Power Management - Aquire");
                    var powerManager = (PowerManager)Application.Context.GetSystemService(Context.PowerService);
                    // A null power manager or wake lock leaves the result false. Exceptions are
                    // logged and also give false.
                    PowerManager.WakeLock wakeLock = powerManager?.NewWakeLock(WakeLockFlags.Partial, Application.Context.GetString(Resource.String.partial_wakelock));
                    if (wakeLock != null)
                    {
                        // Acquired without a timeout, so it is held until ReleaseCpuLock.
                        wakeLock.Acquire();
                        // Stored only after Acquire succeeds, so a failed attempt leaves the field
                        // null and can be retried.
                        WakeLock = wakeLock;
                        bSuccess = true;
                    }
                }
                catch (Exception e)
                {
                    Logger.Trace(string.Format("[PowerManagementService:AcquireCpuLock] Power Management - EXCEPTION E={0}", e));
                }
            }
            else
            {
                bSuccess = true;
            }

            Logger.Trace(string.Format("[PowerManagementService:AcquireCpuLock] Power Management - WakeLock={0}", this.WakeLock));
            Logger.Trace(string.Format("[PowerManagementService:AcquireCpuLock] Power Management - success={0}", bSuccess));
            return bSuccess;
        }

        /// <summary>
        /// Release a previously aquired WakeLock for this service to the operating system.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        public bool ReleaseCpuLock()
        {
            // Vars
            bool bSuccess = false;

            // With nothing stored this returns false. Clearing the field makes the next acquire
            // create a new lock.
            if (WakeLock != null)
            {
                WakeLock?.Release();
                WakeLock = null;
                bSuccess = true;
            }

            Logger.Trace(string.Format("[PowerManagementService:ReleaseCpuLock] Power Management - WakeLock={0}", this.WakeLock));
            Logger.Trace(string.Format("[PowerManagementService:ReleaseCpuLock] Power Management - success={0}", bSuccess));
            return bSuccess;
        }

        /// <summary>
        /// Tries to determine if this service has an OS granted WakeLock.
        /// </summary>
        /// <returns>True if service has WakeLock, otherwise false.</returns>
        public bool HasCpuLock()
        {
            // Vars
            bool bSuccess = this.WakeLock != null ? (bool)this.WakeLock?.IsHeld : false;

            // The result comes from IsHeld, not only from the field, so a stored lock the system
            // no longer holds reads false.
            Logger.Trace(string.Format("[PowerManagementService:HasCpuLock] Power Management - WakeLock={0}", this.WakeLock));
            Logger.Trace(string.Format("[PowerManagementService:HasCpuLock] Power Management - hasCpuLock={0}", bSuccess));
            return bSuccess;
        }
        #endregion
    }
}
