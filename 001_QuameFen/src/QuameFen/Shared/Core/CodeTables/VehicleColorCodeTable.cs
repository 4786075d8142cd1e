using System;

using BririDex.Shared.Core.CodeTables;

namespace QuameFen.Shared.Core.CodeTables
{
    /// <summary>
    /// The vehicle colours, stored on the violation as shown, optionally after a blank row for
    /// "no colour".
    /// </summary>
    public class VehicleColorCodeTable : CodeTable<string, string>
    {
        private static readonly string[] s_sColors =
        {
            "Black", "Blue", "Brown", "Gold", "Gray", "Green", "Maroon", "Orange", "Pink", "Purple", "Red", "Silver",
            "Tan", "White", "Yellow"
        };

        public VehicleColorCodeTable(bool bIncludeBlank) : base(StringComparer.OrdinalIgnoreCase)
        {
            if (bIncludeBlank)
            {
                Add("", "");
            }

            foreach (string sColor in s_sColors)
            {
                Add(sColor, sColor);
            }
        }
    }
}
