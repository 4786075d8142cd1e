using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Messenger;

using Newtonsoft.Json;

using SQLite;

using TinyIoC;

using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;

namespace QuameFen.Shared.Core.Models.Outbox
{
    /// <summary>
    /// Keeps the messages bound for the host in the database and sends them in the background,
    /// highest priority first and, within a priority, in the order they were added. Each message
    /// goes to the IOutboxSender registered in TinyIoC under its payload type's full name; a
    /// message leaves the outbox only when its sender reports it sent. A failed send stops the
    /// pass, so later messages never overtake it, and the pass is retried after RetryInterval.
    /// </summary>
    public class OutboxBackgroundModel : RangerBackgroundModel
    {
        private static readonly TimeSpan DEFAULT_RETRY_INTERVAL = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan DEFAULT_IDLE_INTERVAL = TimeSpan.FromMinutes(2);

        private readonly object m_oLock = new object();
        private readonly SemaphoreSlim m_oSendLock = new SemaphoreSlim(1, 1);
        private CancellationTokenSource m_oWakeUp = new CancellationTokenSource();
        private bool m_bRunning;
        private DatabaseManager m_oTableCreatedFor;

        /// <summary>
        /// Wait before another pass when a send failed.
        /// </summary>
        public TimeSpan RetryInterval { get; set; } = DEFAULT_RETRY_INTERVAL;

        /// <summary>
        /// Wait before another pass when the outbox was emptied (messages left by an earlier run
        /// or added while a pass ran are picked up by it).
        /// </summary>
        public TimeSpan IdleInterval { get; set; } = DEFAULT_IDLE_INTERVAL;

        /// <summary>
        /// Starts the send loop at once, so messages left from an earlier run go out without
        /// waiting for a new one.
        /// </summary>
        public OutboxBackgroundModel() : base()
        {
            Start();
        }

        protected override bool SubscribeToMessengerEvents()
        {
            // A login brings a session the queued messages can be sent with.
            BaseMessage.Subscribe<SessionEventMessage>((d) => { Tickle(); }, f => f.SessionEvent == SessionEvent.Login);
            return true;
        }

        /// <summary>
        /// Stores the payload (as JSON, under its type's full name) with its context and wakes the
        /// send loop. Returns whether the message was stored.
        /// </summary>
        public bool Add(object oPayload, object oContext, OutboxMessagePriority ePriority = OutboxMessagePriority.Normal)
        {
            bool bSuccess = false;

            try
            {
                if (oPayload != null)
                {
                    OutboxMessage oOutboxMessage = new OutboxMessage
                    {
                        MessageTypeName = oPayload.GetType().FullName,
                        MessageJson = JsonConvert.SerializeObject(oPayload),
                        ContextJson = JsonConvert.SerializeObject(oContext),
                        Priority = ePriority,
                        CreatedDate = DateTime.Now
                    };

                    Logger.Trace("[OutboxBackgroundModel:Add] MessageTypeName=" + oOutboxMessage.MessageTypeName);

                    // Callers add from the UI thread and expect the answer at once; the insert
                    // runs on the pool so that waiting for it cannot block on the UI context.
                    bSuccess = Task.Run(() => InsertMessage(oOutboxMessage)).GetAwaiter().GetResult();
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[OutboxBackgroundModel:Add] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[OutboxBackgroundModel:Add] bSuccess=" + bSuccess.ToString());

            if (bSuccess)
            {
                Tickle();
            }

            return bSuccess;
        }

        /// <summary>
        /// Number of messages not yet sent; -1 when the outbox cannot be read.
        /// </summary>
        public async Task<int> GetPendingMessageCount()
        {
            int iCount = -1;

            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                iCount = await oConn.Table<OutboxMessage>().CountAsync();
            }
            catch (Exception oException)
            {
                Logger.Trace("[OutboxBackgroundModel:GetPendingMessageCount] EXCEPTION E=" + oException.ToString());
            }

            return iCount;
        }

        /// <summary>
        /// Starts the send loop; false when it is already running.
        /// </summary>
        public bool Start()
        {
            lock (m_oLock)
            {
                if (m_bRunning)
                {
                    return false;
                }

                m_bRunning = true;
            }

            Task.Run(async () => { await SendLoop(); });

            return true;
        }

        /// <summary>
        /// Ends the wait of the send loop so that it makes a pass now, starting it if needed.
        /// </summary>
        public void Tickle()
        {
            if (!Start())
            {
                lock (m_oLock)
                {
                    m_oWakeUp.Cancel();
                }
            }
        }

        private async Task SendLoop()
        {
            Logger.Trace("[OutboxBackgroundModel:SendLoop] Started");
            // The start makes this model before it opens the database.
            await DatabaseManager.Opened;

            while (true)
            {
                CancellationToken oToken;
                lock (m_oLock)
                {
                    if (m_oWakeUp.IsCancellationRequested)
                    {
                        m_oWakeUp.Dispose();
                        m_oWakeUp = new CancellationTokenSource();
                    }
                    oToken = m_oWakeUp.Token;
                }

                bool bEmptied = await SendPendingMessages();

                try
                {
                    await Task.Delay(bEmptied ? IdleInterval : RetryInterval, oToken);
                }
                catch (TaskCanceledException)
                {
                    Logger.Trace("[OutboxBackgroundModel:SendLoop] Tickled");
                }
            }
        }

        /// <summary>
        /// One pass over the outbox. Returns true when every message was sent (or none was
        /// waiting), false when a send failed or the outbox could not be read.
        /// </summary>
        public async Task<bool> SendPendingMessages()
        {
            bool bEmptied = true;

            await m_oSendLock.WaitAsync();
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                List<OutboxMessage> oMessages = await oConn.Table<OutboxMessage>().OrderBy(m => m.Priority).ThenBy(m => m.OutboxMessageInternalID).ToListAsync();

                Logger.Trace("[OutboxBackgroundModel:SendPendingMessages] Count=" + (oMessages?.Count ?? 0).ToString());

                foreach (OutboxMessage oOutboxMessage in oMessages ?? new List<OutboxMessage>())
                {
                    IOutboxSender oSender = null;
                    try
                    {
                        oSender = TinyIoCContainer.Current.Resolve<IOutboxSender>(oOutboxMessage.MessageTypeName);
                    }
                    catch (TinyIoCResolutionException)
                    {
                    }

                    if (oSender == null)
                    {
                        // Nothing can ever send it; it stays for the log but does not hold up
                        // the others.
                        Logger.Trace("[OutboxBackgroundModel:SendPendingMessages] NO SENDER for " + oOutboxMessage.MessageTypeName);
                        bEmptied = false;
                        continue;
                    }

                    bool bSent = false;
                    try
                    {
                        bSent = await oSender.SendMessage(oOutboxMessage);
                    }
                    catch (Exception oException)
                    {
                        Logger.Trace("[OutboxBackgroundModel:SendPendingMessages] SEND EXCEPTION E=" + oException.ToString());
                    }

                    if (bSent)
                    {
                        await oConn.DeleteAsync(oOutboxMessage);
                    }
                    else
                    {
                        Logger.Trace("[OutboxBackgroundModel:SendPendingMessages] NOT SENT, retry later: " + oOutboxMessage.MessageTypeName);
                        bEmptied = false;
                        break;
                    }
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[OutboxBackgroundModel:SendPendingMessages] EXCEPTION E=" + oException.ToString());
                bEmptied = false;
            }
            finally
            {
                m_oSendLock.Release();
            }

            return bEmptied;
        }

        private async Task<bool> InsertMessage(OutboxMessage oOutboxMessage)
        {
            SQLiteAsyncConnection oConn = await GetConnection();

            return (await oConn.InsertAsync(oOutboxMessage)) == 1;
        }

        /// <summary>
        /// The outbox table lives on the connection the data models share; it is created on the
        /// first use of each database.
        /// </summary>
        private async Task<SQLiteAsyncConnection> GetConnection()
        {
            DatabaseManager oManager = DatabaseManager.Current;
            if (!ReferenceEquals(m_oTableCreatedFor, oManager))
            {
                await oManager.Connection.CreateTableAsync<OutboxMessage>();
                m_oTableCreatedFor = oManager;
            }

            return oManager.Connection;
        }
    }
}
