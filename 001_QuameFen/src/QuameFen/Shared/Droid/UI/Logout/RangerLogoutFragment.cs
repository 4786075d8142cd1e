using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Models.Session;
using Shared.Legacy.Merged.Droid.Services.UITypes;
using TinyIoC;

namespace QuameFen.Shared.Droid.UI.Logout
{
    /// <summary>
    /// Ends the session as soon as the screen is shown, hands the success to the app's
    /// HandleLogoutSuccess and opens the app's login screen in a new task, so nothing from the
    /// session stays behind it.
    /// </summary>
    public class RangerLogoutFragment : BaseFragment
    {
        #region Constants
        /// <summary>
        /// Intent extra: true when the logout was not chosen by the user (the session was ended
        /// for them).
        /// </summary>
        public const string EXTRA_FORCED_LOGOUT = "ForcedLogout";
        #endregion

        #region Properties
        /// <summary>
        /// Set once the logout has run, so a populate on resume does not run it again.
        /// </summary>
        protected bool LogoutStarted { get; set; }
        #endregion

        #region Pure Virtual Methods
        /// <summary>
        /// The session has ended; the app releases what it held for it.
        /// </summary>
        protected virtual void HandleLogoutSuccess()
        {
        }
        #endregion

        #region Implemented Abstract Methods
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerLogoutFragment:UfPrepareForm]");

            return oInflater.Inflate(Resource.Layout.ranger_logout_fragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            bool bForced = Activity?.Intent?.GetBooleanExtra(EXTRA_FORCED_LOGOUT, false) ?? false;
            Logger.Trace("[RangerLogoutFragment:UfInitializeForm] bForced=" + bForced);

            // A forced logout tells the user why the session ends.
            SetTextViewValue(Resource.Id.ranger_logout_message, bForced ? "Your session has ended. Logging out..." : "Logging out...", false);
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerLogoutFragment:UfPopulateForm] LogoutStarted=" + LogoutStarted);

            if (LogoutStarted)
            {
                return;
            }
            LogoutStarted = true;

            if (await new SessionModel().Logout())
            {
                HandleLogoutSuccess();
                ShowLogin();
            }
            else
            {
                new AlertDialog.Builder(Activity)
                    .SetTitle("Logout")
                    .SetMessage("The logout did not complete. Please try again.")
                    .SetPositiveButton("OK", (senderAlert, args) =>
                    {
                        Logger.Trace("[RangerLogoutFragment:UfPopulateForm] OK Pressed");
                        Activity?.Finish();
                    })
                    .Show();
            }
        }
        #endregion

        /// <summary>
        /// Opens the app's login screen as the only screen of a new task.
        /// </summary>
        protected void ShowLogin()
        {
            Type oLoginActivity = TinyIoCContainer.Current.Resolve<IUITypeService>().GetAppLoginActivity();
            Logger.Trace("[RangerLogoutFragment:ShowLogin] oLoginActivity=" + oLoginActivity);

            Intent oIntent = new Intent(Activity, oLoginActivity);
            oIntent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            StartActivity(oIntent);
        }
    }
}
