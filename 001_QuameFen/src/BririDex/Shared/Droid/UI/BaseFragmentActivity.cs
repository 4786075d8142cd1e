using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.UnifiedFramework;

namespace BririDex.Shared.Droid.UI
{
    /// <summary>
    /// Base of the app's screens. The Android lifecycle drives the screen hooks:
    /// OnCreate -> UfInitializeScreen (sets the layout, whose fragments then prepare and
    /// initialize their forms), OnResume -> UfPopulateScreen, OnPause -> UfPauseScreen,
    /// OnDestroy -> UfCleanupScreen. UfRefreshScreen repopulates the screen and its forms.
    /// </summary>
    public partial class BaseFragmentActivity : FragmentActivity, IUnifiedFrameworkScreen
    {
        /// <summary>
        /// Gets/Sets whether Back and the action bar's Up button leave the screen. Cleared while a
        /// busy overlay is shown (see AndroidNavigation).
        /// </summary>
        public bool BackwardNavigationEnabled { get; set; } = true;

        #region Android Lifecycle
        protected override void OnCreate(Bundle oBundle)
        {
            base.OnCreate(oBundle);

            Logger.Trace("[BaseFragmentActivity:OnCreate] " + GetType().Name);

            Xamarin.Essentials.Platform.Init(this, oBundle);

            // The splash screen's theme has no action bar.
            ActionBar?.SetDisplayHomeAsUpEnabled(true);

            UfInitializeScreen(oBundle);
        }

        /// <summary>
        /// The screen is populated each time it comes to the front, including on return to the
        /// app. A populate that throws is traced, so it does not take the app down.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            Logger.Trace("[BaseFragmentActivity:OnResume] " + GetType().Name);

            try
            {
                await UfPopulateScreen();
            }
            catch (Exception oException)
            {
                Logger.Trace("[BaseFragmentActivity:OnResume] " + GetType().Name + " UfPopulateScreen EXCEPTION E=" + oException.ToString());
            }
        }

        protected override void OnPause()
        {
            Logger.Trace("[BaseFragmentActivity:OnPause] " + GetType().Name);

            UfPauseScreen();

            base.OnPause();
        }

        protected override void OnDestroy()
        {
            Logger.Trace("[BaseFragmentActivity:OnDestroy] " + GetType().Name);

            UfCleanupScreen();

            base.OnDestroy();
        }

        /// <summary>
        /// The action bar's Up button goes back, as Back does.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem oItem)
        {
            if (oItem.ItemId == Android.Resource.Id.Home)
            {
                if (BackwardNavigationEnabled)
                {
                    OnBackPressed();
                }
                return true;
            }
            return base.OnOptionsItemSelected(oItem);
        }

        public override void OnBackPressed()
        {
            if (!BackwardNavigationEnabled)
            {
                Logger.Trace("[BaseFragmentActivity:OnBackPressed] " + GetType().Name + " Back is blocked while busy");
                return;
            }
            base.OnBackPressed();
        }

        /// <summary>
        /// Permission answers go to Xamarin.Essentials, whose permission requests wait for them.
        /// </summary>
        public override void OnRequestPermissionsResult(int iRequestCode, string[] oPermissions, [GeneratedEnum] Permission[] oGrantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(iRequestCode, oPermissions, oGrantResults);

            base.OnRequestPermissionsResult(iRequestCode, oPermissions, oGrantResults);
        }
        #endregion

        #region IUnifiedFrameworkScreen
        /// <summary>
        ///   Initializes the Screen: sets its layout and title.
        /// </summary>
        public virtual void UfInitializeScreen(Bundle oBundle)
        {
        }

        /// <summary>
        ///   Populates the screen from Device Data.
        /// </summary>
        public virtual Task UfPopulateScreen()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        ///   Pauses the screen before tear-down.
        /// </summary>
        public virtual void UfPauseScreen()
        {
        }

        /// <summary>
        ///   Deconstructor.
        /// </summary>
        public virtual void UfCleanupScreen()
        {
        }

        /// <summary>
        ///   Repopulates the screen, then refreshes every form it hosts.
        /// </summary>
        public virtual async Task UfRefreshScreen()
        {
            Logger.Trace("[BaseFragmentActivity:UfRefreshScreen] " + GetType().Name);

            await UfPopulateScreen();

            foreach (var oForm in SupportFragmentManager.Fragments.OfType<BaseFragment>().Where(f => f.IsAdded).ToList())
            {
                await oForm.UfRefreshForm();
            }
        }
        #endregion
    }
}
