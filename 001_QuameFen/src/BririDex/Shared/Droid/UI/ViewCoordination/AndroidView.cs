using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.UI.ViewCoordination;

namespace BririDex.Shared.Droid.UI.ViewCoordination
{
    /// <summary>
    /// An Android view as a coordinated platform view: shown as Visible, hidden as Gone. Called
    /// off the main thread, the change is posted to it.
    /// </summary>
    public class AndroidView : IPlatformView
    {
        public View View { get; set; }

        public bool Show()
        {
            var oView = View;
            if (oView == null)
            {
                return false;
            }

            RunOnMainThread(() => ShowView(oView));
            return true;
        }

        public bool Hide()
        {
            var oView = View;
            if (oView == null)
            {
                return false;
            }

            RunOnMainThread(() => oView.Visibility = ViewStates.Gone);
            return true;
        }

        public bool SamePlatformView(IPlatformView oView)
        {
            return oView is AndroidView oAndroidView && View != null && ReferenceEquals(View, oAndroidView.View);
        }

        /// <summary>
        /// A list and its empty view sit in one content group; the list's own empty-view handling
        /// decides which of the two is visible.
        /// </summary>
        protected static void ShowView(View oView)
        {
            if (oView is AdapterView oList && oList.EmptyView != null)
            {
                oList.Visibility = ViewStates.Visible;
                oList.EmptyView = oList.EmptyView;
                return;
            }

            var oOwner = FindListOfEmptyView(oView);
            if (oOwner != null)
            {
                oOwner.EmptyView = oView;
                return;
            }

            oView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// The sibling list whose empty view oView is, if any.
        /// </summary>
        protected static AdapterView FindListOfEmptyView(View oView)
        {
            if (oView.Parent is ViewGroup oParent)
            {
                for (var i = 0; i < oParent.ChildCount; i++)
                {
                    if (oParent.GetChildAt(i) is AdapterView oList && ReferenceEquals(oList.EmptyView, oView))
                    {
                        return oList;
                    }
                }
            }
            return null;
        }

        protected void RunOnMainThread(Action oAction)
        {
            if (Looper.MainLooper == null || Looper.MyLooper() == Looper.MainLooper)
            {
                oAction();
            }
            else
            {
                View.Post(oAction);
            }
        }
    }
}
