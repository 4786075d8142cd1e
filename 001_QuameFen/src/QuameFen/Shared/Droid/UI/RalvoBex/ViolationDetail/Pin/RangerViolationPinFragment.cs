/*
 * Shows whether the current violation is pinned in a switch and saves the user's changes to it.
 * UfPopulateForm loads the violation through ViolationModel.GetViolation and sets the switch to
 * its IsPinned value. On the first pass that finds a violation and the switch, it subscribes a
 * CheckedChange handler that calls UpdatePinned. The Initialized flag is the only state kept
 * between populate calls, and it stops the handler from being added twice.
 */
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Utilities;
using QuameFen.Shared.Droid.UI.Common;
using System;

using Android.Views;
using Android.App;
using Android.Content;

using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

using Android.Widget;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pin
{
    public class RangerViolationPinFragment : BaseFragment
    {
        /// <summary>
        /// Set once the CheckedChange handler is attached; every extra subscription would make each
        /// toggle call UpdatePinned again.
        /// </summary>
        private bool Initialized { get; set; }

        public RangerViolationPinFragment()
        {
            Logger.Trace($"[RangerViolationPinFragment:RangerViolationPinFragment]");
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Android.OS.Bundle oBundle)
        {
            Logger.Trace($"[RangerViolationPinFragment:UfPrepareForm]");
            return oInflater.Inflate(Resource.Layout.RangerViolationPinFragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Android.OS.Bundle savedInstanceState)
        {
            Logger.Trace($"[RangerViolationPinFragment:UfInitializeForm]");

        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace($"[RangerViolationPinFragment:UfPopulateForm]");
            ViolationModel oViolationModel = new ViolationModel();
            Violation oViolation = await oViolationModel.GetViolation();

            // With no violation, the switch keeps its layout state and no handler is attached.
            if (oViolation != null)
            {
                Logger.Trace($"[RangerViolationPinFragment:UfPopulateForm] oViolation={oViolation.ToString()}");
                // Switch
                Switch oSwitch = this.View.FindViewById<Switch>(Resource.Id.ranger_violation_pin_switch);
                if(oSwitch != null)
                {
                    // On the first pass Checked is set before the handler exists, so loading the
                    // stored value does not write it back.
                    oSwitch.Checked = oViolation.IsPinned;
                    oSwitch.JumpDrawablesToCurrentState();

                    if(!this.Initialized)
                    { 
                        this.Initialized = true;
                        // The handler keeps the model and violation from the populate call that
                        // attached it. Android returns from the event right away, and
                        // UpdatePinned's result is not checked.
                        oSwitch.CheckedChange += async (object sender, CompoundButton.CheckedChangeEventArgs args)=> 
                        {
                            Logger.Trace($"[RangerViolationPinFragment:UfInitializeForm] args.IsChecked={args.IsChecked}");
                            await oViolationModel.UpdatePinned(oViolation, args.IsChecked);
                        };
                    }
                }
            }
        }
    }
}
