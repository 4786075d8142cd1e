using System.Collections.Generic;

namespace BririDex.Shared.Core.UI.ViewCoordination
{
    /// <summary>
    /// A named group of platform views that a ViewCoordinator shows together. A group that infers
    /// hide-others hides the views of every other group when it is shown; one that does not is an
    /// overlay shown over what is already visible.
    /// </summary>
    public class CoordinatedViewGroup<T>
    {
        public CoordinatedViewGroup(T eKey, IPlatformView oView, bool inferHideOthers = true)
            : this(eKey, new List<IPlatformView> { oView }, inferHideOthers)
        {
        }

        public CoordinatedViewGroup(T eKey, List<IPlatformView> oViews, bool inferHideOthers = true)
        {
            Key = eKey;
            Views = oViews ?? new List<IPlatformView>();
            InferHideOthers = inferHideOthers;
        }

        public T Key { get; protected set; }

        public List<IPlatformView> Views { get; protected set; }

        public bool InferHideOthers { get; protected set; }

        /// <summary>
        /// True when oView is one of this group's views.
        /// </summary>
        public bool Contains(IPlatformView oView)
        {
            foreach (var oMember in Views)
            {
                if (oMember != null && oMember.SamePlatformView(oView))
                {
                    return true;
                }
            }
            return false;
        }

        public void Show()
        {
            foreach (var oView in Views)
            {
                oView?.Show();
            }
        }

        public void Hide()
        {
            foreach (var oView in Views)
            {
                oView?.Hide();
            }
        }
    }
}
