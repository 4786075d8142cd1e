using System.ComponentModel;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations
{
    public enum ViolationSortOrder
    {
        /// <summary>
        /// Created Ascending
        /// </summary>
        [Description("Newest")]
        CreatedAscending,

        /// <summary>
        /// Created Descending
        /// </summary>
        [Description("Oldest")]
        CreatedDescending,

        /// <summary>
        /// Ready Distance Ascending
        /// </summary>
        [Description("Ready + Nearest")]
        ReadyDistanceAscending,

        /// <summary>
        /// Ready Distance Descending
        /// </summary>
        [Description("Ready + Farthest")]
        ReadyDistanceDescending,
    }
}
