using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.UnifiedFramework;

namespace BririDex.Shared.Droid.App
{
    /// <summary>
    /// The application base of the framework: it follows the activities through their lifecycle
    /// callbacks, so that code without an activity of its own (alerts, services) can reach the one
    /// on screen, and it runs the application's initialisation from OnCreate.
    /// </summary>
    public class BaseApplication : Application, Application.IActivityLifecycleCallbacks, IUnifiedFrameworkApplication
    {
        #region Construction
        public BaseApplication(IntPtr handle, JniHandleOwnership ownerShip)
            : base(handle, ownerShip)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// The activity most recently created or resumed; null once it is destroyed.
        /// </summary>
        public Activity CurrentActivity { get; protected set; }

        /// <summary>
        /// True while at least one activity of the app is started, that is, visible.
        /// </summary>
        public bool IsInForeground
        {
            get { return StartedActivityCount > 0; }
        }

        protected int StartedActivityCount { get; set; }
        #endregion

        #region Application
        public override void OnCreate()
        {
            base.OnCreate();
            Logger.Trace("[BaseApplication:OnCreate]");

            RegisterActivityLifecycleCallbacks(this);
            Xamarin.Essentials.Platform.Init(this);

            bool bInitialized = UfInitializeApplication();
            Logger.Trace("[BaseApplication:OnCreate] bInitialized=" + bInitialized);
        }
        #endregion

        #region IUnifiedFrameworkApplication
        /// <summary>
        /// Initializes the application once, from OnCreate.
        /// </summary>
        public virtual bool UfInitializeApplication()
        {
            return true;
        }
        #endregion

        #region IActivityLifecycleCallbacks
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            CurrentActivity = activity;
        }

        public void OnActivityStarted(Activity activity)
        {
            StartedActivityCount++;
        }

        public void OnActivityResumed(Activity activity)
        {
            CurrentActivity = activity;
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
            StartedActivityCount = Math.Max(0, StartedActivityCount - 1);
        }

        public void OnActivityDestroyed(Activity activity)
        {
            if (CurrentActivity == activity)
            {
                CurrentActivity = null;
            }
        }
        #endregion
    }
}
