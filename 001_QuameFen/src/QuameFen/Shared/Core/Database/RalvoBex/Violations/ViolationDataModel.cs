using BririDex.Shared.Core.Database;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.Common;
using QuameFen.Shared.Core.Database.RalvoBex.Common;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;

namespace QuameFen.Shared.Core.Database.RalvoBex.Violations
{
    /// <summary>
    /// Local store for the violations and violation types of the lots patrolled from this device.
    /// The host's violations of a lot are replaced on each refresh, keeping what only the device
    /// knows of them; violations made on the device stay until the host's copy arrives.
    /// </summary>
    public class ViolationDataModel : RangerDataModel
    {
        public ViolationDataModel() { }
        //##################################################################################################
        //
        // Common Methods
        #region Common

        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            CreateTablesResult oResults = base.Convert<Violation>(await oConn.CreateTableAsync<Violation>());
            oResults.Results[typeof(ViolationType)] = await oConn.CreateTableAsync<ViolationType>();
            return oResults;
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            return await oConn.DropTableAsync<Violation>() + await oConn.DropTableAsync<ViolationType>();
        }

        /// <summary>
        /// Runs the work in one transaction; false when it throws.
        /// </summary>
        private async Task<Boolean> RunInTransaction(Func<SQLiteConnection, Boolean> oWork)
        {
            Boolean bSuccess = false;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                await oConn.RunInTransactionAsync(c => { bSuccess = oWork(c); });
            }
            catch (Exception e)
            {
                e.LogError();
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Changes the stored row of the violation: found by ViolationID, or by OfflineID for a
        /// violation made on the device. False when it is not stored.
        /// </summary>
        private async Task<Boolean> UpdateStoredViolation(Violation oViolation, Action<Violation> oChange)
        {
            if (oViolation == null)
            {
                return false;
            }
            if (oViolation.IsOfflineViolation())
            {
                String sOfflineID = oViolation.OfflineID;
                return await UpdateStoredViolation(t => t.Where(v => v.ViolationID == 0 && v.OfflineID == sOfflineID), oChange);
            }
            long lViolationID = oViolation.ViolationID;
            return await UpdateStoredViolation(t => t.Where(v => v.ViolationID == lViolationID), oChange);
        }

        /// <summary>
        /// By the host's id only: id 0 names no single violation, so it changes nothing.
        /// </summary>
        private async Task<Boolean> UpdateStoredViolation(long lViolationID, Action<Violation> oChange)
        {
            if (lViolationID == 0)
            {
                return false;
            }
            return await UpdateStoredViolation(t => t.Where(v => v.ViolationID == lViolationID), oChange);
        }

        private async Task<Boolean> UpdateStoredViolation(Func<TableQuery<Violation>, TableQuery<Violation>> oFind, Action<Violation> oChange)
        {
            return await RunInTransaction(c =>
            {
                Violation oStored = oFind(c.Table<Violation>()).FirstOrDefault();
                if (oStored == null)
                {
                    return false;
                }
                oChange(oStored);
                return c.Update(oStored) == 1;
            });
        }

        /// <summary>
        /// Carries what only the device knows of a violation over to the host's new copy of it.
        /// </summary>
        private static void KeepDeviceColumns(Violation oStored, Violation oIncoming)
        {
            oIncoming.IsPinned = oStored.IsPinned;
            oIncoming.LastAlertDateTime = oStored.LastAlertDateTime;
            oIncoming.LastTowNowAlertDateTime = oStored.LastTowNowAlertDateTime;
            oIncoming.LastApprovedSignatureDateTime = oStored.LastApprovedSignatureDateTime;
            oIncoming.TowJobStatusID = oStored.TowJobStatusID;
            oIncoming.TowJobStatusTime = oStored.TowJobStatusTime;
            oIncoming.TowJobDroppedFee = oStored.TowJobDroppedFee;
            oIncoming.TowJobLotID = oStored.TowJobLotID;
            oIncoming.TowJobTicketNumber = oStored.TowJobTicketNumber;
            oIncoming.TowJobDriverNotes = oStored.TowJobDriverNotes;
            oIncoming.TowJobSecondStatusID = oStored.TowJobSecondStatusID;
            oIncoming.TowJobSecondStatusTime = oStored.TowJobSecondStatusTime;
            oIncoming.TowJobSecondUnbootingFee = oStored.TowJobSecondUnbootingFee;
            oIncoming.TowJobSecondTicketNumber = oStored.TowJobSecondTicketNumber;
            oIncoming.TowJobSecondDriverNotes = oStored.TowJobSecondDriverNotes;
        }

        /// <summary>
        /// Inserts the host's violation in place of the device's offline copy of it, if that copy
        /// is stored (matched by the offline id the host echoes back).
        /// </summary>
        private static int InsertReplacingOfflineCopy(SQLiteConnection c, Violation oViolation)
        {
            String sOfflineID = oViolation.HistoricalOfflineID;
            if (String.IsNullOrEmpty(sOfflineID) == false)
            {
                Violation oOffline = c.Table<Violation>().Where(v => v.ViolationID == 0 && v.OfflineID == sOfflineID).FirstOrDefault();
                if (oOffline != null)
                {
                    KeepDeviceColumns(oOffline, oViolation);
                    c.Delete(oOffline);
                }
            }
            oViolation.ViolationInternalID = 0;
            return c.Insert(oViolation);
        }

        #endregion

        //##################################################################################################
        //
        // Violations
        #region Violations

        /// <summary>
        /// Stores a violation made on the device (ViolationID 0, its own OfflineID).
        /// </summary>
        public async Task<Boolean> InsertOfflineViolation(Violation oViolation)
        {
            return await RunInTransaction(c => c.Insert(oViolation) == 1);
        }

        /// <summary>
        /// Stores a violation newly received from the host, in place of its offline copy.
        /// </summary>
        public async Task<Boolean> InsertViolation(Violation oViolation)
        {
            return await RunInTransaction(c => InsertReplacingOfflineCopy(c, oViolation) == 1);
        }

        /// <summary>
        /// Replaces the stored row with the host's copy, keeping what only the device knows.
        /// </summary>
        public async Task<Boolean> UpdateViolation(Violation oViolation)
        {
            long lViolationID = oViolation.ViolationID;
            return await RunInTransaction(c =>
            {
                Violation oStored = c.Table<Violation>().Where(v => v.ViolationID == lViolationID).FirstOrDefault();
                if (oStored == null)
                {
                    return false;
                }
                KeepDeviceColumns(oStored, oViolation);
                oViolation.ViolationInternalID = oStored.ViolationInternalID;
                return c.Update(oViolation) == 1;
            });
        }

        /// <summary>
        /// Replaces the host's violations of the lot with the list. The lot's offline violations
        /// stay, except those the list now holds under the host's id; what only the device knows
        /// of a violation is kept.
        /// </summary>
        public async Task<Boolean> InsertViolations(long lCompanyLotID, List<Violation> oViolations)
        {
            oViolations = oViolations ?? new List<Violation>();
            return await RunInTransaction(c =>
            {
                Dictionary<long, Violation> oStored = new Dictionary<long, Violation>();
                foreach (Violation oRow in c.Table<Violation>().Where(v => v.CompanyLotID == lCompanyLotID && v.ViolationID != 0))
                {
                    oStored[oRow.ViolationID] = oRow;
                }
                c.Table<Violation>().Delete(v => v.CompanyLotID == lCompanyLotID && v.ViolationID != 0);

                int nInserted = 0;
                foreach (Violation oViolation in oViolations)
                {
                    Violation oMatch;
                    if (oStored.TryGetValue(oViolation.ViolationID, out oMatch))
                    {
                        KeepDeviceColumns(oMatch, oViolation);
                    }
                    nInserted += InsertReplacingOfflineCopy(c, oViolation);
                }
                return nInserted == oViolations.Count;
            });
        }

        /// <summary>
        /// Null when no violation has the id.
        /// </summary>
        public async Task<Violation> QueryViolationByViolationID(long lViolationID)
        {
            Violation oViolation = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                oViolation = await oConn.Table<Violation>().Where(v => v.ViolationID == lViolationID).FirstOrDefaultAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oViolation;
        }

        /// <summary>
        /// The offline violation with the id; null when none has it or the id is empty.
        /// </summary>
        public async Task<Violation> QueryViolationByOfflineID(String sOfflineID)
        {
            Violation oViolation = null;
            try
            {
                if (String.IsNullOrEmpty(sOfflineID) == false)
                {
                    SQLiteAsyncConnection oConn = await GetConnection();
                    oViolation = await oConn.Table<Violation>().Where(v => v.OfflineID == sOfflineID).FirstOrDefaultAsync();
                }
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oViolation;
        }

        /// <summary>
        /// Every stored violation of the lot, offline ones included; never null.
        /// </summary>
        public async Task<List<Violation>> QueryViolationsByLot(long lCompanyLotID)
        {
            List<Violation> oViolations = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                oViolations = await oConn.Table<Violation>().Where(v => v.CompanyLotID == lCompanyLotID).ToListAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oViolations ?? new List<Violation>();
        }

        /// <summary>
        /// One summary per item, counting the lot's stored violations that are not deleted. An
        /// item is Assigned when its lot has a patrol on this device.
        /// </summary>
        public async Task<List<ViolationSummary<T>>> QueryViolationSummary<T>(List<T> oItems) where T : class, ICompanyLotID
        {
            List<ViolationSummary<T>> oSummaries = new List<ViolationSummary<T>>();
            try
            {
                if (oItems != null)
                {
                    List<long> oCompanyLotIDs = oItems.Where(i => i != null).Select(i => i.CompanyLotID).Distinct().ToList();

                    SQLiteAsyncConnection oConn = await GetConnection();
                    List<Violation> oViolations = await oConn.Table<Violation>().Where(v => oCompanyLotIDs.Contains(v.CompanyLotID) && v.IsDeleted == false).ToListAsync();
                    HashSet<long> oAssignedLots = new HashSet<long>((await new PatrolDataModel().QueryPatrols()).Select(p => p.CompanyLotID));

                    foreach (T oItem in oItems.Where(i => i != null))
                    {
                        List<Violation> oLotViolations = oViolations.Where(v => v.CompanyLotID == oItem.CompanyLotID).ToList();
                        int nReady = oLotViolations.Count(v => "READY".Equals(v.Status, StringComparison.InvariantCultureIgnoreCase));
                        oSummaries.Add(new ViolationSummary<T>()
                        {
                            Item = oItem,
                            Assigned = oAssignedLots.Contains(oItem.CompanyLotID),
                            ViolationCount = oLotViolations.Count,
                            TowNowCount = oLotViolations.Count(v => v.IsTowNow),
                            OpportunityCount = nReady,
                            WaitingCount = oLotViolations.Count - nReady
                        });
                    }
                }
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oSummaries;
        }

        public async Task<Boolean> UpdateViolationStatus(Violation oViolation, String sStatus, DateTime dStatusTime, String sDriverNotes)
        {
            return await UpdateStoredViolation(oViolation, v =>
            {
                v.Status = sStatus;
                v.StatusTime = dStatusTime;
                v.DriverNotes = sDriverNotes;
            });
        }

        /// <summary>
        /// The driver's status of the first job. A null value leaves that column as it is.
        /// </summary>
        public async Task<Boolean> UpdateViolationTowJobStatus(Violation oViolation, long lStatusID, DateTime dStatusTime, String sBootID, String sDroppedFee, long? lLotID, String sTicketNumber, String sDriverNotes)
        {
            return await UpdateStoredViolation(oViolation, v =>
            {
                v.TowJobStatusID = lStatusID;
                v.TowJobStatusTime = dStatusTime;
                v.TowJobBootID = sBootID ?? v.TowJobBootID;
                v.TowJobDroppedFee = sDroppedFee ?? v.TowJobDroppedFee;
                v.TowJobLotID = lLotID ?? v.TowJobLotID;
                v.TowJobTicketNumber = sTicketNumber ?? v.TowJobTicketNumber;
                v.TowJobDriverNotes = sDriverNotes ?? v.TowJobDriverNotes;
            });
        }

        /// <summary>
        /// The driver's status of the second (unbooting) job; the boot is the one the first job
        /// put on. A null value leaves that column as it is.
        /// </summary>
        public async Task<Boolean> UpdateViolationTowJobSecondStatus(Violation oViolation, long lStatusID, DateTime dStatusTime, String sBootID, String sUnbootingFee, String sTicketNumber, String sDriverNotes)
        {
            return await UpdateStoredViolation(oViolation, v =>
            {
                v.TowJobSecondStatusID = lStatusID;
                v.TowJobSecondStatusTime = dStatusTime;
                v.TowJobBootID = sBootID ?? v.TowJobBootID;
                v.TowJobSecondUnbootingFee = sUnbootingFee ?? v.TowJobSecondUnbootingFee;
                v.TowJobSecondTicketNumber = sTicketNumber ?? v.TowJobSecondTicketNumber;
                v.TowJobSecondDriverNotes = sDriverNotes ?? v.TowJobSecondDriverNotes;
            });
        }

        public async Task<Boolean> UpdateViolationDetail(Violation oViolation, String sVehicleYear, String sVehicleColor, String sVehicleMake, String sVehicleModel,
                                                         String sVIN, String sLicensePlate, String sLicenseState, String sCaseNumber, String sSpaceLandmark, Boolean bIsTagged)
        {
            return await UpdateStoredViolation(oViolation, v =>
            {
                v.VehicleYear = sVehicleYear;
                v.VehicleColor = sVehicleColor;
                v.VehicleMake = sVehicleMake;
                v.VehicleModel = sVehicleModel;
                v.VehicleDescription = v.GenerateVehicleDescription();
                v.Vin = sVIN;
                v.License = sLicensePlate;
                v.LicenseState = sLicenseState;
                v.CaseNumber = sCaseNumber;
                v.Space = sSpaceLandmark;
                v.WarningTaggedFlag = bIsTagged;
            });
        }

        public async Task<Boolean> UpdateLastApprovedSignatureDateTime(long lViolationID)
        {
            return await UpdateStoredViolation(lViolationID, v => v.LastApprovedSignatureDateTime = DateTime.Now);
        }

        public async Task<Boolean> UpdatePinned(long lViolationID, Boolean bIsPinned)
        {
            return await UpdateStoredViolation(lViolationID, v => v.IsPinned = bIsPinned);
        }

        public async Task<Boolean> UpdateValidation(long lViolationID, DateTime dValidationTime)
        {
            return await UpdateStoredViolation(lViolationID, v =>
            {
                v.LastValidatedTime = dValidationTime;
                v.LastValidatedTimeAsString = dValidationTime.ToString("s");
                v.ValidatedFlag = true;
            });
        }

        /// <summary>
        /// Marks the Tow Now alert of the violation as raised.
        /// </summary>
        public async Task<Boolean> UpdateLastTowNowAlertDateTime(long lViolationID)
        {
            return await UpdateStoredViolation(lViolationID, v => v.LastTowNowAlertDateTime = DateTime.Now);
        }

        /// <summary>
        /// True when the offline violation was stored and is now removed.
        /// </summary>
        public async Task<Boolean> DeleteOfflineViolation(String sOfflineID)
        {
            if (String.IsNullOrEmpty(sOfflineID))
            {
                return false;
            }
            return await RunInTransaction(c => c.Table<Violation>().Delete(v => v.ViolationID == 0 && v.OfflineID == sOfflineID) > 0);
        }

        /// <summary>
        /// True when the host's violation was stored and is now removed.
        /// </summary>
        public async Task<Boolean> DeleteViolation(Violation oViolation)
        {
            long lViolationID = oViolation.ViolationID;
            if (lViolationID == 0)
            {
                return false;
            }
            return await RunInTransaction(c => c.Table<Violation>().Delete(v => v.ViolationID == lViolationID) > 0);
        }

        /// <summary>
        /// Removes the violations the host has deleted, with one of the statuses, whose status is
        /// older than the age. Returns how many were removed.
        /// </summary>
        public async Task<int> DeleteOldIsDeletedViolations(List<String> oStatuses, TimeSpan tAge)
        {
            int nDeleted = 0;
            DateTime? dBefore = DateTime.Now - tAge;
            await RunInTransaction(c =>
            {
                nDeleted = c.Table<Violation>().Delete(v => v.IsDeleted == true && oStatuses.Contains(v.Status) && v.StatusTime < dBefore);
                return true;
            });
            return nDeleted;
        }

        /// <summary>
        /// Removes the lot's violations; its offline ones, still waiting for the host, only when
        /// bIncludeOffline is set.
        /// </summary>
        public async Task<Boolean> DeleteViolations(long lCompanyLotID, Boolean bIncludeOffline)
        {
            return await RunInTransaction(c =>
            {
                if (bIncludeOffline)
                {
                    c.Table<Violation>().Delete(v => v.CompanyLotID == lCompanyLotID);
                }
                else
                {
                    c.Table<Violation>().Delete(v => v.CompanyLotID == lCompanyLotID && v.ViolationID != 0);
                }
                return true;
            });
        }

        #endregion

        //##################################################################################################
        //
        // Violation Types
        #region ViolationTypes

        /// <summary>
        /// Replaces the lot's violation types with the list.
        /// </summary>
        public async Task<Boolean> InsertViolationTypes(long lCompanyLotID, List<ViolationType> oViolationTypes)
        {
            oViolationTypes = oViolationTypes ?? new List<ViolationType>();
            return await RunInTransaction(c =>
            {
                c.Table<ViolationType>().Delete(t => t.CompanyLotID == lCompanyLotID);
                int nInserted = 0;
                foreach (ViolationType oViolationType in oViolationTypes)
                {
                    oViolationType.ViolationTypeInternalID = 0;
                    nInserted += c.Insert(oViolationType);
                }
                return nInserted == oViolationTypes.Count;
            });
        }

        /// <summary>
        /// The lot's violation types in their order; never null.
        /// </summary>
        public async Task<List<ViolationType>> QueryViolationTypesByLot(long lCompanyLotID)
        {
            List<ViolationType> oViolationTypes = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                oViolationTypes = await oConn.Table<ViolationType>().Where(t => t.CompanyLotID == lCompanyLotID).OrderBy(t => t.Order).ThenBy(t => t.Description).ToListAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oViolationTypes ?? new List<ViolationType>();
        }

        public async Task<Boolean> DeleteViolationTypes(long lCompanyLotID)
        {
            return await this.Delete<ViolationType>(t => t.CompanyLotID == lCompanyLotID);
        }

        #endregion
    }
}
