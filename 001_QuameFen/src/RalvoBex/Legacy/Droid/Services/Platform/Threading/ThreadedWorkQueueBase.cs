/*
 * Single background worker that drains a concurrent queue of parameters, calling PerformTask for
 * each. It then sleeps for DelayInterval, two minutes by default, until the delay ends or Tickle
 * cancels it. Start launches the loop once and flushes old items. Tickle enqueues items and
 * cancels the current token to cut the sleep short. PleaseStop sets a flag and cancels, so the
 * loop exits after its current pass. After each sleep a cancelled token source is replaced so the
 * next sleep can be interrupted again; subclasses override PerformTask to handle items.
 */
using QuameFen.Shared.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RalvoBex.Legacy.Droid.Services.Platform.Threading
{
    public class ThreadedWorkQueueBase<T> : ObjectBase, IThreadedWorkQueue<T>
    {
        /// <summary>
        /// 120 * 1000 milliseconds is two minutes between idle passes.
        /// </summary>
        protected const int DEFAULT_DELAY = 120 * 1000;

        /// <summary>
        /// Guards only Start, so two concurrent Start calls cannot both launch a loop.
        /// </summary>
        protected readonly object m_oLock = new object();
        protected ConcurrentQueue<T> m_oTaskParameters = new ConcurrentQueue<T>();
        /// <summary>
        /// Cancelled to wake the worker. A cancelled source cannot be reset, so CheckTokenSource
        /// replaces it.
        /// </summary>
        protected CancellationTokenSource m_oCancellationTokenSource;

        protected long m_lDelayInterval = DEFAULT_DELAY;
        /// <summary>
        /// Set by Start and cleared by the worker when its loop ends; Tickle rejects items while it
        /// is false.
        /// </summary>
        protected bool m_bRunning;
        protected bool m_bPleaseStop;

        protected string m_sFriendlyName = "Unknown";

        protected long DelayInterval
        {
            get { return m_lDelayInterval; }
            set
            {
                // Zero or negative values are ignored and the previous interval is kept; for
                // example, setting -5 leaves 120000.
                if (value > 0) // Prevent Negative wait intervals
                {
                    m_lDelayInterval = value;
                }
            }
        }

        /// <summary>
        /// Item enqueued whenever the delay expires, and optionally at Start. It stays default(T),
        /// which is null for reference types, unless a subclass assigns it.
        /// </summary>
        protected T m_oDelayParameter;

        protected T DelayParameter
        {
            get { return m_oDelayParameter; }
            set { m_oDelayParameter = value; }
        }

        public ThreadedWorkQueueBase(string sFriendlyName)
        {
            if (sFriendlyName != null)
            {
                m_sFriendlyName = sFriendlyName;
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:ThreadedWorkQueueBase:{m_sFriendlyName}]");
        }

        /// <summary>
        /// Returns true only when this call started the loop; a call made while running logs and
        /// returns false. A fresh token source is made first so the loop never waits on a stale
        /// cancelled token.
        /// </summary>
        public bool Start(bool bImmediateDelayExpiration = true)
        {
            var bSuccess = false;
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:Start:{m_sFriendlyName}]");

            lock (m_oLock)
            {
                if (!m_bRunning)
                {
                    BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:Start:{m_sFriendlyName}] Starting...");

                    m_bRunning = true;
                    m_bPleaseStop = false;

                    CheckTokenSource(bForceNew: true);

                    // Flush the queue of any previous requests
                    T oDequeueParameter;
                    // Dropping leftover items means anything still queued from before a restart is
                    // never processed.
                    while (m_oTaskParameters.TryDequeue(out oDequeueParameter))
                    {
                    }

                    // Queues DelayParameter so the first pass runs PerformTask straight away
                    // instead of after the first two-minute wait.
                    if (bImmediateDelayExpiration)
                    {
                        BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:Start:{m_sFriendlyName}] Immediate Delay Expiration");

                        m_oTaskParameters.Enqueue(DelayParameter);
                    }

                    // Fire-and-forget: the loop runs on the thread pool and Start returns without
                    // waiting for it.
                    Task.Run(async () => { await BackgroundAsync(); });

                    BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:Start:{m_sFriendlyName}] ...Started.  Now={DateTime.Now.ToLongTimeString()}");
                    bSuccess = true;
                }
                else
                {
                    BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:Start:{m_sFriendlyName}] Already Running");
                }
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:Start:{m_sFriendlyName}] bSuccess={bSuccess}");
            return bSuccess;
        }

        /// <summary>
        /// Only requests a stop: the loop reads the flag after finishing its current pass.
        /// m_bRunning stays true until then, so a Start call in between returns false.
        /// </summary>
        public bool PleaseStop()
        {
            var bSuccess = false;
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:PleaseStop:{m_sFriendlyName}]");

            try
            {
                m_bPleaseStop = true;
                CancelToken();

                bSuccess = true;
            }
            catch (Exception)
            {
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:PleaseStop:{m_sFriendlyName}] bSuccess={bSuccess}");
            return bSuccess;
        }

        /// <summary>
        /// Enqueues a default(T) item, which just wakes the worker for a pass.
        /// </summary>
        public virtual bool Tickle()
        {
            return Tickle(new List<T> { default(T) });
        }

        public virtual bool Tickle(T oParameter)
        {
            return Tickle(new List<T> { oParameter });
        }

        /// <summary>
        /// Items are enqueued before the token is cancelled, so the woken worker finds them. If the
        /// worker is mid-pass, CheckTasks dequeues them there, and the already-cancelled token
        /// makes the next delay end at once.
        /// </summary>
        public virtual bool Tickle(List<T> oParameters)
        {
            var bSuccess = false;
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:Tickle:{m_sFriendlyName}]");

            if (m_bRunning)
            {
                try
                {
                    foreach (var oParameter in oParameters)
                    {
                        m_oTaskParameters.Enqueue(oParameter);
                    }

                    CancelToken();

                    bSuccess = true;
                }
                catch (Exception)
                {
                }
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:Tickle:{m_sFriendlyName}] bSuccess={bSuccess}");
            return bSuccess;
        }

        /// <summary>
        /// Makes a new source when forced, when none exists, or when the current one is cancelled,
        /// disposing the old one first; otherwise it keeps the current one. Returns whether a new
        /// source was made.
        /// </summary>
        protected bool CheckTokenSource(bool bForceNew = false)
        {
            var bAllocateNew = false;
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:CheckToken:{m_sFriendlyName}]");

            if (bForceNew)
            {
                bAllocateNew = true;
            }
            else if (m_oCancellationTokenSource == null)
            {
                bAllocateNew = true;
            }
            else if (m_oCancellationTokenSource.IsCancellationRequested == true)
            {
                bAllocateNew = true;
            }

            if (bAllocateNew)
            {
                if (m_oCancellationTokenSource != null)
                {
                    m_oCancellationTokenSource.Dispose();
                    m_oCancellationTokenSource = null;
                }

                m_oCancellationTokenSource = new CancellationTokenSource();
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:CheckToken:{m_sFriendlyName}] bGenerateToken={bAllocateNew}");
            return bAllocateNew;
        }

        protected CancellationToken GetToken()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:GetToken:{m_sFriendlyName}]");

            if (m_oCancellationTokenSource == null)
            {
                // Without a source, Task.Delay gets a token that cannot be cancelled, and Tickle
                // cannot cut the sleep short.
                return CancellationToken.None;
            }

            return m_oCancellationTokenSource.Token;
        }

        protected bool CancelToken()
        {
            var bSuccess = false;
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:CancelToken:{m_sFriendlyName}]");

            if (m_oCancellationTokenSource != null)
            {
                m_oCancellationTokenSource.Cancel();
                bSuccess = true;
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:CancelToken:{m_sFriendlyName}] bSuccess={bSuccess}");
            return bSuccess;
        }

        /// <summary>
        /// Each loop runs the queued work, fetches the token, sleeps, then renews the token.
        /// Exceptions from CheckTasks are logged and swallowed so one failing item does not stop
        /// the worker.
        /// </summary>
        protected async Task BackgroundAsync()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:BackgroundAsync:{m_sFriendlyName}]");

            while (!m_bPleaseStop)
            {
                try
                {
                    BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:BackgroundAsync:{m_sFriendlyName}] CheckTasks");
                    var bTaskSuccess = await CheckTasks();
                    BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:BackgroundAsync:{m_sFriendlyName}] bSuccess={bTaskSuccess}");
                }
                catch (Exception exception)
                {
                    BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:BackgroundAsync:{m_sFriendlyName}] EXCEPTION E={exception}");
                }

                // Fetched after CheckTasks, so a Tickle during the pass has already cancelled this
                // token and the delay below ends immediately.
                var oToken = GetToken();
                BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:BackgroundAsync:{m_sFriendlyName}] Wait...");

                try
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(DelayInterval), oToken);

                    // Reached only when the full delay elapsed; it queues the periodic item for
                    // the next pass. A cancelled delay skips this line.
                    m_oTaskParameters.Enqueue(DelayParameter);
                }
                catch (Exception exception)
                {
                    if (exception is TaskCanceledException)
                    {
                        BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:BackgroundAsync:{m_sFriendlyName}] DELAY CANCELLED");
                    }
                    else
                    {
                        BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:BackgroundAsync:{m_sFriendlyName}] DELAY CANCELLED E={exception}");
                    }
                }

                BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:BackgroundAsync:{m_sFriendlyName}] ...Wait Complete");

                if (!m_bPleaseStop)
                {
                    // Replaces the token only if it was cancelled. Once a stop is requested the
                    // source is left as it is and the loop ends.
                    CheckTokenSource(bForceNew: false);
                }
            }

            // Cleared only after the loop exits, which lets Start launch a fresh loop.
            m_bRunning = false;
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:BackgroundAsync:{m_sFriendlyName}] Complete");
        }

        /// <summary>
        /// Dequeues until the queue is empty, including items added while it runs, and tells
        /// PerformTask whether the queue looked empty after each dequeue. Returns false if any
        /// PerformTask returned false. An exception ends the pass and leaves the rest queued.
        /// </summary>
        protected virtual async Task<bool> CheckTasks()
        {
            var bSuccess = true;

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:CheckTasks:{m_sFriendlyName}] Now={DateTime.Now.ToString("O")}");
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:CheckTasks:{m_sFriendlyName}] m_oTaskParameters.Count={m_oTaskParameters.Count}");

            T oParameter;
            while (m_oTaskParameters.TryDequeue(out oParameter))
            {
                var bTaskSuccess = await PerformTask(oParameter, m_oTaskParameters.IsEmpty);
                if (!bTaskSuccess)
                {
                    bSuccess = false;
                }
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:CheckTasks:{m_sFriendlyName}] bSuccess={bSuccess}");
            return bSuccess;
        }

        /// <summary>
        /// The default handler only logs. The catch covers null items, such as default(T) for
        /// reference types, where ToString throws. Always returns true.
        /// </summary>
        public virtual async Task<bool> PerformTask(T oParameter, bool bQueueEmpty)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:PerformTask:{m_sFriendlyName}] bQueueEmpty={bQueueEmpty}");

            try
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:PerformTask:{m_sFriendlyName}] oParameter={oParameter.ToString()}");
            }
            catch (Exception exception)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ThreadedWorkQueueBase:PerformTask:{m_sFriendlyName}] EXCEPTION E={exception}");
            }


	    // To be overridden by node specific implementation

	    return true;
	}
    }
}
