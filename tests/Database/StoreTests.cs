/*
 * Checks the smaller data models against a fresh database per test, built by TempDatabase and
 * closed when the test's using scope ends. The models are constructed with no reference to it and
 * find the current database, which is why the class joins the non-parallel Database collection.
 * Each test fills tables through bulk Populate-style inserts or saves and reads them back through
 * query methods, checking sort order, per-lot scoping, replacement, defaults and deletes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Common.AppAlerts;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Database.RalvoBex.AssignedSpaces;
using QuameFen.Shared.Core.Database.RalvoBex.LicensePlates;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Database.VehicleMakesModels;
using Xunit;

namespace QuameFen.Tests.Database
{
    /// <summary>
    /// Joins the Database collection because the data models share one current database.
    /// </summary>
    [Collection("Database")]
    public class StoreTests
    {
        [Fact]
        public async Task Configuration_values_read_back_by_type_and_default_when_unset()
        {
            // Disposed at the end of the test, which closes the connection and removes the folder.
            using var db = new TempDatabase();
            var dm = new ConfigurationDataModel();

            // Unset keys read back as the type's default: 0 for long, null for string.
            Assert.Equal(0L, await dm.Get<long>("PPViolationID"));
            Assert.Null(await dm.Get<string>("PPOfflineID"));

            Assert.True(await dm.Set("PPViolationID", -1L));
            Assert.True(await dm.Set("PPOfflineID", "GA"));
            Assert.True(await dm.Set("PPViolationListSortOrder", 2));
            // Setting a key again replaces its value; the later read sees 42, not -1.
            Assert.True(await dm.Set("PPViolationID", 42L));

            Assert.Equal(42L, await dm.Get<long>("PPViolationID"));
            Assert.Equal("GA", await dm.Get<string>("PPOfflineID"));
            // Each value reads back through the type it was set with.
            Assert.Equal(2, await dm.Get<int>("PPViolationListSortOrder"));
        }

        [Fact]
        public async Task Plates_are_bulk_inserted_sorted_and_deleted_per_lot()
        {
            using var db = new TempDatabase();
            var dm = new LicensePlateDataModel();
            // Plate/state pairs given out of order, so the query's sort is what orders them.
            var plates = new List<string> { "BBB/TX", "AAA/TX", "AAA/OK" };

            // The factory maps each string to a row; the first batch goes to lot 7 and the second
            // to lot 8, and the second Populate leaves lot 7's rows in place.
            Assert.True(await dm.Populate(plates, p => new LicensePlate { CompanyLotID = 7, License = p.Split('/')[0], LicenseState = p.Split('/')[1] }));
            Assert.True(await dm.Populate(new List<string> { "CCC" }, p => new LicensePlate { CompanyLotID = 8, License = p }));

            var sorted = await dm.QueryLicensePlatesByLotSortByLicense(7);
            // Sorted by license, then state: the two AAA plates give OK before TX.
            Assert.Equal(new[] { "AAA OK", "AAA TX", "BBB TX" }, sorted.Select(p => p.License + " " + p.LicenseState));
            // With false the order is reversed, so BBB comes first.
            Assert.Equal("BBB", (await dm.QueryLicensePlatesByLotSortByLicense(7, false))[0].License);

            Assert.True(await dm.DeleteByLot(7));
            // Deleting lot 7 leaves lot 8's single plate untouched.
            Assert.Empty(await dm.QueryLicensePlatesByLotSortByLicense(7));
            Assert.Single(await dm.QueryLicensePlatesByLotSortByLicense(8));
        }

        [Fact]
        public async Task Assigned_spaces_sort_by_space_or_plate_per_lot()
        {
            using var db = new TempDatabase();
            var dm = new AssignedSpaceDataModel();
            // Each space/plate pair goes to lot 7 with an expiration date that must survive
            // storage.
            Assert.True(await dm.Populate(new List<string> { "B2/XYZ", "A1/QRS" }, s => new AssignedSpace { CompanyLotID = 7, Space = s.Split('/')[0], License = s.Split('/')[1], PlateExpirationDate = new DateTime(2030, 1, 1) }));

            Assert.Equal(new[] { "A1", "B2" }, (await dm.QueryAssignedSpacesByLotSortBySpace(7)).Select(s => s.Space));
            // Sorted by license with false, XYZ comes before QRS, the reverse of alphabetical.
            Assert.Equal(new[] { "XYZ", "QRS" }, (await dm.QueryAssignedSpacesByLotSortByLicense(7, false)).Select(s => s.License));
            Assert.Equal(new DateTime(2030, 1, 1), (await dm.QueryAssignedSpacesByLotSortBySpace(7))[0].PlateExpirationDate);
            Assert.True(await dm.DeleteByLot(7));
            Assert.Empty(await dm.QueryAssignedSpacesByLotSortBySpace(7));
        }

        [Fact]
        public async Task Lots_and_properties_are_replaced_and_found_by_company_lot_id()
        {
            using var db = new TempDatabase();
            var dm = new PropertyDataModel();
            // Lot 1 is written first and must be gone after the next PopulateLots, which replaces
            // the whole set.
            await dm.PopulateLots(new List<long> { 1 }, id => new Lot { CompanyLotID = id, Name = "Gone" });
            // LotID is 100 times the company lot id, so lot 8 should read back LotID 800.
            Assert.True(await dm.PopulateLots(new List<long> { 7, 8, 9 }, id => new Lot { CompanyLotID = id, LotID = id * 100, Name = "Lot " + id, PhysicalLatitude = 30.25, SummaryCountWaiting = id }));
            Assert.True(await dm.PopulateProperties(new List<string> { "Towers", "Plaza" }, n => new Property { Name = n, CorporationName = "Acme" }));

            Assert.Equal(800, (await dm.QueryLotByCompanyLotID(8)).LotID);
            Assert.Null(await dm.QueryLotByCompanyLotID(1));
            Assert.Equal(30.25, (await dm.QueryLotByCompanyLotID(8)).PhysicalLatitude);
            // QueryLots returns the named lots; QueryUnmatchedLots returns the rest: naming 7 and
            // 9 out of 7, 8 and 9 leaves only 8.
            Assert.Equal(new long[] { 7, 9 }, (await dm.QueryLots(new List<long> { 7, 9 })).Select(l => l.CompanyLotID));
            Assert.Equal(new long[] { 8 }, (await dm.QueryUnmatchedLots(new List<long> { 7, 9 })).Select(l => l.CompanyLotID));
            Assert.Equal(3, (await dm.QueryLots()).Count);
            // Properties come back sorted by name: Plaza before Towers.
            Assert.Equal(new[] { "Plaza", "Towers" }, (await dm.QueryProperties()).Select(p => p.Name));
        }

        [Fact]
        public async Task Patrols_are_saved_by_job_id_and_keep_the_unassignment_request()
        {
            using var db = new TempDatabase();
            var dm = new PatrolDataModel();
            Assert.True(await dm.SavePatrol(new Patrol { PatrolJobID = 50, CompanyLotID = 7, Status = "NEW", AccountCode = "" }));
            // The unassignment flag is set between two saves of job 50.
            Assert.True(await dm.UpdateUnassignmentRequested(50, true));
            // This save doesn't set the flag, yet the flag survives it, while its status and
            // account code replace the first save's.
            Assert.True(await dm.SavePatrol(new Patrol { PatrolJobID = 50, CompanyLotID = 7, Status = "PARKED", AccountCode = "A1" }));
            Assert.True(await dm.UpdatePatrolStatus(50, "DONE", new DateTime(2024, 5, 1)));

            var patrol = await dm.QueryPatrolByLot(7);
            Assert.Equal(("DONE", "A1", true), (patrol.Status, patrol.AccountCode, patrol.UnassignmentRequestedFlag));
            // Both saves used job 50, so there is one patrol, not two.
            Assert.Single(await dm.QueryPatrols());
            // An unknown job id gives false rather than adding a row.
            Assert.False(await dm.UpdatePatrolStatus(99, "DONE", DateTime.Now));
            Assert.True(await dm.DeletePatrol(50));
            Assert.Null(await dm.QueryPatrolByPatrolJobID(50));
        }

        [Fact]
        public async Task Alerts_and_events_read_back_newest_first()
        {
            using var db = new TempDatabase();
            var alerts = new AppAlertDataModel();
            Assert.True(await alerts.InsertAppAlert("First", "one"));
            Assert.True(await alerts.InsertAppAlert("Second", "two"));
            // Alerts read back newest first.
            Assert.Equal(new[] { "Second", "First" }, (await alerts.QueryAppAlerts()).Select(a => a.Title));

            var events = new AppEventDataModel();
            await events.InsertAppEvent("Sent", "ok", AppEventCategoryType.Communication, AppEventPriorityType.Verbose);
            await events.InsertAppEvent("Rejected", "no", AppEventCategoryType.Communication, AppEventPriorityType.Critical);
            // Events are filtered by minimum priority: Verbose lets both through, Informative
            // keeps only the Critical one.
            Assert.Equal(new[] { "Rejected", "Sent" }, (await events.QueryAppEvents(AppEventPriorityType.Verbose)).Select(e => e.Title));
            Assert.Equal(new[] { "Rejected" }, (await events.QueryAppEvents(AppEventPriorityType.Informative)).Select(e => e.Title));
        }

        [Fact]
        public async Task Makes_are_listed_once_and_models_per_make()
        {
            using var db = new TempDatabase();
            var dm = new VehicleMakeModelDataModel();
            // Ford appears twice to show each make is listed once.
            Assert.True(await dm.Populate(new List<string> { "Ford/Focus", "Audi/A4", "Ford/F-150" }, s => new VehicleMakeModel { Make = s.Split('/')[0], Model = s.Split('/')[1] }));

            Assert.Equal(new[] { "Audi", "Ford" }, await dm.QueryMakes());
            // A make's models come back sorted: F-150 before Focus.
            Assert.Equal(new[] { "F-150", "Focus" }, await dm.QueryModels("Ford"));
        }
    }
}
