using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Models.Session;

namespace QuameFen.Shared.Droid.UI.Splash
{
    /// <summary>
    /// The launch screen. It shows nothing of its own: it checks for a stored session, hands over
    /// to the app's hook for either case, and closes.
    /// </summary>
    /// <remarks>
    /// A plain Activity rather than a BaseFragmentActivity: the splash theme has no action bar and
    /// the screen hosts no fragments.
    /// </remarks>
    public class RangerSplashActivity : Activity
    {
        #region Pure Virtual Methods
        /// <summary>
        /// A session is stored; the app opens its main screen.
        /// </summary>
        protected virtual Task HandleAlreadyLoggedIn()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// No session is stored; the app opens its login screen.
        /// </summary>
        protected virtual Task HandleNotLoggedIn()
        {
            return Task.CompletedTask;
        }
        #endregion

        #region Activity
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Logger.Trace("[RangerSplashActivity:OnCreate]");

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            Logger.Trace("[RangerSplashActivity:OnResume]");

            try
            {
                if (await new SessionModel().CheckLogin())
                {
                    await HandleAlreadyLoggedIn();
                }
                else
                {
                    await HandleNotLoggedIn();
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[RangerSplashActivity:OnResume] EXCEPTION E=" + oException);
            }

            // The next screen is on its way (or, when the app already runs beneath the splash,
            // is there already), so the splash closes.
            Finish();
        }
        #endregion
    }
}
