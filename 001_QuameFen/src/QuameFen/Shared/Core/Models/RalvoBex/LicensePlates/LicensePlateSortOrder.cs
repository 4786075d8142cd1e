/*
 * Lists the two orders a license plate list can be sorted in, each with a display label.
 */
using System.ComponentModel;

namespace QuameFen.Shared.Core.Models.RalvoBex.LicensePlates
{
    public enum LicensePlateSortOrder
    {
        [Description("Plate (A-Z)")]
        LicensePlateAscending,

        [Description("Plate (Z-A)")]
        LicensePlateDescending
    }
}
