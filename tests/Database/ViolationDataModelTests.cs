/*
 * Checks ViolationDataModel, which keeps two kinds of violation rows: host rows with a violation
 * id and an empty offline id, and device rows with id 0 and an offline id, built here by Host and
 * Offline. A host refresh for a lot replaces its host rows, keeps columns only the device sets,
 * and drops any offline row that a host row names through HistoricalOfflineID. The tests cover
 * lookups, that refresh, device-side updates, the per-lot summary, deletes and violation types,
 * each against a fresh TempDatabase in the non-parallel Database collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using Xunit;

namespace QuameFen.Tests.Database
{
    [Collection("Database")]
    public class ViolationDataModelTests
    {
        /// <summary>
        /// HistoricalOfflineID names the offline row a host violation came from;
        /// LastTowNowAlertDateTime starts at MinValue so a later device update can be seen.
        /// </summary>
        private static Violation Host(long lViolationID, long lCompanyLotID, string sStatus = "NEW", string sHistoricalOfflineID = "")
        {
            // As ViolationModel's converter builds the host's copy.
            return new Violation { ViolationID = lViolationID, CompanyLotID = lCompanyLotID, Status = sStatus, OfflineID = "", HistoricalOfflineID = sHistoricalOfflineID, LastTowNowAlertDateTime = DateTime.MinValue, CreatedDate = DateTime.Now };
        }

        /// <summary>
        /// Offline rows carry ViolationID 0 and are found by their OfflineID.
        /// </summary>
        private static Violation Offline(string sOfflineID, long lCompanyLotID)
        {
            return new Violation { ViolationID = 0, OfflineID = sOfflineID, HistoricalOfflineID = "", CompanyLotID = lCompanyLotID, Status = "NEW", CreatedDate = DateTime.Now };
        }

        [Fact]
        public async Task Violations_are_found_by_lot_by_id_and_by_offline_id()
        {
            using var db = new TempDatabase();
            var dm = new ViolationDataModel();

            // Inserts go lot by lot; lot 8's insert leaves lot 7's rows in place.
            Assert.True(await dm.InsertViolations(7, new List<Violation> { Host(101, 7), Host(102, 7) }));
            Assert.True(await dm.InsertViolations(8, new List<Violation> { Host(201, 8) }));
            Assert.True(await dm.InsertOfflineViolation(Offline("GA", 7)));

            // The offline row shows in lot 7 with id 0 beside the two host ids; the ids are sorted
            // here so only membership is checked.
            Assert.Equal(new long[] { 0, 101, 102 }, (await dm.QueryViolationsByLot(7)).Select(v => v.ViolationID).OrderBy(i => i));
            Assert.Equal(8, (await dm.QueryViolationByViolationID(201)).CompanyLotID);
            Assert.Null(await dm.QueryViolationByViolationID(999));
            Assert.Equal(7, (await dm.QueryViolationByOfflineID("GA")).CompanyLotID);
            // Host rows carry an empty offline id; a cleared selection must not match them.
            Assert.Null(await dm.QueryViolationByOfflineID(""));
            // A lot with no rows gives an empty list, not null.
            Assert.Empty(await dm.QueryViolationsByLot(9));
        }

        [Fact]
        public async Task Refresh_replaces_host_rows_keeps_device_columns_and_drops_the_offline_copy()
        {
            using var db = new TempDatabase();
            var dm = new ViolationDataModel();
            await dm.InsertViolations(7, new List<Violation> { Host(101, 7), Host(102, 7) });
            await dm.InsertOfflineViolation(Offline("GA", 7));
            await dm.InsertOfflineViolation(Offline("GB", 7));
            // Pinned and the tow-now alert time are set by the device only, so the host's copy
            // doesn't carry them.
            await dm.UpdatePinned(101, true);
            await dm.UpdateLastTowNowAlertDateTime(101);

            // 102 is gone on the host; GA came back as 103.
            Assert.True(await dm.InsertViolations(7, new List<Violation> { Host(101, 7, "READY"), Host(103, 7, "NEW", "GA") }));

            var rows = await dm.QueryViolationsByLot(7);
            // After the refresh, 101 is updated, 102 dropped, 103 added, GA removed because 103
            // names it, and GB, still offline, kept.
            Assert.Equal(new[] { "101", "103", "GB" }, rows.Select(v => v.ViolationID == 0 ? v.OfflineID : v.ViolationID.ToString()).OrderBy(s => s));
            var v101 = await dm.QueryViolationByViolationID(101);
            Assert.Equal("READY", v101.Status);
            // Both device columns on 101 survive the replace even though the new host copy doesn't
            // set them.
            Assert.True(v101.IsPinned);
            Assert.NotEqual(DateTime.MinValue, v101.LastTowNowAlertDateTime);
            Assert.Null(await dm.QueryViolationByOfflineID("GA"));
        }

        [Fact]
        public async Task Host_update_and_insert_keep_device_state()
        {
            using var db = new TempDatabase();
            var dm = new ViolationDataModel();
            // Sets device-only columns on 101 first: the tow-now alert time and the tow-job
            // fields.
            await dm.InsertViolations(7, new List<Violation> { Host(101, 7) });
            await dm.InsertOfflineViolation(Offline("GA", 7));
            await dm.UpdateLastTowNowAlertDateTime(101);
            await dm.UpdateViolationTowJobStatus(await dm.QueryViolationByViolationID(101), 1005, DateTime.Now, "B1", "25.00", 3, "T1", "N1");

            // UpdateViolation takes the host's status but keeps the device's alert time and
            // tow-job fields.
            Assert.True(await dm.UpdateViolation(Host(101, 7, "READY")));
            var v = await dm.QueryViolationByViolationID(101);
            Assert.Equal("READY", v.Status);
            Assert.NotEqual(DateTime.MinValue, v.LastTowNowAlertDateTime);
            Assert.Equal(("25.00", 3L, "T1"), (v.TowJobDroppedFee, v.TowJobLotID, v.TowJobTicketNumber));
            // An id with no row gives false rather than inserting one.
            Assert.False(await dm.UpdateViolation(Host(555, 7)));

            // A single insert takes over offline GA as the bulk refresh does, leaving 101 and 102
            // in the lot.
            Assert.True(await dm.InsertViolation(Host(102, 7, "NEW", "GA")));
            Assert.Null(await dm.QueryViolationByOfflineID("GA"));
            Assert.Equal(2, (await dm.QueryViolationsByLot(7)).Count);
        }

        [Fact]
        public async Task Device_updates_reach_offline_and_host_rows()
        {
            using var db = new TempDatabase();
            var dm = new ViolationDataModel();
            await dm.InsertViolations(7, new List<Violation> { Host(101, 7) });
            await dm.InsertOfflineViolation(Offline("GA", 7));
            await dm.InsertOfflineViolation(Offline("GB", 7));

            var t = new DateTime(2024, 5, 1, 10, 0, 0);
            // Passing the GB row updates GB alone; GA's unchanged NEW status below shows it.
            Assert.True(await dm.UpdateViolationStatus(await dm.QueryViolationByOfflineID("GB"), "READY", t, "note"));
            Assert.Equal("NEW", (await dm.QueryViolationByOfflineID("GA")).Status);
            Assert.Equal(("READY", (DateTime?)t, "note"), ((await dm.QueryViolationByOfflineID("GB")) is var gb ? (gb.Status, gb.StatusTime, gb.DriverNotes) : default));

            var v = await dm.QueryViolationByViolationID(101);
            // First tow-job update fills every field.
            Assert.True(await dm.UpdateViolationTowJobStatus(v, 1005, t, "B1", "25.00", 3, "T1", "N1"));
            // The host's answer passes nulls: only the status and its time change.
            Assert.True(await dm.UpdateViolationTowJobStatus(v, 1006, t.AddMinutes(5), null, null, null, null, null));
            v = await dm.QueryViolationByViolationID(101);
            // The status and its time moved on, while boot id, fee, lot, ticket and notes kept
            // their first values.
            Assert.Equal((1006L, t.AddMinutes(5), "B1", "25.00", 3L, "T1", "N1"), (v.TowJobStatusID, v.TowJobStatusTime, v.TowJobBootID, v.TowJobDroppedFee, v.TowJobLotID, v.TowJobTicketNumber, v.TowJobDriverNotes));

            // Writes the vehicle and plate details; the row's description and formatted plate are
            // then built from them.
            Assert.True(await dm.UpdateViolationDetail(v, "2015", "Red", "Ford", "Focus", "VIN1", "ABC123", "TX", "C9", "S4", true));
            v = await dm.QueryViolationByViolationID(101);
            // The description joins year, color, make and model with spaces; the plate shows as
            // license with the state in parentheses.
            Assert.Equal(("2015 Red Ford Focus", "ABC123 (TX)", "S4", true), (v.VehicleDescription, v.GetFormattedLicensePlate(""), v.Space, v.WarningTaggedFlag));

            // The validation time is written by violation id alone.
            Assert.True(await dm.UpdateValidation(101, t));
            Assert.True((await dm.QueryViolationByViolationID(101)).LastValidatedTime == t);
            // Id 0 names no single violation.
            Assert.False(await dm.UpdatePinned(0, true));
            // No row got pinned, including the offline GA and GB rows that carry id 0.
            Assert.DoesNotContain(await dm.QueryViolationsByLot(7), x => x.IsPinned);
        }

        [Fact]
        public async Task Summary_counts_live_violations_per_lot_and_marks_patrolled_lots_assigned()
        {
            using var db = new TempDatabase();
            var dm = new ViolationDataModel();
            // The tow-now row counts toward TowNowCount and HasTowNow.
            var tow = Host(103, 7, "READY");
            tow.IsTowNow = true;
            var deleted = Host(104, 7, "TICKETED");
            deleted.IsDeleted = true;
            // 104 is marked deleted, so the live rows in lot 7 are 101, 102, 103 and offline GA: a
            // ViolationCount of 4, split two NEW and two READY for the two counts of 2.
            await dm.InsertViolations(7, new List<Violation> { Host(101, 7), Host(102, 7, "READY"), tow, deleted });
            await dm.InsertOfflineViolation(Offline("GA", 7));
            // A patrol on lot 7 is what marks that lot Assigned.
            await new PatrolDataModel().SavePatrol(new Patrol { PatrolJobID = 50, CompanyLotID = 7, AccountCode = "" });

            // Summaries come back in the order of the lots passed in, so index 0 is lot 7.
            var summaries = await dm.QueryViolationSummary(new List<Lot> { new Lot { CompanyLotID = 7 }, new Lot { CompanyLotID = 8 } });

            var s7 = summaries[0];
            Assert.Equal((true, 4, 1, true, 2, 2), (s7.Assigned, s7.ViolationCount, s7.TowNowCount, s7.HasTowNow, s7.OpportunityCount, s7.WaitingCount));
            // Lot 8 has neither rows nor a patrol, so it is unassigned and counts zero.
            Assert.Equal((false, 0, false), (summaries[1].Assigned, summaries[1].ViolationCount, summaries[1].HasTowNow));
        }

        [Fact]
        public async Task Deletes_remove_only_what_they_name()
        {
            using var db = new TempDatabase();
            var dm = new ViolationDataModel();
            var oldTicketed = Host(101, 7, "TICKETED");
            oldTicketed.IsDeleted = true;
            oldTicketed.StatusTime = DateTime.Now.AddHours(-2);
            var newTicketed = Host(102, 7, "TICKETED");
            newTicketed.IsDeleted = true;
            newTicketed.StatusTime = DateTime.Now;
            var oldReady = Host(103, 7, "READY");
            oldReady.IsDeleted = true;
            oldReady.StatusTime = DateTime.Now.AddHours(-2);
            await dm.InsertViolations(7, new List<Violation> { oldTicketed, newTicketed, oldReady, Host(104, 7) });
            await dm.InsertOfflineViolation(Offline("GA", 7));

            // Only 101 goes: it is deleted, has a listed status and is older than an hour; 102 is
            // too recent, READY isn't listed for 103, and 104 isn't deleted. The result is the
            // number removed.
            Assert.Equal(1, await dm.DeleteOldIsDeletedViolations(new List<string> { "TICKETED", "WARNING" }, TimeSpan.FromHours(1)));
            Assert.Null(await dm.QueryViolationByViolationID(101));

            // True only while there was a row to remove.
            Assert.True(await dm.DeleteOfflineViolation("GA"));
            Assert.False(await dm.DeleteOfflineViolation("GA"));
            // DeleteViolation finds the host row by its id; the repeat finds nothing and gives
            // false.
            Assert.True(await dm.DeleteViolation(Host(104, 7)));
            Assert.False(await dm.DeleteViolation(Host(104, 7)));

            await dm.InsertOfflineViolation(Offline("GB", 7));
            // Deleting lot 7's violations with false keeps the offline row, so only GB remains.
            Assert.True(await dm.DeleteViolations(7, false));
            Assert.Equal(new[] { "GB" }, (await dm.QueryViolationsByLot(7)).Select(v => v.OfflineID));
        }

        [Fact]
        public async Task Violation_types_are_replaced_per_lot_in_order_and_gone_after_destroy()
        {
            using var db = new TempDatabase();
            var dm = new ViolationDataModel();
            // Type 1 is written first and replaced by the next insert for lot 7.
            await dm.InsertViolationTypes(7, new List<ViolationType> { new ViolationType { ViolationTypeID = 1, CompanyLotID = 7, Description = "Old" } });
            Assert.True(await dm.InsertViolationTypes(7, new List<ViolationType>
            {
                new ViolationType { ViolationTypeID = 2, CompanyLotID = 7, Description = "Fire lane", Order = 2, ReadyNow = true },
                new ViolationType { ViolationTypeID = 3, CompanyLotID = 7, Description = "No permit", Order = 1 },
            }));
            // Lot 8 gets its own type 2, so a type id can exist once per lot.
            await dm.InsertViolationTypes(8, new List<ViolationType> { new ViolationType { ViolationTypeID = 2, CompanyLotID = 8, Description = "Fire lane" } });

            var types = await dm.QueryViolationTypesByLot(7);
            // Types sort by Order, not by insert order or id: No permit (1) before Fire lane (2).
            Assert.Equal(new[] { "No permit", "Fire lane" }, types.Select(t => t.Description));
            // Fire lane, the type with ReadyNow set, reports Blocks as true.
            Assert.True(types[1].Blocks);

            Assert.True(await dm.DeleteViolationTypes(7));
            Assert.Empty(await dm.QueryViolationTypesByLot(7));
            // Deleting lot 7's types leaves lot 8's in place.
            Assert.Single(await dm.QueryViolationTypesByLot(8));

            await dm.InsertViolations(8, new List<Violation> { Host(201, 8) });
            // Destroy drops the data with the tables, both the types and the violation just
            // inserted.
            Assert.True(await dm.Destroy());
            // The next use creates the tables anew, empty.
            Assert.Empty(await dm.QueryViolationTypesByLot(8));
            // A new data model instance reads the same current database, so it sees the violation
            // gone too.
            Assert.Null(await new ViolationDataModel().QueryViolationByViolationID(201));
        }
    }
}
