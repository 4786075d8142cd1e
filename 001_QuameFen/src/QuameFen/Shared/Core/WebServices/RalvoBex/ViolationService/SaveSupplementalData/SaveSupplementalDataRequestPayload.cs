using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveSupplementalData
{
    /// <summary>
    /// What the LPR assistant collected about a vehicle: the plate the officer confirmed, what
    /// recognition read from picture LprImageIndex (-1 and zero confidences when nothing was
    /// read), and the pictures as base64 JPEG text.
    /// </summary>
    public class SaveSupplementalDataRequestPayload : RangerRequestPayload
    {
        public long SessionID { get; set; }
        public string License { get; set; }
        public string LicenseState { get; set; }
        public string Location { get; set; }
        public bool IsTagged { get; set; }
        public string DriverNotes { get; set; }
        public string LprLicense { get; set; }
        public double LprLicenseConfidence { get; set; }
        public string LprLicenseState { get; set; }
        public double LprLicenseStateConfidence { get; set; }
        public int LprImageIndex { get; set; }
        public List<string> Images { get; set; }
        public GPSDataObject GPS { get; set; }


        public SaveSupplementalDataRequestPayload()
        {
            Logger.Trace ("[SaveSupplementalDataRequestPayload:SaveSupplementalDataRequestPayload]");

            GPS = new GPSDataObject (true);
        }
    }
}
