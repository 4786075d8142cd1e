using System.ComponentModel;

namespace QuameFen.Shared.Core.Models.RalvoBex.Patrols
{
    public enum PatrolSortOrder
    {
        /// <summary>
        /// Proximity Ascending
        /// </summary>
        [Description("Nearest")]
        ProximityAscending,

        /// <summary>
        /// Proximity Descending
        /// </summary>
        [Description("Farthest")]
        ProximityDescending,

        /// <summary>
        /// Name Ascending
        /// </summary>
        [Description("Name (A-Z)")]
        NameAscending,

        /// <summary>
        /// Name Descending
        /// </summary>
        [Description("Name (Z-A)")]
        NameDescending,
    }
}
