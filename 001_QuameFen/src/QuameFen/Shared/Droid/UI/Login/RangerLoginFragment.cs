using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;

namespace QuameFen.Shared.Droid.UI.Login
{
    /// <summary>
    /// The login form: a username and a password, checked by the host through the session model.
    /// An empty field or a refused login shows a message and the form stays; a login that succeeds
    /// is handed to the app's HandleLoginSuccess.
    /// </summary>
    public class RangerLoginFragment : BaseFragment
    {
        #region Properties
        /// <summary>
        /// The client the session is opened for.
        /// </summary>
        public SessionClientType ClientType { get; set; }

        /// <summary>
        /// The content the form shows.
        /// </summary>
        public LoginViewType LoginType { get; set; }
        #endregion

        #region Pure Virtual Methods
        /// <summary>
        /// The session is stored; the app opens its next screen.
        /// </summary>
        protected virtual void HandleLoginSuccess()
        {
        }
        #endregion

        #region Implemented Abstract Methods
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerLoginFragment:UfPrepareForm]");

            return oInflater.Inflate(Resource.Layout.ranger_login_fragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerLoginFragment:UfInitializeForm] LoginType=" + LoginType);

            Button oLoginButton = View.FindViewById<Button>(Resource.Id.ranger_login_button);
            if (oLoginButton != null)
            {
                oLoginButton.Click += async (sender, e) =>
                {
                    if (EventLimiter.IsEventTooSoon(oLoginButton))
                    {
                        return;
                    }

                    Logger.Trace("[RangerLoginFragment:UfInitializeForm] Login Clicked!");

                    HideKeyboard();

                    // Only the username is trimmed: a password is taken as typed.
                    string sUsername = GetTextViewValue(Resource.Id.ranger_login_username);
                    string sPassword = View.FindViewById<EditText>(Resource.Id.ranger_login_password)?.Text ?? "";

                    if ((sUsername.Length == 0) || (sPassword.Length == 0))
                    {
                        ShowMessage("Validation Error", "Username and Password are required.");
                        return;
                    }

                    oLoginButton.Enabled = false;
                    try
                    {
                        await Login(sUsername, sPassword);
                    }
                    finally
                    {
                        oLoginButton.Enabled = true;
                    }
                };
            }
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerLoginFragment:UfPopulateForm]");
        }
        #endregion

        /// <summary>
        /// Logs in through the session model. A host that cannot be reached, a refusal of the
        /// credentials and any other failure each get their own message.
        /// </summary>
        protected async Task Login(string sUsername, string sPassword)
        {
            Logger.Trace("[RangerLoginFragment:Login] sUsername=" + sUsername + " ClientType=" + ClientType);

            ExecuteResult<ValidateResponsePayload> oResult = await new SessionModel().Login(sUsername, sPassword, ClientType);

            Logger.Trace("[RangerLoginFragment:Login] oResult=" + oResult);

            if (oResult.Success)
            {
                HandleLoginSuccess();
            }
            else if (!oResult.Executed)
            {
                ShowMessage("Login Failed", "The server could not be reached. Please check the connection and try again.");
            }
            else if (oResult.Result != null)
            {
                // The host read the request and refused the credentials.
                ShowMessage("Login Failed", "The username or password is not correct. Please try again.");
            }
            else
            {
                ShowMessage("Login Failed", "The server could not log you in. Please try again later.");
            }
        }

        protected void ShowMessage(string sTitle, string sMessage)
        {
            new AlertDialog.Builder(Activity)
                .SetTitle(sTitle)
                .SetMessage(sMessage)
                .SetPositiveButton("OK", (senderAlert, args) =>
                {
                    Logger.Trace("[RangerLoginFragment:ShowMessage] OK Pressed");
                })
                .Show();
        }
    }
}
