using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Core.UI.ViewCoordination
{
    /// <summary>
    /// Switches a screen between its view groups (content, activity indicator, ...), keyed by an
    /// enum. A view may sit in several groups: showing a group keeps its views visible even when
    /// another group that also holds them is hidden.
    /// </summary>
    public class ViewCoordinator<T>
    {
        protected List<CoordinatedViewGroup<T>> Groups { get; } = new List<CoordinatedViewGroup<T>>();

        /// <summary>
        /// Gets/Sets the navigation that is blocked while an overlay group (one that does not hide
        /// the others, such as a busy indicator) is shown.
        /// </summary>
        public IPlatformNavigation PlatformNavigation { get; set; }

        /// <summary>
        /// Registers the group, replacing one with the same key, and hides its views.
        /// </summary>
        public bool AddInferHidden(CoordinatedViewGroup<T> oGroup)
        {
            if (oGroup == null)
            {
                return false;
            }

            Groups.RemoveAll(g => EqualityComparer<T>.Default.Equals(g.Key, oGroup.Key));
            Groups.Add(oGroup);
            oGroup.Hide();
            return true;
        }

        /// <summary>
        /// Shows the views of the group. A group that infers hide-others also hides every view of
        /// the other groups that is not one of its own. An unknown key is traced and ignored.
        /// </summary>
        public bool ShowGroup(T eKey)
        {
            var oGroup = Groups.Find(g => EqualityComparer<T>.Default.Equals(g.Key, eKey));
            if (oGroup == null)
            {
                Logger.Trace("[ViewCoordinator:ShowGroup] UNKNOWN GROUP eKey=" + eKey);
                return false;
            }

            if (oGroup.InferHideOthers)
            {
                foreach (var oOther in Groups)
                {
                    if (oOther == oGroup)
                    {
                        continue;
                    }

                    foreach (var oView in oOther.Views)
                    {
                        if (oView != null && !oGroup.Contains(oView))
                        {
                            oView.Hide();
                        }
                    }
                }
            }

            oGroup.Show();

            // Back navigation is allowed while content is shown, and blocked under an overlay.
            PlatformNavigation?.EnableBackwardkNavigation(oGroup.InferHideOthers);

            return true;
        }
    }
}
