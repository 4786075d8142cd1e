/*
 * Colors each single-lot marker on the clustered Google map by whether the lot has waiting
 * violations: red (hue 0) when it does, blue (hue 240) otherwise. The map fragment builds a new
 * renderer on every map update, and the clustering library calls OnBeforeClusterItemRendered
 * before each item's marker is added.
 */
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.Clustering;
using Android.Gms.Maps.Utils.Clustering.View;
using Java.Lang;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.Common.Map;

namespace RalvoBex.Legacy.Droid.UI.Properties
{
    public partial class PropertyMapFragment
    {
        public class CustomClusterRenderer : DefaultClusterRenderer
        {
			Context _context;

			public CustomClusterRenderer(Context context, GoogleMap map, ClusterManager manager) : base(context, map, manager)
			{
				_context = context;
			}

			protected override void OnBeforeClusterItemRendered(Object p0, MarkerOptions p1)
			{
				base.OnBeforeClusterItemRendered(p0, p1);

                // Hue values:
                // 0   Red
                // 30  Orange
                // 60  Yellow
                // 90  Chartreuse
                // 120 Green
                // 150 Spring Green
                // 180 Cyan
                // 210 Azure
                // 240 Blue
                // 270 Violet
                // 300 Magenta
                // 330 Rose

                bool violationsPresent = false;
                // An item of any other type, or a null item, fails the cast, leaves
                // violationsPresent false and gets the blue marker.
                BaseClusterItem<ViolationSummary<Lot>> oBaseClusterItem = p0 as BaseClusterItem<ViolationSummary<Lot>>;
                if (oBaseClusterItem != null)
                {
                    // An assigned summary is judged by its live WaitingCount, otherwise by the
                    // lot's stored SummaryCountWaiting; a count of 0 in the source used gives
                    // blue.
                    if (oBaseClusterItem.Item.Assigned)
                    {
                        violationsPresent = (oBaseClusterItem.Item.WaitingCount > 0);
                    }
                    else
                    {
                        violationsPresent = (oBaseClusterItem.Item.Item.SummaryCountWaiting > 0);
                    }
				}

				if (violationsPresent)
				{
					// Red color indicates violations present.
					p1.SetIcon(BitmapDescriptorFactory.DefaultMarker(0));
				}
				else
				{
					// Blue color indicates no violations.
					p1.SetIcon(BitmapDescriptorFactory.DefaultMarker(240));
				}
			}
        }
	}
}
