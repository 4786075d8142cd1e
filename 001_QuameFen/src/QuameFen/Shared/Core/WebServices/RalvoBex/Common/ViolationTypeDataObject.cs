/*
 * Holds one violation type of a lot, with the property names in the host's own lower-case
 * spelling; the ListDeviceConfigBySessionAndLot response carries a list of these as
 * ViolationTypes.
 */
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.Common
{
    /// <summary>
    /// One violation type a lot offers, as the host sends it.
    /// </summary>
    public class ViolationTypeDataObject : BaseJsonObject
    {
        public long violationTypeID { get; set; }
        public long companyID { get; set; }
        public string description { get; set; }
        public string category { get; set; }
        public int order { get; set; }
        public int rulesCount { get; set; }
        public int lotCount { get; set; }
        public bool warningTagRequiredPossibly { get; set; }
        public bool isDeleted { get; set; }
        public bool readyNow { get; set; }
    }
}
