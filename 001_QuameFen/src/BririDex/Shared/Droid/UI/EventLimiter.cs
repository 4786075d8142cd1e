using System;
using System.Collections.Generic;

namespace BririDex.Shared.Droid.UI
{
    /// <summary>
    /// Drops repeated events (double taps, repeated selections) that come too close together.
    /// Events are told apart by their sender: a second event from the same sender within the
    /// window is too soon.
    /// </summary>
    public class EventLimiter
    {
        public const int DEFAULT_WINDOW_MILLISECONDS = 1000;

        protected readonly Dictionary<object, long> m_oLastEventTicks = new Dictionary<object, long>(ReferenceEqualityComparer.Instance);

        public EventLimiter() : this(DEFAULT_WINDOW_MILLISECONDS)
        {
        }

        public EventLimiter(int iWindowMilliseconds)
        {
            WindowMilliseconds = iWindowMilliseconds;
        }

        public int WindowMilliseconds { get; set; }

        /// <summary>
        /// True when the previous event of oSender was less than the window ago; otherwise the
        /// event is recorded as the sender's latest and false is returned.
        /// </summary>
        public bool IsEventTooSoon(object oSender)
        {
            var oKey = oSender ?? this;
            var lNow = Environment.TickCount64;

            lock (m_oLastEventTicks)
            {
                if (m_oLastEventTicks.TryGetValue(oKey, out var lLast) && lNow - lLast < WindowMilliseconds)
                {
                    return true;
                }

                m_oLastEventTicks[oKey] = lNow;
                return false;
            }
        }
    }
}
