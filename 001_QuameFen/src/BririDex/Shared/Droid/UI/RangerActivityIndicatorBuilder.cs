using Android.Views;
using Android.Widget;
using Resource = QuameFen.Shared.Droid.Resource;

namespace BririDex.Shared.Droid.UI
{
    /// <summary>
    /// Sets the labels of the activity indicator (layout ranger_activity_indicator, included in a
    /// screen's layout) found inside a root view. The indicator itself is shown and hidden by the
    /// screen's ViewCoordinator.
    /// </summary>
    public class RangerActivityIndicatorBuilder
    {
        public RangerActivityIndicatorBuilder(View oRoot)
        {
            Root = oRoot;
        }

        protected View Root { get; set; }

        public RangerActivityIndicatorBuilder SetTopLabel(string sLabel)
        {
            SetLabel(Resource.Id.ranger_activity_indicator_top_label, sLabel);
            return this;
        }

        public RangerActivityIndicatorBuilder SetBottomLabel(string sLabel)
        {
            SetLabel(Resource.Id.ranger_activity_indicator_bottom_label, sLabel);
            return this;
        }

        /// <summary>
        /// Nothing is set when the root holds no indicator.
        /// </summary>
        protected void SetLabel(int iResourceID, string sLabel)
        {
            if (Root?.FindViewById(iResourceID) is TextView oLabel)
            {
                oLabel.Text = sLabel ?? "";
            }
        }
    }
}
