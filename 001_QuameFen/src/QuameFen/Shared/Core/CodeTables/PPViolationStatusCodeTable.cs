using System;

using BririDex.Shared.Core.CodeTables;

namespace QuameFen.Shared.Core.CodeTables
{
    /// <summary>
    /// The violation statuses a driver can set. A current status outside them (one the host set)
    /// is offered too, under its own code, so that it can be kept.
    /// </summary>
    public class PPViolationStatusCodeTable : CodeTable<string, string>
    {
        public PPViolationStatusCodeTable(string sCurrentStatus) : base(StringComparer.OrdinalIgnoreCase)
        {
            Add("New", "NEW");
            Add("Ready", "READY");
            Add("Ticketed", "TICKETED");
            Add("Warning", "WARNING");

            if ((String.IsNullOrWhiteSpace(sCurrentStatus) == false) && (Match(sCurrentStatus) == null))
            {
                Add(sCurrentStatus, sCurrentStatus);
            }
        }
    }
}
