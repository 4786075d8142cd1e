using System;

using BririDex.Shared.Core.CodeTables;

namespace QuameFen.Shared.Core.CodeTables
{
    /// <summary>
    /// The patrol statuses a driver can set. A current status outside them (one the host set) is
    /// offered too, under its own code, so that it can be kept.
    /// </summary>
    public class LotPatrolStatusCodeTable : CodeTable<string, string>
    {
        public LotPatrolStatusCodeTable(string sCurrentStatus) : base(StringComparer.OrdinalIgnoreCase)
        {
            Add("New", "NEW");
            Add("En Route", "ENROUTE");
            Add("Started", "STARTED");
            Add("Completed", "COMPLETED");

            if ((String.IsNullOrWhiteSpace(sCurrentStatus) == false) && (Match(sCurrentStatus) == null))
            {
                Add(sCurrentStatus, sCurrentStatus);
            }
        }
    }
}
