using System.ComponentModel;

namespace QuameFen.Shared.Core.Models.RalvoBex.AssignedSpaces
{
    public enum AssignedSpaceSortOrder
    {
        /// <summary>
        /// Space Ascending
        /// </summary>
        [Description("Space (A-Z)")]
        SpaceAscending,

        /// <summary>
        /// Space Descending
        /// </summary>
        [Description("Space (Z-A)")]
        SpaceDescending,

        /// <summary>
        /// LicensePlate Ascending
        /// </summary>
        [Description("Plate (A-Z)")]
        LicensePlateAscending,

        /// <summary>
        /// LicensePlate Descending
        /// </summary>
        [Description("Plate (Z-A)")]
        LicensePlateDescending,

        /// <summary>
        /// The order used when none is stored: Space Ascending
        /// </summary>
        [Description("Space (A-Z)")]
        Default = SpaceAscending,
    }
}
