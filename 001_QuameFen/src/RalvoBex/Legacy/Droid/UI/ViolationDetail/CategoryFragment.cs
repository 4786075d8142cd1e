/*
 * Supplies the destinations for the violation-detail category list through two overrides of
 * RangerCategoryFragment: one maps each ListOption to an activity type, the other to a new
 * fragment. Both switches cover the same eight options: pictures, pin, signature, tow status,
 * validation, location map, violation status and summary. Adding an option means adding it to both
 * switches so the two ways of opening it stay matched. Any other option is logged as unhandled and
 * yields null.
 */
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pin;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pictures;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Signature;
using BririDex.Shared.Core.Diagnostics;
using System;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.TowStatus;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationStatus;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationSummary;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Validation;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationLocation;

namespace RalvoBex.Legacy.Droid.UI.ViolationDetail
{
    public class CategoryFragment : RangerCategoryFragment
    {
        public CategoryFragment()
        {
            Logger.Trace($"[CategoryFragment(ViolationDetail):CategoryFragment]");
        }

        /// <summary>
        /// Returns only the activity class for the chosen option, not an instance. For example,
        /// ListOption.Pin yields typeof(RangerViolationPinActivity), while an unlisted option
        /// leaves oType at its null starting value.
        /// </summary>
        protected override Type GetActivityType(ListOption eSelectedListOption)
        {
            Type oType = null;

            Logger.Trace($"[CategoryFragment(ViolationDetail):GetActivityType]");
            switch (eSelectedListOption)
            {
                case ListOption.Pictures:
                    oType = typeof(RangerViolationPictureGridActivity);
                    break;

                case ListOption.Pin:
                    oType = typeof(RangerViolationPinActivity);
                    break;

                case ListOption.Signature:
                    oType = typeof(RangerViolationSignatureActivity);
                    break;

                case ListOption.TowStatus:
                    oType = typeof(RangerViolationTowStatusActivity);
                    break;

                case ListOption.Validation:
                    oType = typeof(RangerValidationActivity);
                    break;

                case ListOption.ViolationLocation:
                    oType = typeof(RangerViolationLocationMapActivity);
                    break;

                case ListOption.ViolationStatus:
                    oType = typeof(RangerViolationStatusActivity);
                    break;

                case ListOption.ViolationSummary:
                    oType = typeof(RangerViolationSummaryActivity);
                    break;

                // The default branch only logs a warning, so an option this class does not map is
                // signalled by a null result rather than an exception.
                default:
                    Logger.Trace($"[CategoryFragment:GetActivityType] WARNING - UNHANDLED LISTOPTION");
                    break;
            }

            return oType;
        }

        /// <summary>
        /// Builds a fresh fragment on every call, so two calls for the same option return two
        /// separate instances. The cases mirror GetActivityType one for one; for example,
        /// ListOption.Validation gives a new RangerValidationFragment.
        /// </summary>
        protected override AndroidX.Fragment.App.Fragment GetFragment(ListOption eSelectedListOption)
        {
            AndroidX.Fragment.App.Fragment oFragment = null;

            Logger.Trace($"[CategoryFragment(ViolationDetail):GetFragment]");
            switch (eSelectedListOption)
            {
                case ListOption.Pictures:
                    oFragment = new RangerViolationPictureGridFragment();
                    break;

                case ListOption.Pin:
                    oFragment = new RangerViolationPinFragment();
                    break;

                case ListOption.Signature:
                    oFragment = new RangerViolationSignatureFragment();
                    break;

                case ListOption.TowStatus:
                    oFragment = new RangerViolationTowStatusFragment();
                    break;

                case ListOption.Validation:
                    oFragment = new RangerValidationFragment();
                    break;

                case ListOption.ViolationLocation:
                    oFragment = new RangerViolationLocationMapFragment();
                    break;

                case ListOption.ViolationStatus:
                    oFragment = new RangerViolationStatusFragment();
                    break;

                case ListOption.ViolationSummary:
                    oFragment = new RangerViolationSummaryFragment();
                    break;

                // As in GetActivityType, an unmapped option returns null after the warning.
                default:
                    Logger.Trace($"[CategoryFragment:GetFragment] WARNING - UNHANDLED LISTOPTION");
                    break;
            }

            return oFragment;
        }
    }
}
