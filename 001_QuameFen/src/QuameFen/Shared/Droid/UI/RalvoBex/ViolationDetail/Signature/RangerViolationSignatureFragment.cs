using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pictures;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Signature
{
    /// <summary>
    ///   Approval signature for the violation: the signature is captured with the camera (the
    ///   signed form), goes up as a SignatureViolationApproved file as the pictures do, and stamps
    ///   the violation's last approved signature time.
    /// </summary>
    public class RangerViolationSignatureFragment : RangerViolationPictureGridFragment
    {
        protected override CloudFileName.CloudFileNameTypeEnum FileType
        {
            get { return CloudFileName.CloudFileNameTypeEnum.SignatureViolationApproved; }
        }

        /// <summary>
        ///   Prepare the Screen
        /// </summary>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerViolationSignatureFragment:UfPrepareForm]");

            return oInflater.Inflate(Resource.Layout.RangerViolationSignatureFragment, oContainer, false);
        }

        /// <summary>
        ///   FRAGMENT POPULATE: the signatures and the time of the last one.
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerViolationSignatureFragment:UfPopulateForm]");

            Violation oViolation = await new ViolationModel().GetViolation();
            if (oViolation != null)
            {
                SetTextViewValue(Resource.Id.ranger_violation_signature_last_approved, oViolation.LastApprovedSignatureDateTime.ToDateTimeOffset().ToDateAndTimeString("Not signed"), false);
            }

            await base.UfPopulateForm();
        }

        /// <summary>
        ///   A signature was captured: the violation is approved now.
        /// </summary>
        protected override async Task PictureTaken(Violation oViolation)
        {
            bool bSuccess = await new ViolationModel().UpdateLastApprovedSignatureDateTime(oViolation);
            Logger.Trace("[RangerViolationSignatureFragment:PictureTaken] bSuccess=" + bSuccess.ToString());

            Violation oUpdated = await new ViolationModel().GetViolation();
            Activity?.RunOnUiThread(() =>
            {
                SetTextViewValue(Resource.Id.ranger_violation_signature_last_approved, oUpdated?.LastApprovedSignatureDateTime.ToDateTimeOffset().ToDateAndTimeString("Not signed"), false);
            });
        }
    }
}
