using System;

using BririDex.Shared.Core.CodeTables;

namespace QuameFen.Shared.Core.CodeTables
{
    /// <summary>
    /// The plate states: the US states and DC by their upper-case postal codes, optionally after a
    /// blank row for "no state".
    /// </summary>
    public class StateCodeTable : CodeTable<string, string>
    {
        private static readonly string[] s_sStates =
        {
            "AL", "AK", "AZ", "AR", "CA", "CO", "CT", "DE", "DC", "FL", "GA", "HI", "ID", "IL", "IN", "IA", "KS",
            "KY", "LA", "ME", "MD", "MA", "MI", "MN", "MS", "MO", "MT", "NE", "NV", "NH", "NJ", "NM", "NY", "NC",
            "ND", "OH", "OK", "OR", "PA", "RI", "SC", "SD", "TN", "TX", "UT", "VT", "VA", "WA", "WV", "WI", "WY"
        };

        public StateCodeTable(bool bIncludeBlank) : base(StringComparer.OrdinalIgnoreCase)
        {
            if (bIncludeBlank)
            {
                Add("", "");
            }

            foreach (string sState in s_sStates)
            {
                Add(sState, sState);
            }
        }
    }
}
