/*
 * Turns SemaphoreSlim waits into IDisposable handles, so callers can hold the semaphore inside a
 * using block and release it on Dispose. Each wait and each release is traced through the static
 * Logger, which writes to the registered loggers or else to the console. A handle must be disposed
 * once per successful wait: each Dispose calls Release once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QuameFen.Shared.Common.Extensions
{
    public static class SemaphoreSlimExtensions
    {
        /// <summary>
        /// Waits with no timeout and no cancellation. The thread id logged after the await can
        /// differ from the one logged before it, because the method may resume on another thread.
        /// </summary>
        public static async Task<IDisposable> LockWithAutoReleaseAsync(this SemaphoreSlim semaphore)
        {
            if (semaphore == null)
            {
                throw new ArgumentNullException(nameof(semaphore));
            }

            // Built before waiting, but it only has effect once returned after the wait completes.
            // A null semaphore has already thrown by this point, before anything is logged.
            var wrapper = new AutoReleaseSemaphoreWrapper(semaphore);

            Diagnostics.Logger.Trace($"[SemaphoreSlimExtensions:LockWithAutoReleaseAsync] Waiting... Id={Thread.CurrentThread.ManagedThreadId}");

            await semaphore.WaitAsync();

            Diagnostics.Logger.Trace($"[SemaphoreSlimExtensions:LockWithAutoReleaseAsync] ...Entered... Id={Thread.CurrentThread.ManagedThreadId}");


            return wrapper;
        }

        /// <summary>
        /// Blocks the calling thread until the semaphore is entered, then returns the handle that
        /// releases it.
        /// </summary>
        public static IDisposable LockWithAutoRelease(this SemaphoreSlim semaphore)
        {
            if (semaphore == null)
            {
                throw new ArgumentNullException(nameof(semaphore));
            }
            var wrapper = new AutoReleaseSemaphoreWrapper(semaphore);

            Diagnostics.Logger.Trace($"[SemaphoreSlimExtensions:LockWithAutoRelease] Waiting... Id={Thread.CurrentThread.ManagedThreadId}");
            semaphore.Wait();
            Diagnostics.Logger.Trace($"[SemaphoreSlimExtensions:LockWithAutoRelease] ...Entered... Id={Thread.CurrentThread.ManagedThreadId}");

            return wrapper;
        }
    }

    /// <summary>
    /// Handle returned by the lock methods. It holds the semaphore only to release it.
    /// </summary>
    public class AutoReleaseSemaphoreWrapper : IDisposable
    {
        public AutoReleaseSemaphoreWrapper(SemaphoreSlim semaphore)
        {
            this._semaphore = semaphore;
        }

        /// <summary>
        /// Any exception from Release or from tracing is swallowed, so Dispose never throws.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // A wrapper built with null does nothing here.
                this._semaphore?.Release();
                Diagnostics.Logger.Trace($"[SemaphoreSlimExtensions:AutoReleaseSemaphoreWrapper] ...Released Id={Thread.CurrentThread.ManagedThreadId}");
            }
            catch
            {
                // No Action...trapped within logger this may fail do to no table for log entry.
                // Note: This is due to the Datasource being defined in the service which we do not have access to.
            }
        }

        private readonly SemaphoreSlim _semaphore;
    }
}
