/*
 * Loads a set of patrols and lots, builds violation summaries for those lots, and then turns them
 * into distance-tagged summaries each time a new device position arrives. Populate runs the
 * PopulatePatrolsAndLots hook and then fetches the violation summaries for whatever Lots the hook
 * left. Setting CurrentPosition is what rebuilds ProximityViolationSummaries, filtered through the
 * IsProximityValid hook. Populate does not rebuild that list itself, so a position must be set
 * after Populate for the list to reflect the loaded lots. Sort reorders that list in place. The
 * two subclasses differ in which lots they load and in how they filter by distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinEssentials;
using BririDex.Shared.Core.Settings;
using QuameFen.Shared.Common;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using Xamarin.Essentials;

namespace RalvoBex.Legacy.Droid.UI.Lots.Transformations
{
public class LotTransformation : ObjectBase
{
    /// <summary>
    /// Filled by the PopulatePatrolsAndLots hook; the base hook leaves it null.
    /// </summary>
    public List<Patrol>? Patrols { get; set; } = null;

    public List<Lot>? Lots { get; set; } = null;

    public List<ViolationSummary<Lot>>? ViolationSummaries { get; set; } = null;

    /// <summary>
    /// Replaced as a whole list by the CurrentPosition setter and again by Sort; stays null until a
    /// position is first set.
    /// </summary>
    public List<ProximityViolationSummary>? ProximityViolationSummaries { get; set; } = null;

    private IGeolocationPosition? _currentPosition = null;
    public IGeolocationPosition? CurrentPosition
    {
        get => _currentPosition;
        set
        {
            _currentPosition = value;
            // Recomputed on every assignment, even when the same position is set again. A later
            // change to ViolationSummaries is not picked up until the next assignment.
            ProximityViolationSummaries = CalculateProximity(ViolationSummaries, _currentPosition);
        }
    }



    /****************************************************************************/
    // Init
    /****************************************************************************/
    public LotTransformation(
    ) : base()
    {
        Logger.Trace("[LotTransformation:LotTransformation]");
    }



    /****************************************************************************/
    // GetPatrol
    /****************************************************************************/
    public Patrol? GetPatrol(
        long companyLotId
    )
    {
        // Returns the first patrol with a matching lot ID, or null when Patrols is null or has no
        // match; later duplicates are ignored.
        return Patrols?.FirstOrDefault(p => p.CompanyLotID == companyLotId);
    }



    /****************************************************************************/
    // GetLot
    /****************************************************************************/
    public Lot? GetLot(
        long companyLotId
    )
    {
        return Lots?.FirstOrDefault(l => l.CompanyLotID == companyLotId);
    }



    /****************************************************************************/
    // GetProximityViolationSummary
    /****************************************************************************/
    public ProximityViolationSummary? GetProximityViolationSummary(
        long companyLotId
    )
    {
        // Matches on the lot inside each summary. The result reflects the position at the last
        // CurrentPosition assignment.
        return ProximityViolationSummaries?.FirstOrDefault(pvs => pvs.Item.CompanyLotID == companyLotId);
    }



    /****************************************************************************/
    // PopulatePatrolsAndLots
    /****************************************************************************/
    protected virtual Task<bool> PopulatePatrolsAndLots(
    )
    {
        Logger.Trace("[LotTransformation:PopulatePatrolsAndLots]");

        // The base hook loads nothing and still reports success, so Populate goes on to request
        // summaries for a null Lots.
        Patrols = null;

        Lots = null;

        return Task.FromResult(true);
    }

    /****************************************************************************/
    // Populate
    /****************************************************************************/
    public virtual async Task<bool> Populate(
    )
    {
        var success = false;

        Logger.Trace("[LotTransformation:Populate]");

        // A false result clears ViolationSummaries so summaries from an earlier run are not kept.
        // Patrols and Lots keep whatever the hook left.
        if (await PopulatePatrolsAndLots())
        {
            //////////////////////////////////////////////////
            // ViolationSummaries
            //////////////////////////////////////////////////
            var violationModel = new ViolationModel();
            // The summaries are built from the Lots chosen by the hook, so the subclass decides
            // which lots get summaries.
            ViolationSummaries = await violationModel.GetViolationSummary(Lots);

            success = true;
        }
        else
        {
            ViolationSummaries = null;
        }

        Logger.Trace($"[LotTransformation:Populate] Done.  Patrols.Count={Patrols?.Count}, Lots.Count={Lots?.Count}, ViolationSummaries.Count={ViolationSummaries?.Count}");

        return success;
    }

    /****************************************************************************/
    // IsProximityValid
    /****************************************************************************/
    protected virtual bool IsProximityValid(
        double? distanceInMeters
    )
    {
        // The base accepts every distance, including null, so every summary is kept whether or not
        // a position is known.
        return true;
    }

    /****************************************************************************/
    // CalculateProximity
    /****************************************************************************/
    private List<ProximityViolationSummary> CalculateProximity(
        List<ViolationSummary<Lot>>? violationSummaries,
        IGeolocationPosition? currentPosition
    )
    {
        var proximityViolationSummaries = new List<ProximityViolationSummary>();

        Logger.Trace("[LotTransformation:CalculateProximity]");

        foreach (ViolationSummary<Lot>? violationSummary in violationSummaries.OrEmptyIfNull())
        {
            // Null entries are skipped and never reach the proximity list.
            if (violationSummary is null) continue;

            //////////////////////////////////////////////////
            // Calculate and add item
            //////////////////////////////////////////////////
            var distanceInMeters = currentPosition?.DistanceInMeters(
                new GeolocationPosition()
                {
                    Latitude = violationSummary.Item.PhysicalLatitude ?? default(double),
                    Longitude = violationSummary.Item.PhysicalLongitude ?? default(double)
                }
            );

            //////////////////////////////////////////////////
            // Consumer determined Proximity of point is within desirable range
            //////////////////////////////////////////////////
            if (IsProximityValid(distanceInMeters))
            {
                // Every kept entry carries the position's timestamp, so all entries from one
                // update share the same Timestamp.
                proximityViolationSummaries.Add(
                    new ProximityViolationSummary(violationSummary)
                    {
                        DistanceInMeters = distanceInMeters,
                        Timestamp = currentPosition?.Timestamp
                    }
                );
            }
            else
            {
                // Rejected lots are only traced; they are dropped from the list rather than
                // flagged.
                Logger.Trace($"[LotTransformation:CalculateProximity] Invalid Proximity! {violationSummary.Item.Name}={distanceInMeters}");
            }
        }

        Logger.Trace($"[LotTransformation:CalculateProximity] proximityViolationSummaries={proximityViolationSummaries.ToDebugJson()}");

        return proximityViolationSummaries;
    }



    /****************************************************************************/
    // UpdateCurrentLocation
    /****************************************************************************/
    public Task UpdateCurrentLocation(
        IGeolocationPosition geolocationPosition
    )
    {
        //////////////////////////////////////////////////
        // Update (the CurrentPosition getter/setter will refresh the ProximityViolationSummaries)
        //////////////////////////////////////////////////
        CurrentPosition = geolocationPosition;

        Logger.Trace($"[LotTransformation:UpdateCurrentLocation] this={this.ToDebugJson()}");

        return Task.CompletedTask;
    }



    /****************************************************************************/
    // Sort
    /****************************************************************************/
    public Task Sort(
        PatrolSortOrder patrolSortOrder = PatrolSortOrder.ProximityAscending
    )
    {
        Logger.Trace($"[LotTransformation:Sort] patrolSortOrder={patrolSortOrder}");
        Logger.Trace($"[LotTransformation:Sort] BEFORE ProximityViolationSummaries={ProximityViolationSummaries?.ToDebugJson()}");

        // With no position set yet there is nothing to sort, and the call only traces.
        if (ProximityViolationSummaries != null)
        {
            switch (patrolSortOrder)
            {
                case PatrolSortOrder.ProximityAscending:
                    // Sorting on a bool in descending order puts lots with HasTowNow true first.
                    // Within each group, nearer lots come first, and equal distances fall back to
                    // the lot name. For example, a tow-now lot 900 m away sorts ahead of a lot
                    // without a tow 50 m away.
                    ProximityViolationSummaries = ProximityViolationSummaries.OrderByDescending(
                        pvs => pvs.HasTowNow
                    ).ThenBy(
                        pvs => pvs.DistanceInMeters
                    ).ThenBy(
                        pvs => pvs.Item.Name
                    ).ToList();
                    break;

                case PatrolSortOrder.ProximityDescending:
                    // Reverses the distance and name order, but tow-now lots still come first
                    // because the first key stays descending.
                    ProximityViolationSummaries = ProximityViolationSummaries.OrderByDescending(
                        pvs => pvs.HasTowNow
                    ).ThenByDescending(
                        pvs => pvs.DistanceInMeters
                    ).ThenByDescending(
                        pvs => pvs.Item.Name
                    ).ToList();
                    break;

                case PatrolSortOrder.NameAscending:
                    // Distance is ignored here; only tow-now status and then the name decide the
                    // order.
                    ProximityViolationSummaries = ProximityViolationSummaries.OrderByDescending(
                        pvs => pvs.HasTowNow
                    ).ThenBy(
                        pvs => pvs.Item.Name
                    ).ToList();
                    break;

                case PatrolSortOrder.NameDescending:
                    // Names are sorted Z to A within the tow-now group and within the rest. A sort
                    // order not listed in this switch leaves the list unchanged.
                    ProximityViolationSummaries = ProximityViolationSummaries.OrderByDescending(
                        pvs => pvs.HasTowNow
                    ).ThenByDescending(
                        pvs => pvs.Item.Name
                    ).ToList();
                    break;
            }
        }

        Logger.Trace($"[LotTransformation:Sort] AFTER ProximityViolationSummaries={ProximityViolationSummaries?.ToDebugJson()}");

        return Task.CompletedTask;
    }
}

public class MyLotsLotTransformation : LotTransformation
{
    /****************************************************************************/
    // Init
    /****************************************************************************/
    public MyLotsLotTransformation(
    ) : base()
    {
        Logger.Trace("[MyLotsLotTransformation:MyLotsLotTransformation]");
    }



    /****************************************************************************/
    // PopulatePatrolsAndLots
    /****************************************************************************/
    protected override async Task<bool> PopulatePatrolsAndLots(
    )
    {
        var patrolModel = new PatrolModel();
        // Every patrol from the model is fetched, and their lot IDs select which lots are loaded.
        Patrols = await patrolModel.GetPatrols();

        Logger.Trace($"[MyLotsLotTransformation:PopulatePatrolsAndLots] Patrols?.Count={Patrols?.Count}");

        //////////////////////////////////////////////////
        // Lots of the patrols
        //////////////////////////////////////////////////
        var companyLotIds = new List<long>();
        // Null patrols are skipped. Duplicate lot IDs are passed on as they are.
        foreach (var patrol in Patrols.OrEmptyIfNull())
        {
            if (patrol is null) continue;

            companyLotIds.Add(patrol.CompanyLotID);
        }

        var propertyModel = new PropertyModel();
        // Loads the lots for the collected IDs. The hook reports success regardless of how many
        // patrols or lots come back.
        Lots = await propertyModel.GetLots(companyLotIds);

        Logger.Trace($"[MyLotsLotTransformation:PopulatePatrolsAndLots] Lots?.Count={Lots?.Count}");

        return true;
    }
}

public class AddNearbyLotTransformation : LotTransformation
{
    /****************************************************************************/
    // Init
    /****************************************************************************/
    public AddNearbyLotTransformation(
    ) : base()
    {
        Logger.Trace("[AddNearbyLotTransformation:AddNearbyLotTransformation]");
    }



    /****************************************************************************/
    // PopulatePatrolsAndLots
    /****************************************************************************/
    protected override async Task<bool> PopulatePatrolsAndLots(
    )
    {
        var patrolModel = new PatrolModel();
        Patrols = await patrolModel.GetPatrols();

        Logger.Trace($"[AddNearbyLotTransformation:PopulatePatrolsAndLots] Patrols?.Count={Patrols?.Count}");

        //////////////////////////////////////////////////
        // Lots that are not part of the patrols
        //////////////////////////////////////////////////
        var companyLotIds = new List<long>();
        foreach (var patrol in Patrols.OrEmptyIfNull())
        {
            if (patrol is null) continue;

            companyLotIds.Add(patrol.CompanyLotID);
        }

        var propertyModel = new PropertyModel();
        // Takes the same patrol lot ID list as MyLotsLotTransformation but passes it to
        // GetUnmatchedLots instead of GetLots.
        Lots = await propertyModel.GetUnmatchedLots(companyLotIds);

        Logger.Trace($"[AddNearbyLotTransformation:PopulatePatrolsAndLots] Lots?.Count={Lots?.Count}");

        return true;
    }



    /****************************************************************************/
    // GetNearbyDistanceInMiles
    /****************************************************************************/
    private decimal GetNearbyDistanceInMiles(
    )
    {
        var settingsManager = new SettingsManager();
        // Reads the setting as a string, using a key taken from an Android string resource.
        var rawPref = settingsManager.GetString(Application.Context.GetString(Resource.String.pref_nearby_distance_in_miles));

        Logger.Trace($"[AddNearbyLotTransformation:GetNearbyDistanceInMiles] rawPref={rawPref}");

        // A missing or unparsable setting falls back to 2.5 miles.
        if (!decimal.TryParse(rawPref, out var prefNearbyDistanceInMiles))
        {
            prefNearbyDistanceInMiles = 2.5m;
        }

        Logger.Trace($"[AddNearbyLotTransformation:GetNearbyDistanceInMiles] Parsed prefNearbyDistanceInMiles={prefNearbyDistanceInMiles}");

        // Keeps the radius between 0.5 and 50 miles. For example, a stored 100 becomes 50, and 0.1
        // becomes 0.5.
        prefNearbyDistanceInMiles = Math.Clamp(prefNearbyDistanceInMiles, 0.5m, 50.0m);

        Logger.Trace($"[AddNearbyLotTransformation:GetNearbyDistanceInMiles] FINAL prefNearbyDistanceInMiles={prefNearbyDistanceInMiles}");

        return prefNearbyDistanceInMiles;
    }



    /****************************************************************************/
    // IsProximityValid
    /****************************************************************************/
    protected override bool IsProximityValid(
        double? distanceInMeters
    )
    {
        // The setting is read and parsed again for every summary on every position update, so a
        // change to the preference takes effect on the next update.
        var nearbyInMiles = GetNearbyDistanceInMiles();
        var nearbyInMeters = UnitConverters.MilesToMeters((double) nearbyInMiles);

        Logger.Trace($"[AddNearbyLotTransformation:IsProximityValid] nearbyInMiles={nearbyInMiles}, nearbyInMeters={nearbyInMeters}");

        // A null distance, which happens when no position is known, fails the check. With no
        // position, every lot is therefore filtered out. A lot exactly at the radius is kept.
        var isValid = distanceInMeters.HasValue && distanceInMeters.Value <= nearbyInMeters;

        Logger.Trace($"[AddNearbyLotTransformation:IsProximityValid] {(distanceInMeters.HasValue ? distanceInMeters.Value.ToString() : "Unknown")}={isValid}");

        return isValid;
    }
}
}
