using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;

using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.Models.Geolocation
{
    /// <summary>
    /// Keeps the device's last position for the app: the lists sort by distance from it, and every
    /// request to the host carries it as its GPS fix. The model takes no fix itself; the platform
    /// side hands each new fix to UpdatePosition while the model is listening, which it is from
    /// the start.
    /// </summary>
    public class GeolocationBackgroundModel : RangerBackgroundModel, IGeolocationManager
    {
        /// <summary>
        /// Time limit on getting a position when none is given to StartListening.
        /// </summary>
        public const int DEFAULT_TIMEOUT_IN_SECONDS = 30;

        private readonly object m_oLock = new object();
        private IGeolocationPosition m_oLastPosition;
        private bool m_bListening;

        public GeolocationBackgroundModel() : base()
        {
            GPSDataObject.CurrentPosition = () => LastPosition;

            StartListening();
        }

        public event EventHandler<GeolocationPositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// The last valid position handed over; null until there is one.
        /// </summary>
        public IGeolocationPosition LastPosition
        {
            get
            {
                lock (m_oLock)
                {
                    return m_oLastPosition;
                }
            }
        }

        public bool StartListening()
        {
            return StartListening(DEFAULT_TIMEOUT_IN_SECONDS);
        }

        /// <summary>
        /// False when it was listening already.
        /// </summary>
        public bool StartListening(int iTimeoutInSeconds)
        {
            bool bStarted;

            lock (m_oLock)
            {
                bStarted = !m_bListening;
                m_bListening = true;
            }

            Logger.Trace("[GeolocationBackgroundModel:StartListening] bStarted=" + bStarted.ToString() + " iTimeoutInSeconds=" + iTimeoutInSeconds.ToString());

            return bStarted;
        }

        /// <summary>
        /// New positions are ignored until listening starts again; the last one is kept.
        /// </summary>
        public void StopListening()
        {
            lock (m_oLock)
            {
                m_bListening = false;
            }

            Logger.Trace("[GeolocationBackgroundModel:StopListening]");
        }

        /// <summary>
        /// Called by the platform side with each fix it gets. Returns whether the position was
        /// taken: not while stopped, and not when it is missing or not valid.
        /// </summary>
        public bool UpdatePosition(IGeolocationPosition oPosition)
        {
            bool bTaken = false;

            lock (m_oLock)
            {
                if (m_bListening && (oPosition != null) && oPosition.IsValid)
                {
                    m_oLastPosition = oPosition;
                    bTaken = true;
                }
            }

            Logger.Trace("[GeolocationBackgroundModel:UpdatePosition] bTaken=" + bTaken.ToString());

            if (bTaken)
            {
                PositionChanged?.Invoke(this, new GeolocationPositionChangedEventArgs(oPosition));
            }

            return bTaken;
        }
    }
}
