using System;
using Android.Preferences;
using Android.Runtime;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.App;
using Shared.Legacy.Merged.Droid.Services.UserDialogs;
using TinyIoC;

namespace QuameFen.Shared.Droid.App
{
    /// <summary>
    /// The application base of the Ranger apps. It prepares what every app needs before the app
    /// registers its own models and services: the preference defaults, the framework services and
    /// the app's alerts.
    /// </summary>
    public abstract class RangerApplication : BaseApplication
    {
        #region Construction
        public RangerApplication(IntPtr handle, JniHandleOwnership ownerShip)
            : base(handle, ownerShip)
        {
        }
        #endregion

        #region Pure Virtual Methods
        /// <summary>
        /// Registers the app's alert manager and the alert tasks it uses.
        /// </summary>
        protected abstract void RegisterAlerts();

        /// <summary>
        /// The xml resource whose defaults seed the app's preferences.
        /// </summary>
        protected abstract int GetPreferencesXmlResourceId();
        #endregion

        #region BaseApplication
        /// <summary>
        /// Runs from BaseApplication.OnCreate, before the app's OnCreate registers its own
        /// services, so nothing here resolves them.
        /// </summary>
        public override bool UfInitializeApplication()
        {
            Logger.Trace("[RangerApplication:UfInitializeApplication]");

            // False keeps the values the user has already set.
            PreferenceManager.SetDefaultValues(this, GetPreferencesXmlResourceId(), false);

            // The dialogs the permission prompts are shown with.
            TinyIoCContainer.Current.Register<IUserDialogsService, UserDialogsService>();

            RegisterAlerts();

            return base.UfInitializeApplication();
        }
        #endregion
    }
}
