using System.Collections.Generic;
using System.Linq;

using BririDex.Shared.Core.CodeTables;

using QuameFen.Shared.Common.Enums;

namespace QuameFen.Shared.Core.CodeTables
{
    /// <summary>
    /// The tow job statuses a driver can set, in workflow order: en route, arrived, then the
    /// vehicle is dealt with (1005, shown as Hooked, Booted, Unbooted or Serviced by the kind of
    /// call), then dropped or quick cleared, which end the job. Status codes do not follow the
    /// workflow (JobStatusEnum), so statuses are compared by their place in it. Given the current
    /// status, the table offers that status and the ones after it.
    /// </summary>
    public class PPTowStatusCodeTable : CodeTable<string, long>
    {
        private const int RANK_NONE = -1;
        private const int RANK_UNKNOWN = 0;
        private const int RANK_TERMINAL = 4;

        /// <summary>
        /// Place in the workflow; statuses the host sets by itself rank with the step they stand for.
        /// </summary>
        private static readonly Dictionary<long, int> s_oRanks = new Dictionary<long, int>
        {
            [(long)JobStatusEnum.ENROUTE] = 1,
            [(long)JobStatusEnum.ARRIVED] = 2,
            [(long)JobStatusEnum.ARRIVED_GPS_INNER] = 2,
            [(long)JobStatusEnum.ARRIVED_GPS_OUTER] = 2,
            [(long)JobStatusEnum.HOOKED] = 3,
            [(long)JobStatusEnum.DROPPED] = RANK_TERMINAL,
            [(long)JobStatusEnum.DROPPED_GPS_INNER] = RANK_TERMINAL,
            [(long)JobStatusEnum.DROPPED_GPS_OUTER] = RANK_TERMINAL,
            [(long)JobStatusEnum.QUICKCLEAR] = RANK_TERMINAL,
            [(long)JobStatusEnum.CLEAR] = RANK_TERMINAL
        };

        private readonly long? m_lCurrentStatusID;

        public PPTowStatusCodeTable(long? HybridTowStatusID, bool bootedCall, bool unbootedCall, bool contractorToPoolCall = false, bool unbootedToTowCall = false) : base()
        {
            m_lCurrentStatusID = HybridTowStatusID;

            string sServiceDisplay = "Hooked";
            bool bDropped = true;
            if (unbootedToTowCall)
            {
                // Unbooted, then towed away.
                sServiceDisplay = "Hooked";
            }
            else if (unbootedCall)
            {
                sServiceDisplay = "Unbooted";
                bDropped = false;
            }
            else if (bootedCall)
            {
                sServiceDisplay = "Booted";
                bDropped = false;
            }
            else if (contractorToPoolCall)
            {
                sServiceDisplay = "Serviced";
            }

            var oWorkflow = new List<CodeTableElement<string, long>>
            {
                new CodeTableElement<string, long>("En Route", (long)JobStatusEnum.ENROUTE),
                new CodeTableElement<string, long>("Arrived", (long)JobStatusEnum.ARRIVED),
                new CodeTableElement<string, long>(sServiceDisplay, (long)JobStatusEnum.HOOKED)
            };
            if (bDropped)
            {
                oWorkflow.Add(new CodeTableElement<string, long>("Dropped", (long)JobStatusEnum.DROPPED));
            }
            oWorkflow.Add(new CodeTableElement<string, long>("Quick Clear", (long)JobStatusEnum.QUICKCLEAR));

            int iCurrentRank = Rank(HybridTowStatusID ?? 0);
            foreach (CodeTableElement<string, long> oElement in oWorkflow)
            {
                if ((iCurrentRank <= RANK_UNKNOWN) || (oElement.Code == HybridTowStatusID) || (Rank(oElement.Code) > iCurrentRank))
                {
                    Add(oElement.Display, oElement.Code);
                }
            }
        }

        /// <summary>
        /// Whichever of the two statuses is further along the workflow; the first on a tie. A
        /// status outside the workflow beats none (0).
        /// </summary>
        public long GetHighestStatus(long hostDefinedStatusID, long hostAssignedStatusID)
        {
            return (Rank(hostDefinedStatusID) >= Rank(hostAssignedStatusID)) ? hostDefinedStatusID : hostAssignedStatusID;
        }

        /// <summary>
        /// True while a later status can still be set from the current one.
        /// </summary>
        public bool IsEditable()
        {
            int iCurrentRank = Rank(m_lCurrentStatusID ?? 0);

            return Elements.Any(e => Rank(e.Code) > iCurrentRank);
        }

        private static int Rank(long lStatusID)
        {
            if (lStatusID == 0)
            {
                return RANK_NONE;
            }

            int iRank;
            return s_oRanks.TryGetValue(lStatusID, out iRank) ? iRank : RANK_UNKNOWN;
        }
    }
}
