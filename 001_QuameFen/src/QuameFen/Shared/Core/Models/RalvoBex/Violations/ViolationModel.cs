/*
 * Mediates violation changes between the screens, the local violation database and the host. Edits
 * such as creation, status, tow job status, detail and validation are written locally first and
 * then queued as outbox messages. SendMessage later takes each queued message, picks an Outbox
 * handler by its stored type name, calls the matching web service through an Execute wrapper, and
 * reports whether the message may leave the outbox. A violation created on the device carries a
 * generated offline ID and ViolationID 0 until the host answers. That offline ID goes out as
 * clientToken and returns as HistoricalOfflineID, which lets the selection stored in PPViolationID
 * and PPOfflineID, and the Dropbox files, be moved to the server ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TinyIoC;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Common.Enums;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.Database.RalvoBex.Common;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages;
using QuameFen.Shared.Core.Models.RalvoBex.Violations.Transformation;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Save;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveDocumentReference;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveStatus;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Update;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Validate;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListDeviceConfigBySessionAndLot;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Database.Common.AppEvents;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations
{
    /// <summary>
    /// Serves both as the model the screens call and as the IOutboxSender for violation messages.
    /// Each method resolves its collaborators from TinyIoCContainer.Current at the moment of use.
    /// When a resolve returns null, that step is skipped and the result stays false or unset, so a
    /// missing registration shows up as a failed operation.
    /// </summary>
    public class ViolationModel : RangerModel, IOutboxSender
    {
        /// <summary>
        /// ClearSelectedViolation stores this in PPViolationID, and OutboxViolationUpdated uses it
        /// as the starting lViolationID, so -1 means no violation there. A violation that exists
        /// only offline is stored with ID 0 instead, and 0 is the value GetViolation tests to
        /// choose between lookup by server ID and lookup by offline ID.
        /// </summary>
        public const long INVALID_ID = -1;
        /// <summary>
        /// Static, so every ViolationModel instance shares one list. EnqueueViolationUpdated
        /// records each requested ID here before it queues the fetch message.
        /// </summary>
        protected static ViolationRecentUpdatesList m_oRecentUpdated = new ViolationRecentUpdatesList();
        /// <summary>
        /// Minimum spacing between soft-delete cleanup passes. It is compared with the static
        /// LastCheckForIsDeleted, so the 30-minute spacing holds across instances even though this
        /// field is per instance.
        /// </summary>
        private readonly TimeSpan CheckForIsDeletedInterval = TimeSpan.FromMinutes( 30 );
        /// <summary>
        /// Starts at DateTime.MinValue, so the first proximity query in the process always runs a
        /// cleanup pass. Only CheckForIsDeletedViolations updates it, setting it to the time of the
        /// pass.
        /// </summary>
        private static DateTime LastCheckForIsDeleted { get; set;  } = DateTime.MinValue;
        /// <summary>
        /// Passed unchanged to DeleteOldIsDeletedViolations as its expiration argument on every
        /// cleanup pass.
        /// </summary>
        private readonly TimeSpan DeleteIsDeletedInterval = TimeSpan.FromHours( 1 );
        
        public ViolationModel()
        {
        }

        /// <summary>
        /// Makes oViolation the current violation. The protected overload stores its server ID and
        /// offline ID, and then a Selected ViolationEventMessage carrying both IDs is published. A
        /// null argument does nothing and returns false. The message is published whether or not
        /// the store worked, and the returned bool is the store result only.
        /// </summary>
        public async Task<bool> SetSelectedViolation( Violation oViolation )
        {
            bool bSuccess = false;

            if( oViolation != null )
            {
                Logger.Trace( "[ViolationModel:SetSelectedViolation:2] oViolation=" + oViolation.ToString() );

                bSuccess = await SetSelectedViolation( oViolation.ViolationID, oViolation.OfflineID );

                // Broadcast messenger
                ViolationEventMessage oMessage = new ViolationEventMessage();
                oMessage.ViolationEvent = ViolationEvent.Selected;
                oMessage.ViolationID = oViolation.ViolationID;
                oMessage.OfflineID = oViolation.OfflineID;

                // Called without await, so subscribers may run after this method has already
                // returned its result.
                oMessage.PublishAsync();
            }

            return bSuccess;
        }

        /// <summary>
        /// Writes PPViolationID first, and writes PPOfflineID only if that worked. It returns false
        /// when either write fails. A violation still waiting for its server ID is stored as ID 0
        /// together with its offline ID, and that is the pair GetViolation reads back.
        /// </summary>
        protected async Task<bool> SetSelectedViolation( long lViolationID, string sOfflineID )
        {
            bool bSuccess = false;

            Logger.Trace( "[ViolationModel:SetSelectedViolation] lViolationID=" + lViolationID.ToString() );

            bSuccess = await SetConfigurationValue( "PPViolationID", lViolationID );
            if( bSuccess == true )
            {
                // Skipped after a failed ID write, so a failure can leave a new ID stored next to
                // the previous offline ID.
                bSuccess = await SetConfigurationValue( "PPOfflineID", sOfflineID );
            }

            Logger.Trace( "[ViolationModel:SetSelectedViolation] bSuccess=" + bSuccess.ToString() );

            return bSuccess;
        }

        /// <summary>
        /// Resets the selection to INVALID_ID (-1) and an empty offline ID, in the same order as
        /// SetSelectedViolation: the offline ID is cleared only after the ID write succeeds.
        /// </summary>
        public async Task<bool> ClearSelectedViolation()
        {
            bool bSuccess = false;

            bSuccess = await SetConfigurationValue( "PPViolationID", INVALID_ID );
            if( bSuccess == true )
            {
                bSuccess = await SetConfigurationValue( "PPOfflineID", "" );
            }

            Logger.Trace( "[ViolationModel:ClearSelectedViolation] bSuccess=" + bSuccess.ToString() );

            return bSuccess;
        }

        /// <summary>
        /// Runs in OutboxViolationUpdated after a host violation is inserted locally. Example: the
        /// user selected a violation while it was offline, so PPViolationID holds 0 and PPOfflineID
        /// holds its offline ID X. The host record then arrives with HistoricalOfflineID X and
        /// server ID 5012. The match calls the public SetSelectedViolation, which stores 5012 and
        /// the converted record's empty OfflineID and publishes a Selected event. Returns true only
        /// on such a match.
        /// </summary>
        protected async Task<bool> UpdateSelectedViolation( Violation oViolation )
        {
            bool bUpdated = false;

            Logger.Trace( "[ViolationModel:UpdateSelectedViolation]" );

            if( oViolation != null )
            {
                // Violations never created on this device have an empty HistoricalOfflineID and
                // are skipped before the configuration read, so an empty PPOfflineID cannot
                // produce a match.
                if( String.IsNullOrEmpty( oViolation.HistoricalOfflineID ) == false )
                {
                    // ViolationID may have been changed.  Match Offline ID instead.
                    string sPPOfflineID = await GetConfigurationValue<string>( "PPOfflineID" );
                    if( sPPOfflineID == oViolation.HistoricalOfflineID )
                    {
                        Logger.Trace( "[ViolationModel:UpdateSelectedViolation] Match! Reset the selected violation" );

                        await SetSelectedViolation( oViolation );

                        bUpdated = true;
                    }
                }
            }

            Logger.Trace( "[ViolationModel:UpdateSelectedViolation] bUpdated=" + bUpdated.ToString() );

            return bUpdated;
        }

        /// <summary>
        /// Checks whichever violation GetViolation resolves from the stored selection. If nothing
        /// is found, the overload receives null and returns false.
        /// </summary>
        public async Task<bool> IsViolationAssignedToDifferentDriver()
        {
            Violation oViolation = await GetViolation();

            return await IsViolationAssignedToDifferentDriver( oViolation );
        }

        /// <summary>
        /// Returns true only when the device's DriverNumber and TruckNumber and the violation's
        /// assigned driver and truck numbers are all non-empty, and both pairs differ. Example:
        /// device driver 12 with truck 7 against an assignment of driver 15 with truck 7 gives
        /// false because the trucks match. Driver 15 with truck 9 gives true.
        /// </summary>
        public async Task<bool> IsViolationAssignedToDifferentDriver( Violation oViolation )
        {
            bool bAssignedToDifferentDriver = false;

            Logger.Trace( "[ViolationModel:IsViolationAssignedToDifferentDriver]" );

            if( oViolation != null )
            {
                String sDriverNumber = await GetConfigurationValue<String>( "DriverNumber" );
                // Each value goes through ForceString before its Length is read, so a number that
                // the configuration or the violation lacks counts as empty and makes the result
                // false.
                sDriverNumber = StringUtilities.ForceString( sDriverNumber );

                String sTruckNumber = await GetConfigurationValue<String>( "TruckNumber" );
                sTruckNumber = StringUtilities.ForceString( sTruckNumber );

                Logger.Trace( "[ViolationModel:IsViolationAssignedToDifferentDriver] sDriverNumber=" + StringUtilities.ForceString( sDriverNumber, "NULL" ) );
                Logger.Trace( "[ViolationModel:IsViolationAssignedToDifferentDriver] sTruckNumber=" + StringUtilities.ForceString( sTruckNumber, "NULL" ) );

                String sAssignedDriverNumber = StringUtilities.ForceString( oViolation.TowJobAssignedDriverNumber );
                String sAssignedTruckNumber = StringUtilities.ForceString( oViolation.TowJobAssignedTruckNumber );

                Logger.Trace( "[ViolationModel:IsViolationAssignedToDifferentDriver] sAssignedDriverNumber=" + sAssignedDriverNumber );
                Logger.Trace( "[ViolationModel:IsViolationAssignedToDifferentDriver] sAssignedTruckNumber=" + sAssignedTruckNumber );

                // String.Equals here is ordinal and case-sensitive, with no trimming, so "12" and
                // "12 " count as different numbers.
                if( ( sDriverNumber.Length > 0 )
                    && ( sTruckNumber.Length > 0 )
                    && ( sAssignedDriverNumber.Length > 0 )
                    && ( sAssignedTruckNumber.Length > 0 )
                    && ( sDriverNumber.Equals( sAssignedDriverNumber ) == false )
                    && ( sTruckNumber.Equals( sAssignedTruckNumber ) == false ) )
                {
                    bAssignedToDifferentDriver = true;
                }
            }

            Logger.Trace( "[ViolationModel:IsViolationAssignedToDifferentDriver] bAssignedToDifferentDriver=" + bAssignedToDifferentDriver.ToString() );

            return bAssignedToDifferentDriver;
        }

        /// <summary>
        /// Creates the violation on the device first and asks the host for it later. The
        /// placeholder with a fresh offline ID and ViolationID 0 is inserted locally, and only
        /// after that insert succeeds is a ViolationCreatedOutboxMessage queued. Success is true
        /// only when the insert worked and the outbox model was resolved. A failed insert sets
        /// ErrorMessage for the screen, and an exception is logged and leaves the result as
        /// constructed.
        /// </summary>
        public async Task<ExecuteResult> CreateViolation( string sVehicleYear,
                                                           string sVehicleColor,
                                                           string sVehicleMake,
                                                           string sVehicleModel,
                                                           string sLicensePlate,
                                                           string sLicenceState,
                                                           string sVIN,
                                                           long lViolationTypeID,
														   string sViolationTypeDescription,
                                                           string sSpace,
                                                           bool bIsTowNow,
                                                           bool isTagged,
                                                           string sDriverNotes )
        {
            ExecuteResult oResult = new ExecuteResult();

            Logger.Trace( "[ViolationModel:CreateViolation]" );

            try
            {
                var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if( oViolationDataModel != null )
                {
                    // CreateOfflineViolation reads company, lot and patrol job from configuration,
                    // and the message below copies those values from this same record, so the
                    // local row and the queued request agree.
                    Violation oOfflineViolation = await CreateOfflineViolation( sVehicleYear, sVehicleColor, sVehicleMake, sVehicleModel, sLicensePlate, sLicenceState, sVIN, lViolationTypeID, sViolationTypeDescription, sSpace, bIsTowNow, isTagged, sDriverNotes );

                    Logger.Trace( "[ViolationModel:CreateViolation] Insert the Offline Violation" );

                    var bInserted = await oViolationDataModel.InsertOfflineViolation( oOfflineViolation );

                    Logger.Trace( "[ViolationModel:CreateViolation] bInserted=" + bInserted.ToString() );

                    // Nothing is queued unless the local insert succeeded, so the outbox never
                    // holds a creation without its local placeholder.
                    if( bInserted == true )
                    {
                        // Add to Outbox
                        ViolationCreatedOutboxMessage oRequestPayload = new ViolationCreatedOutboxMessage();
                        oRequestPayload.companyID = oOfflineViolation.CompanyID;
                        oRequestPayload.companyLotID = oOfflineViolation.CompanyLotID;
                        oRequestPayload.patrolJobID = oOfflineViolation.PatrolJobID;
                        // The session ID is read when the message is queued, not when it is sent,
                        // so a message sent later still carries the session it was created in.
                        oRequestPayload.sessionID = await GetConfigurationValue<long>( "SessionID" );
                        oRequestPayload.violationID = null; // Outbox message can't reference a yet to be determined (server assigned) violationID
                        oRequestPayload.vehicleID = null; // Outbox message can't reference a yet to be determined (server assigned) vehicleID
                        // The host answer carries this token back as clientToken, and
                        // ViolationConverter stores it in HistoricalOfflineID. That is how
                        // UpdateSelectedViolation, the Dropbox renames and the abort path in
                        // OutboxViolationCreated find the offline record again.
                        oRequestPayload.clientToken = oOfflineViolation.OfflineID; // Will map back to the offline violation when we get a response
                        oRequestPayload.username = "";
                        // Null space and notes go to the host as empty strings, while the local
                        // record keeps the values exactly as passed.
                        oRequestPayload.space = sSpace ?? "";
                        oRequestPayload.isTowNow = bIsTowNow;
                        oRequestPayload.warningTaggedFlag = isTagged;
                        oRequestPayload.driverNotes = sDriverNotes ?? "";
                        oRequestPayload.vehicleYear = oOfflineViolation.VehicleYear;
                        oRequestPayload.vehicleColor = oOfflineViolation.VehicleColor;
                        oRequestPayload.vehicleMake = oOfflineViolation.VehicleMake;
                        oRequestPayload.vehicleModel = oOfflineViolation.VehicleModel;
                        oRequestPayload.license = oOfflineViolation.License;
                        oRequestPayload.licenseState = oOfflineViolation.LicenseState;
                        oRequestPayload.vin = oOfflineViolation.Vin;
                        oRequestPayload.violationTypeID = oOfflineViolation.ViolationTypeID;

                        // Uses the record's CreatedDate instead of a new clock reading, so the
                        // status time sent to the host equals the local creation time.
                        oRequestPayload.statusTime = oOfflineViolation.CreatedDate;

                        // Associate a ViolationOutboxContext with the message just in case we need to access ViolationID or other information in the breadcrumb
                        var oOutboxContext = new ViolationOutboxContext();
                        // Zero stands for no server ID yet. The context is serialized with the
                        // message and deserialized again when the message is sent.
                        oOutboxContext.ViolationID = 0;

                        var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if( oOutboxBackgroundModel != null )
                        {
                            // Success follows from the outbox model being resolved; this method
                            // does not use the value Add returns.
                            oOutboxBackgroundModel.Add( oRequestPayload, oOutboxContext );

                            oResult.Success = true;
                        }
                    }
                    else
                    {
                        // ERROR.  UI will pick up the fault.
                        oResult.ErrorMessage = "Could not save Violation.  Please try again";
                    }
                }
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:CreateViolation] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:CreateViolation] oResult=" + oResult?.ToString() );

            return oResult;
        }

        /// <summary>
        /// Records a new status locally and queues it for the host, stamping both with one
        /// DateTime.Now reading so the device and the host get the same time. The local update must
        /// succeed before anything is queued. After that the result becomes the Add result, so true
        /// means both the database write and the queuing worked. A null violation or an unresolved
        /// data model returns false.
        /// </summary>
        public async Task<bool> UpdateViolationStatus( Violation oViolation,
                                                        string sNewStatus,
                                                        string sDriverNotes )
        {
            bool bSuccess = false;

            if( oViolation != null )
            {
                // Save a local time of now
                DateTime dStatusTime = DateTime.Now;

                var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if( oViolationDataModel != null )
                {
                    bSuccess = await oViolationDataModel.UpdateViolationStatus( oViolation, sNewStatus, dStatusTime, sDriverNotes );
                    if( bSuccess == true )
                    {
                        // Send to host
                        ViolationStatusUpdateOutboxMessage oRequestPayload = new ViolationStatusUpdateOutboxMessage();
                        oRequestPayload.violationID = oViolation.ViolationID;
                        // The host message identifies the violation only by its server ID. A
                        // violation that still has ID 0 is therefore sent with 0.
                        oRequestPayload.sessionID = await GetConfigurationValue<long>( "SessionID" );
                        oRequestPayload.status = sNewStatus;
                        oRequestPayload.statusTime = dStatusTime;
                        oRequestPayload.driverNotes = sDriverNotes;

                        var oOutboxContext = new ViolationOutboxContext();
                        oOutboxContext.ViolationID = oViolation.ViolationID;

                        var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if( oOutboxBackgroundModel != null )
                        {
                            // Overwrites the database result, so the caller sees false when the
                            // local row changed but the message could not be queued.
                            bSuccess = oOutboxBackgroundModel.Add( oRequestPayload, oOutboxContext );
                        }
                    }
                }
            }

            Logger.Trace( "[ViolationModel:UpdateViolationStatus] bSuccess=" + bSuccess.ToString() );

            return bSuccess;
        }

        /// <summary>
        /// Allows tow job status changes only when three flags are all true: the session is a
        /// driver session (SessionCredentialsType equals Driver), IsTowable returns true, and
        /// IsHookedTowStatusWithDroppedFee returns false. All flags start false. Example: a driver
        /// session on a towable violation that is hooked with a dropped fee gives true, true,
        /// false, so the result is false.
        /// </summary>
        public async Task<bool> IsTowJobStatusUpdatable( Violation oViolation )
        {
            bool bUpdatable = false;

            bool isDriverSession = false;
            bool isTowable = false;
            bool isNotHookedWithDroppedFee = false;

            var sessionCredentialsType = await GetConfigurationValue<int>( "SessionCredentialsType" );
            if( sessionCredentialsType == (int)Core.Models.Session.SessionCredentialsType.Driver )
            {
                isDriverSession = true;

                // Towability is evaluated only in a driver session; in any other session isTowable
                // stays false, whatever the violation says.
                if( oViolation != null && oViolation.IsTowable() == true )
                {
                    isTowable = true;
                }
            }

            // Evaluated for any non-null violation regardless of session, but it affects the
            // result only together with the other two flags.
            if( oViolation != null )
            {
                isNotHookedWithDroppedFee = ( !oViolation.IsHookedTowStatusWithDroppedFee() );
            }

            bUpdatable = ( isDriverSession && isTowable && isNotHookedWithDroppedFee );

            Logger.Trace( $"[ViolationModel:IsTowJobStatusUpdatable] isDriverSession={isDriverSession}, isTowable={isTowable}, isNotHookedWithDroppedFee={isNotHookedWithDroppedFee}" );
            Logger.Trace( $"[ViolationModel:IsTowJobStatusUpdatable] bUpdatable={bUpdatable}" );

            return bUpdatable;
        }

        /// <summary>
        /// Applies a first tow job status locally and queues a
        /// ViolationTowJobStatusUpdateOutboxMessage without towJobID, which
        /// OutboxViolationTowJobStatusUpdate reads as the first tow job. The dropped fee is kept
        /// only for HOOKED, in both the database call and the message. The lot ID goes to the host
        /// only for DROPPED. Example: DROPPED with a fee and lot 44 sends a null fee and lot 44,
        /// while HOOKED sends the fee and a null lot.
        /// </summary>
        public async Task<bool> UpdateTowJobStatus( Violation oViolation,
                                                     long lStatusID,
                                                     string sBootID,
                                                     string sDroppedFee,
                                                     long? lLotID,
                                                     string sTicketNumber,
                                                     string sDriverNotes )
        {
            bool bSuccess = false;

            if( oViolation != null )
            {
                // Save a local time of now
                DateTime dStatusTime = DateTime.Now;

                var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if( oViolationDataModel != null )
                {
                    // The local row is written before queuing. If this write fails, nothing is
                    // sent and the method returns false.
                    bSuccess = await oViolationDataModel.UpdateViolationTowJobStatus( oViolation, lStatusID, dStatusTime, sBootID, ( lStatusID == (long)JobStatusEnum.HOOKED ) ? sDroppedFee : null, lLotID, sTicketNumber, sDriverNotes );
                    if( bSuccess == true )
                    {
                        // Send to host
                        ViolationTowJobStatusUpdateOutboxMessage oRequestPayload = new ViolationTowJobStatusUpdateOutboxMessage();
                        oRequestPayload.violationID = oViolation.ViolationID;
                        oRequestPayload.sessionID = await GetConfigurationValue<long>( "SessionID" );
                        oRequestPayload.towJobStatusID = lStatusID;
                        oRequestPayload.towJobStatusTime = dStatusTime;
                        oRequestPayload.towJobBootID = sBootID;
                        oRequestPayload.towJobDroppedFee = ( lStatusID == (long)JobStatusEnum.HOOKED ) ? sDroppedFee : null;
                        oRequestPayload.towJobLotID = ( lStatusID == (long)JobStatusEnum.DROPPED ) ? lLotID : null;
                        oRequestPayload.towJobTicketNumber = sTicketNumber;
                        oRequestPayload.DriverNotes = sDriverNotes;

                        var oOutboxContext = new ViolationOutboxContext();
                        // Stored beside the message so that OutboxViolationTowJobStatusUpdate can
                        // reload this violation by ID when the host answers.
                        oOutboxContext.ViolationID = oViolation.ViolationID;

                        var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if( oOutboxBackgroundModel != null )
                        {
                            bSuccess = oOutboxBackgroundModel.Add( oRequestPayload, oOutboxContext );
                        }
                    }
                }
            }

            Logger.Trace( "[ViolationModel:UpdateTowJobStatus] bSuccess=" + bSuccess.ToString() );

            return bSuccess;
        }

        /// <summary>
        /// Same flow as UpdateTowJobStatus, but for the second tow job. The local second-status
        /// columns are updated first. The message is then queued with towJobID set to
        /// TowJobSecondJobID, which is how OutboxViolationTowJobStatusUpdate routes the host's
        /// answer to the second-status columns. The fee goes out as towJobUnbootedFee only for
        /// HOOKED, and no lot ID is sent.
        /// </summary>
        public async Task<bool> UpdateTowJobSecondStatus( Violation violation,
                                                           long statusID,
                                                           string bootID,
                                                           string bootingFee,
                                                           string ticketNumber,
                                                           string driverNotes )
        {
            bool success = false;
            
            if( violation != null )
            {
                // Save a local time of now
                DateTime statusTime = DateTime.Now;

                var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if( oViolationDataModel != null )
                {
                    // bootingFee reaches the database exactly as passed; only the outgoing message
                    // applies the HOOKED rule to it.
                    success = await oViolationDataModel.UpdateViolationTowJobSecondStatus( violation, statusID, statusTime, bootID, bootingFee, ticketNumber, driverNotes );
                    if( success == true )
                    {
                        // Send to host
                        ViolationTowJobStatusUpdateOutboxMessage oRequestPayload = new ViolationTowJobStatusUpdateOutboxMessage();
                        // This field is what tells the handler which tow job a status message
                        // belongs to. With it null, the handler updates the first tow job's
                        // columns instead.
                        oRequestPayload.towJobID = violation.TowJobSecondJobID;
                        oRequestPayload.violationID = violation.ViolationID;
                        oRequestPayload.sessionID = await GetConfigurationValue<long>( "SessionID" );
                        oRequestPayload.towJobStatusID = statusID;
                        oRequestPayload.towJobStatusTime = statusTime;
                        oRequestPayload.towJobBootID = bootID;
                        oRequestPayload.towJobUnbootedFee = ( statusID == (long)JobStatusEnum.HOOKED ) ? bootingFee : null;
                        oRequestPayload.towJobTicketNumber = ticketNumber;
                        oRequestPayload.DriverNotes = driverNotes;

                        var oOutboxContext = new ViolationOutboxContext();
                        oOutboxContext.ViolationID = violation.ViolationID;

                        var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if( oOutboxBackgroundModel != null )
                        {
                            success = oOutboxBackgroundModel.Add( oRequestPayload, oOutboxContext );
                        }
                    }
                }
            }

            Logger.Trace( $"[ViolationModel:UpdateTowJobSecondStatus] success={success}" );

            return success;
        }

        /// <summary>
        /// Saves the edited vehicle, VIN, license, case number, space and tagged flag to the local
        /// row, then queues a ViolationDetailUpdateOutboxMessage with the same values. Success
        /// becomes true only when both the local update and Add succeed. A null violation,
        /// unresolved models or a failed update return a result whose Success was never set.
        /// </summary>
        public async Task<ExecuteResult> UpdateViolationDetail( Violation oViolation,
                                                                 string sVehicleYear,
                                                                 string sVehicleColor,
                                                                 string sVehicleMake,
                                                                 string sVehicleModel,
                                                                 string sVIN,
                                                                 string sLicensePlate,
                                                                 string sLicenseState,
                                                                 string sCaseNumber,
                                                                 string sSpaceLandmark,
                                                                 bool isTagged )
        {
            ExecuteResult oResult = new ExecuteResult();

            if( oViolation != null )
            {
                // No network activity.  We'll queue it up to save as local device
                var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if( oViolationDataModel != null )
                {
                    bool bSuccess = await oViolationDataModel.UpdateViolationDetail( oViolation, sVehicleYear, sVehicleColor, sVehicleMake, sVehicleModel,
                                                                                      sVIN, sLicensePlate, sLicenseState, sCaseNumber, sSpaceLandmark, isTagged );
                    if( bSuccess == true )
                    {
                        // Send to host
                        ViolationDetailUpdateOutboxMessage oRequestPayload = new ViolationDetailUpdateOutboxMessage();
                        oRequestPayload.violationID = oViolation.ViolationID;
                        oRequestPayload.vehicleYear = sVehicleYear;
                        oRequestPayload.vehicleColor = sVehicleColor;
                        oRequestPayload.vehicleMake = sVehicleMake;
                        oRequestPayload.vehicleModel = sVehicleModel;
                        oRequestPayload.vin = sVIN;
                        oRequestPayload.license = sLicensePlate;
                        oRequestPayload.licenseState = sLicenseState;
                        oRequestPayload.caseNumber = sCaseNumber;
                        oRequestPayload.space = sSpaceLandmark;
                        oRequestPayload.warningTaggedFlag = isTagged;

                        // Placeholders not being updated
                        oRequestPayload.isTowNow = oViolation.IsTowNow;
                        oRequestPayload.driverNotes = oViolation.DriverNotes;

                        var oOutboxContext = new ViolationOutboxContext();
                        oOutboxContext.ViolationID = oViolation.ViolationID;

                        var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if( oOutboxBackgroundModel != null )
                        {
                            oResult.Success = oOutboxBackgroundModel.Add( oRequestPayload, oOutboxContext );
                        }
                    }
                }
            }

            Logger.Trace( "[ViolationModel:SaveDocumentReference] oResult=" + oResult?.ToString() );

            return oResult;
        }

        /// <summary>
        /// Queues a document reference for the host without touching the local database. Both
        /// sSource and sPath must be non-null; otherwise nothing is queued and false is returned.
        /// Description, label and path go through ForceString before they are stored in the
        /// message. The caller supplies the session ID, where the other queueing methods read
        /// SessionID from configuration.
        /// </summary>
        public async Task<bool> SaveDocumentReference( string sSource, 
                                                        string sPath,
                                                        long lViolationID,
                                                        long lSessionID,
                                                        string sDescription,
                                                        string sLabel )
        {
            bool bSuccess = false;

            if( ( sSource != null ) && ( sPath != null ) )
            {
                ViolationSaveDocumentReferenceOutboxMessage oRequestPayload = new ViolationSaveDocumentReferenceOutboxMessage();
                oRequestPayload.description = StringUtilities.ForceString( sDescription );
                oRequestPayload.label = StringUtilities.ForceString( sLabel );
                oRequestPayload.location = 1;
                oRequestPayload.path = StringUtilities.ForceString( sPath );
                oRequestPayload.sessionID = lSessionID;
                oRequestPayload.violationID = lViolationID;

                var oOutboxContext = new ViolationOutboxContext();
                // The context keeps the violation ID beside the message, as for every other
                // violation message.
                oOutboxContext.ViolationID = lViolationID;

                var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                if( oOutboxBackgroundModel != null )
                {
                    bSuccess = oOutboxBackgroundModel.Add( oRequestPayload, oOutboxContext );
                }
            }

            Logger.Trace( "[ViolationModel:SaveDocumentReference] bSuccess=" + bSuccess.ToString() );

            return bSuccess;
        }

        /// <summary>
        /// Uses the currently selected violation as resolved by GetViolation; with no match the
        /// overload returns false.
        /// </summary>
        public async Task<bool> UpdateLastApprovedSignatureDateTime()
        {
            var oViolation = await GetViolation();

            return await UpdateLastApprovedSignatureDateTime( oViolation );
        }

        /// <summary>
        /// Updates only the local database through UpdateLastApprovedSignatureDateTime, keyed by
        /// ViolationID; nothing is queued for the host.
        /// </summary>
        public async Task<bool> UpdateLastApprovedSignatureDateTime( Violation oViolation )
        {
            bool bSuccess = false;

            if( oViolation != null )
            {
                // No network activity.  We'll queue it up to save as local device
                var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if( oViolationDataModel != null )
                {
                    bSuccess = await oViolationDataModel.UpdateLastApprovedSignatureDateTime( oViolation.ViolationID );
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Pinning is local only. The flag is stored for the ViolationID and never sent to the
        /// host, and ViolationConverter sets IsPinned to false on every host record.
        /// GetProximityViolations sorts pinned rows right after Tow Now rows.
        /// </summary>
        public async Task<bool> UpdatePinned( Violation oViolation, bool isPinned )
        {
            bool bSuccess = false;

            if( oViolation != null )
            {
                // No network activity.  We'll queue it up to save as local device
                var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if( oViolationDataModel != null )
                {
                    bSuccess = await oViolationDataModel.UpdatePinned( oViolation.ViolationID, isPinned );
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Stores the validation time locally, then queues a ViolationValidateOutboxMessage with
        /// that same time and the configured session ID. The result is false if the local update
        /// fails, and otherwise the value Add returned.
        /// </summary>
        public async Task<bool> MarkValidated( Violation oViolation, DateTime validationTime )
        {
            bool bSuccess = false;

            Logger.Trace( "[ViolationModel:MarkValidated]" );

            if( oViolation != null )
            {
                // No network activity.  We'll queue it up to save as local device
                var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if( oViolationDataModel != null )
                {
                    bSuccess = await oViolationDataModel.UpdateValidation( oViolation.ViolationID, validationTime );
                    if( bSuccess == true )
                    {
                        // Send to host
                        ViolationValidateOutboxMessage oRequestPayload = new ViolationValidateOutboxMessage();
                        oRequestPayload.ViolationID = oViolation.ViolationID;
                        oRequestPayload.SessionID = await GetConfigurationValue<long>( "SessionID" );
                        oRequestPayload.ValidationTime = validationTime;

                        var oOutboxContext = new ViolationOutboxContext();
                        oOutboxContext.ViolationID = oViolation.ViolationID;

                        var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if( oOutboxBackgroundModel != null )
                        {
                            bSuccess = oOutboxBackgroundModel.Add( oRequestPayload, oOutboxContext );
                        }
                    }
                }
            }

            Logger.Trace( "[ViolationModel:MarkValidated] bSuccess=" + bSuccess.ToString() );

            return bSuccess;
        }

        /// <summary>
        /// Asks the host for a fresh copy of one violation. The ID is first noted in the shared
        /// recent-updates list, then a ViolationUpdatedOutboxMessage holding only the ID is queued.
        /// OutboxViolationUpdated later fetches and applies the record. Returns true once the
        /// message is handed to the outbox, without looking at Add's result. Any exception is
        /// logged and gives false.
        /// </summary>
        public async Task<bool> EnqueueViolationUpdated( long lViolationID )
        {
            bool bHandled = false;

            try
            {
                Logger.Trace( "[ViolationModel:EnqueueViolationUpdated] lViolationID="+lViolationID.ToString() );

                // Runs before the data model check, so the ID is recorded even when nothing gets
                // queued.
                m_oRecentUpdated.RecentlyUpdated( lViolationID );

                Logger.Trace( "[ViolationModel:EnqueueViolationUpdated] Added to Recent List" );

                // The data model is resolved here only as a precondition; the message is built
                // without it.
                var oViolationModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if( oViolationModel != null )
                {
                    Logger.Trace( "[ViolationModel:EnqueueViolationUpdated] Request the Violation" );

                    // Send to host
                    ViolationUpdatedOutboxMessage oRequestPayload = new ViolationUpdatedOutboxMessage();
                    oRequestPayload.ID = lViolationID;

                    var oOutboxContext = new ViolationOutboxContext();
                    oOutboxContext.ViolationID = lViolationID;

                    var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                    if( oOutboxBackgroundModel != null )
                    {
                        oOutboxBackgroundModel.Add( oRequestPayload, oOutboxContext );

                        bHandled = true;
                    }
                }
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:EnqueueViolationUpdated] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:EnqueueViolationUpdated] bHandled=" + bHandled.ToString() );

            return bHandled;
        }

        /// <summary>
        /// Offline IDs are "G" followed by the 32 hex digits of a new GUID in format N, without
        /// hyphens: 33 characters, freshly generated on each call.
        /// </summary>
        protected string GenerateOfflineID()
        {
            return "G"+Guid.NewGuid().ToString( "N" );
        }

        /// <summary>
        /// Builds, but does not store, the placeholder record that CreateViolation inserts.
        /// Company, lot and patrol job come from the CompanyID, PPCompanyLotID and PPPatrolJobID
        /// configuration values, and status starts as NEW. One DateTime.Now reading is used for
        /// both CreatedDate and StatusTime. ViolationID is 0 and HistoricalOfflineID is empty until
        /// the host record replaces the placeholder.
        /// </summary>
        protected async Task<Violation> CreateOfflineViolation( string sVehicleYear,
                                                                 string sVehicleColor,
                                                                 string sVehicleMake,
                                                                 string sVehicleModel,
                                                                 string sLicensePlate,
                                                                 string sLicenceState,
                                                                 string sVIN,
                                                                 long lViolationTypeID,
                                                                 string sViolationTypeDescription,
                                                                 string sSpace,
                                                                 bool bIsTowNow,
                                                                 bool isTagged,
                                                                 string sDriverNotes )
        {
            // Create an Offline place holder in the database
            Violation oViolation = new Violation();

            var dNow = DateTime.Now;
            oViolation.CompanyID = await GetConfigurationValue<long>( "CompanyID" );
            oViolation.CompanyLotID = await GetConfigurationValue<long>( "PPCompanyLotID" );
            oViolation.PatrolJobID = await GetConfigurationValue<long>( "PPPatrolJobID" );
            oViolation.CreatedDate = dNow;
            oViolation.Status = "NEW";
            oViolation.StatusTime = dNow;
            // Zero marks a record with no server ID; GetViolation relies on this to fall back to
            // the offline ID.
            oViolation.ViolationID = 0;
            oViolation.OfflineID = GenerateOfflineID();
            oViolation.HistoricalOfflineID = "";
            oViolation.VehicleYear = sVehicleYear;
            oViolation.VehicleColor = sVehicleColor;
            oViolation.VehicleMake = sVehicleMake;
            oViolation.VehicleModel = sVehicleModel;
            // Called after year, color, make and model are assigned, so it works from the values
            // just set.
            oViolation.VehicleDescription = oViolation.GenerateVehicleDescription();
            oViolation.License = sLicensePlate;
            oViolation.LicenseState = sLicenceState;
            oViolation.Vin = sVIN;
            oViolation.ViolationTypeID = lViolationTypeID;
            oViolation.ViolationDescription = sViolationTypeDescription;
            oViolation.Space = sSpace;
            oViolation.IsTowNow = bIsTowNow;
            oViolation.WarningTaggedFlag = isTagged;
            oViolation.DriverNotes = sDriverNotes;

            Logger.Trace( "[ViolationModel:CreateOfflineViolation] oViolation=" + oViolation?.ToString() );

            return oViolation;
        }

        /// <summary>
        /// Removes the Dropbox files stored under an offline ID and returns the count the Dropbox
        /// model reports. A null, empty or whitespace ID, or an unresolved Dropbox model, returns
        /// 0. The work is synchronous and is wrapped in Task.FromResult to fit the async signature.
        /// </summary>
        public async Task<int> DeleteFilesForOfflineViolation( string offlineID )
        {
            int iDeletedCount = 0;

            Logger.Trace( "[ViolationModel:DeleteFilesForOfflineViolation]" );

            if( String.IsNullOrWhiteSpace( offlineID ) == false )
            {
                // Dropbox Files
                var oDropboxBackgroundModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                if( oDropboxBackgroundModel != null )
                {
                    Logger.Trace( "[ViolationModel:DeleteFilesForOfflineViolation] Delete Dropbox Files" );

                    iDeletedCount = oDropboxBackgroundModel.DeleteFilesForOfflineViolation( offlineID );
                }
            }

            Logger.Trace( $"[ViolationModel:DeleteFilesForOfflineViolation] iDeletedCount={iDeletedCount}" );

            return await Task.FromResult( iDeletedCount );
        }

        /// <summary>
        /// Passes the violation's HistoricalOfflineID and server ID. A null violation passes null
        /// and 0, which the overload's guard turns into a count of 0.
        /// </summary>
        public async Task<int> RenameFilesForOfflineViolation( Violation oViolation )
        {
            return await RenameFilesForOfflineViolation( oViolation?.HistoricalOfflineID, oViolation?.ViolationID ?? 0 );
        }

        /// <summary>
        /// Moves Dropbox files from an offline ID to a server ID and returns the number renamed. It
        /// needs both a non-blank offline ID and a non-zero server ID. For example, a host record
        /// never created on this device has an empty HistoricalOfflineID and renames nothing.
        /// </summary>
        public async Task<int> RenameFilesForOfflineViolation( string offlineId, long violationId )
        {
            int iRenamedCount = 0;

            Logger.Trace( $"[ViolationModel:RenameFilesForOfflineViolation] offlineId={offlineId}, violationId={violationId}" );
            if( ( String.IsNullOrWhiteSpace( offlineId ) == false ) && ( violationId != 0 ) )
            {
                // Dropbox Files
                var oDropboxBackgroundModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                if( oDropboxBackgroundModel != null )
                {
                    Logger.Trace( "[ViolationModel:RenameFilesForOfflineViolation] Rename Dropbox Files" );

                    iRenamedCount = oDropboxBackgroundModel.RenameFilesForOfflineViolation( offlineId, violationId );
                }
            }

            Logger.Trace( "[ViolationModel:RenameFilesForOfflineViolation] iRenamedCount=" + iRenamedCount.ToString() );

            return await Task.FromResult( iRenamedCount );
        }

        /// <summary>
        /// Works on the currently selected violation, which must already carry both a
        /// HistoricalOfflineID and a server ID for any file to move.
        /// </summary>
        public async Task RecoverFilesForOfflineViolation()
        {
            Violation oViolation = await GetViolation();

            await RecoverFilesForOfflineViolation( oViolation?.HistoricalOfflineID, oViolation?.ViolationID ?? 0 );
        }

        /// <summary>
        /// Once an offline violation has its server ID, renames its Dropbox files. Only if at least
        /// one file moved does it wake the uploader and refresh thumbnail URLs. Zero renamed files
        /// skips both steps, and a blank offline ID or a zero server ID is only logged.
        /// </summary>
        public async Task RecoverFilesForOfflineViolation( string offlineId, long violationId )
        {
            Logger.Trace( $"[ViolationModel:RecoverFilesForOfflineViolation] offlineId={offlineId}, violationId={violationId}" );

            if( ( String.IsNullOrWhiteSpace( offlineId ) == false ) && ( violationId != 0 ) )
            {
                // Rename offline violation images to their "permanent" folder / nomenclature
                int iRenameCount = await RenameFilesForOfflineViolation( offlineId, violationId );
                Logger.Trace( "[ViolationModel:RecoverFilesForOfflineViolation] iRenameCount=" + iRenameCount.ToString() );

                // Tickling and refreshing are skipped when nothing was renamed, so repeat calls
                // for the same violation do no extra Dropbox work.
                if( iRenameCount > 0 )
                {
                    var oDropboxBackgroundModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                    if( oDropboxBackgroundModel != null )
                    {
                        Logger.Trace( "[ViolationModel:RecoverFilesForOfflineViolation] Tickle" );

                        // Make sure the Tickle isn't Paused
                        oDropboxBackgroundModel.TickleUploader();

                        Logger.Trace( "[ViolationModel:RecoverFilesForOfflineViolation] Full Refresh" );

                        // This will persist the resolved ImageUrl in the database, even if the file just uploaded is still in process
                        await oDropboxBackgroundModel.RefreshThumbnailUrls();
                    }
                }
            }
            else
            {
                Logger.Trace( "[ViolationModel:RecoverFilesForOfflineViolation] No Violation" );
            }

            Logger.Trace( "[ViolationModel:RecoverFilesForOfflineViolation] Complete" );
        }

        /// <summary>
        /// Downloads the device configuration for one lot. Inside the success callback it stores
        /// the lot's violation types and violations in the local database, then renames the Dropbox
        /// files of violations that started offline. Violations and Opportunities are merged into
        /// one list, and either may be null, but ViolationTypes must be present because it is
        /// iterated without a check. Exceptions are logged, and the result is returned as it stood
        /// at that point.
        /// </summary>
        public async Task<ExecuteResult<ListDeviceConfigBySessionAndLotResponsePayload>> ExecuteListDeviceConfigBySessionAndLot( long lCompanyLotID )
        {
            var oResult = new ExecuteResult<ListDeviceConfigBySessionAndLotResponsePayload>();

            try
            {
                Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot]" );

                ListDeviceConfigBySessionAndLotRequestPayload oRequestPayload = new ListDeviceConfigBySessionAndLotRequestPayload();
                oRequestPayload.companyLotID = lCompanyLotID;
                // Read when the request is built; the lot comes from the caller, not from
                // PPCompanyLotID.
                oRequestPayload.SessionID = await GetConfigurationValue<long>( "SessionID" );

                var oServiceInvoker = new ServiceInvoker();

                // The lambda runs only when the host call succeeds; ServiceInvoker fills oResult
                // with the outcome of a failed call.
                oResult = await oServiceInvoker.InvokeWebServiceMethod<ListDeviceConfigBySessionAndLotRequest, ListDeviceConfigBySessionAndLotRequestPayload, ListDeviceConfigBySessionAndLotResponse, ListDeviceConfigBySessionAndLotResponsePayload, ListDeviceConfigBySessionAndLotService, ListDeviceConfigBySessionAndLotResponsePayload>
                    ( oRequestPayload, 
                      oResult,
                      async ( oResponsePayload, oExecuteResult ) => 
                      {
                          Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] Success" );
                          Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] oResponsePayload=" + StringUtilities.ForceString( oResponsePayload ) );

                          // ViolationTypes Build the collection from within the Ajax response.  Send to database as batch
                          List<ViolationType> oViolationTypes = new List<ViolationType>();
                          // Each type is stamped with the requested lot ID by
                          // ViolationTypeConverter, not with a lot ID from the payload.
                          foreach( ViolationTypeDataObject oViolationTypeDataObject in oResponsePayload.ViolationTypes )
                          {
                              oViolationTypes.Add( ViolationTypeConverter( oViolationTypeDataObject, lCompanyLotID ) );
                          }

                          Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] oViolationTypes=" + ( oViolationTypes != null ? String.Concat( oViolationTypes.Select( o => o.ToString() ) ) : "NULL!!!" ) );

                          var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                          if( oViolationDataModel != null )
                          {
                              oExecuteResult.Success = await oViolationDataModel.InsertViolationTypes( lCompanyLotID, oViolationTypes );
                          }

                          // Violations.  Build the collection from within the Ajax response.  Send to database as batch
                          List<Violation> oViolations = new List<Violation>();
                          // Violations and opportunities become the same Violation model and go to
                          // the database in one batch.
                          if( oResponsePayload.Violations != null )
                          {
                              foreach( ViolationDataObject oViolationDataObject in oResponsePayload.Violations )
                              {
                                  oViolations.Add( ViolationConverter( oViolationDataObject ) );
                              }
                          }
                          if( oResponsePayload.Opportunities != null )
                          {
                              foreach( ViolationDataObject oViolationDataObject in oResponsePayload.Opportunities )
                              {
                                  oViolations.Add( ViolationConverter( oViolationDataObject ) );
                              }
                          }

                          Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] oViolations=" + ( oViolations != null ? String.Concat( oViolations.Select( o => o.ToString() ) ) : "NULL!!!" ) );

                          if( oViolationDataModel != null )
                          {
                              oExecuteResult.Success = await oViolationDataModel.InsertViolations( lCompanyLotID, oViolations );
                          }

                          // Recover any pending Dropbox files with the new Violation IDs
                          var oDropboxBackgroundModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                          if( oDropboxBackgroundModel != null )
                          {
                              Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] Recover Dropbox Files" );

                              int iTotalViolations = 0;
                              int iTotalRenamed = 0;

                              // iTotalRenamed adds up the counts returned for each violation and
                              // is used only in the log.
                              foreach( Violation oViolation in oViolations )
                              {
                                  if( oViolation != null )
                                  {
                                      iTotalRenamed += oDropboxBackgroundModel.RenameFilesForOfflineViolation( oViolation.HistoricalOfflineID, oViolation.ViolationID );
                                      iTotalViolations++;
                                  }
                              }

                              Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] iTotalViolations=" + iTotalViolations.ToString() );
                              Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] iTotalRenamed=" + iTotalRenamed.ToString() );
                          }
                          Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] oExecuteResult.Success=" + oExecuteResult.Success.ToString() );
                      } );

                Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot] Invoke complete" );
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot] EXEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:ExecuteListDeviceConfigBySessionAndLot] oResult=" + oResult?.ToString() );

            return oResult;
        }

        /// <summary>
        /// Sends a violation creation request through ServiceInvoker. The callback marks Success
        /// when the host answers successfully. The returned ExecuteResult also carries the
        /// response, error code, Executed flag and transaction metadata that OutboxViolationCreated
        /// inspects. Exceptions are caught and logged, leaving the initial result.
        /// </summary>
        protected async Task<ExecuteResult<SaveResponsePayload>> ExecuteSave( SaveRequestPayload oRequestPayload )
        {
            var oResult = new ExecuteResult<SaveResponsePayload>();

            try
            {
                Logger.Trace( "[ViolationModel:ExecuteSave]" );

                var oServiceInvoker = new ServiceInvoker();

                oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveRequest, SaveRequestPayload, SaveResponse, SaveResponsePayload, SaveService, SaveResponsePayload>
                    ( oRequestPayload,
                      oResult,
                      async ( oResponsePayload, oExecuteResult ) =>
                      {
                          Logger.Trace( "[ViolationModel:ExecuteSave:Success] Success" );
                          Logger.Trace( "[ViolationModel:ExecuteSave:Success] oResponsePayload=" + StringUtilities.ForceString( oResponsePayload ) );

                          oExecuteResult.Success = true;
                      } );

                Logger.Trace( "[ViolationModel:ExecuteSave] Invoke complete" );
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:ExecuteSave] EXEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:ExecuteSave] oResult=" + oResult?.ToString() );

            return oResult;
        }

        /// <summary>
        /// SaveStatus wrapper used by OutboxViolationStatusUpdate. The callback only marks success,
        /// and a failure or exception returns the result with Success untouched.
        /// </summary>
        protected async Task<ExecuteResult<SaveStatusResponsePayload>> ExecuteSaveStatus( SaveStatusRequestPayload oRequestPayload )
        {
            var oResult = new ExecuteResult<SaveStatusResponsePayload>();

            try
            {
                Logger.Trace( "[ViolationModel:ExecuteSaveStatus]" );

                var oServiceInvoker = new ServiceInvoker();

                oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveStatusRequest, SaveStatusRequestPayload, SaveStatusResponse, SaveStatusResponsePayload, SaveStatusService, SaveStatusResponsePayload>
                    ( oRequestPayload,
                      oResult,
                      async ( oResponsePayload, oExecuteResult ) =>
                      {
                          Logger.Trace( "[ViolationModel:ExecuteSaveStatus:Success] Success" );
                          Logger.Trace( "[ViolationModel:ExecuteSaveStatus:Success] oResponsePayload=" + StringUtilities.ForceString( oResponsePayload ) );

                          oExecuteResult.Success = true;
                      } );

                Logger.Trace( "[ViolationModel:ExecuteSaveStatus] Invoke complete" );
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:ExecuteSaveStatus] EXEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:ExecuteSaveStatus] oResult=" + oResult?.ToString() );

            return oResult;
        }

        /// <summary>
        /// Fetches one violation by ID. OutboxViolationUpdated passes its queued
        /// ViolationUpdatedOutboxMessage here directly as the request payload and reads
        /// Result.Violations from the answer.
        /// </summary>
        protected async Task<ExecuteResult<GetViolationByIDResponsePayload>> ExecuteGetViolationByID( GetViolationByIDRequestPayload oRequestPayload )
        {
            var oResult = new ExecuteResult<GetViolationByIDResponsePayload>();

            try
            {
                Logger.Trace( "[ViolationModel:ExecuteGetViolationByID]" );

                var oServiceInvoker = new ServiceInvoker();

                oResult = await oServiceInvoker.InvokeWebServiceMethod<GetViolationByIDRequest, GetViolationByIDRequestPayload, GetViolationByIDResponse, GetViolationByIDResponsePayload, GetViolationByIDService, GetViolationByIDResponsePayload>
                    ( oRequestPayload,
                      oResult,
                      async ( oResponsePayload, oExecuteResult ) =>
                      {
                          Logger.Trace( "[ViolationModel:ExecuteGetViolationByID:Success] Success" );
                          Logger.Trace( "[ViolationModel:ExecuteGetViolationByID:Success] oResponsePayload=" + StringUtilities.ForceString( oResponsePayload ) );

                          oExecuteResult.Success = true;
                      } );

                Logger.Trace( "[ViolationModel:ExecuteGetViolationByID] Invoke complete" );
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:ExecuteGetViolationByID] EXEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:ExecuteGetViolationByID] oResult=" + oResult?.ToString() );

            return oResult;
        }

        /// <summary>
        /// Sends a tow job status change. OutboxViolationTowJobStatusUpdate reads the host's
        /// reported status from Result.Status even when Success is false.
        /// </summary>
        protected async Task<ExecuteResult<HandleTowJobStatusResponsePayload>> ExecuteHandleTowJobStatus( HandleTowJobStatusRequestPayload oRequestPayload )
        {
            var oResult = new ExecuteResult<HandleTowJobStatusResponsePayload>();

            try
            {
                Logger.Trace( "[ViolationModel:ExecuteHandleTowJobStatus]" );

                var oServiceInvoker = new ServiceInvoker();

                oResult = await oServiceInvoker.InvokeWebServiceMethod<HandleTowJobStatusRequest, HandleTowJobStatusRequestPayload, HandleTowJobStatusResponse, HandleTowJobStatusResponsePayload, HandleTowJobStatusService, HandleTowJobStatusResponsePayload>
                    ( oRequestPayload,
                      oResult,
                      async ( oResponsePayload, oExecuteResult ) =>
                      {
                          Logger.Trace( "[ViolationModel:ExecuteHandleTowJobStatus:Success] Success" );

                          oExecuteResult.Success = true;
                      } );

                Logger.Trace( "[ViolationModel:ExecuteHandleTowJobStatus] Invoke complete" );
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:ExecuteHandleTowJobStatus] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:ExecuteHandleTowJobStatus] oResult=" + oResult?.ToString() );

            return oResult;
        }

        /// <summary>
        /// Wraps the host update used for detail edits. The success callback sets Success on the
        /// local oResult, and the invoker's return value is then assigned to oResult, which is what
        /// the caller receives.
        /// </summary>
        protected async Task<ExecuteResult<UpdateResponsePayload>> ExecuteUpdate( UpdateRequestPayload oRequestPayload )
        {
            var oResult = new ExecuteResult<UpdateResponsePayload>();

            try
            {
                Logger.Trace( "[ViolationModel:ExecuteUpdate]" );

                var oServiceInvoker = new ServiceInvoker();

                var oExecuteResult = await oServiceInvoker.InvokeWebServiceMethod<UpdateRequest, UpdateRequestPayload, UpdateResponse, UpdateResponsePayload, UpdateService, UpdateResponsePayload>
                    ( oRequestPayload,
                      oResult,
                      async ( oResponsePayload, oExecuteResult1 ) =>
                      {
                          Logger.Trace( "[ViolationModel:ExecuteUpdate:Success] Success" );

                          oResult.Success = true;
                      } );

                oResult = oExecuteResult;

                Logger.Trace( "[ViolationModel:ExecuteUpdate] Invoke complete" );
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:ExecuteUpdate] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:ExecuteUpdate] oResult=" + oResult?.ToString() );

            return oResult;
        }

        /// <summary>
        /// Document reference wrapper. On failure, OutboxViolationSaveDocumentReference checks the
        /// error message text for a duplicate.
        /// </summary>
        protected async Task<ExecuteResult<SaveDocumentReferenceResponsePayload>> ExecuteSaveDocumentReference( SaveDocumentReferenceRequestPayload oRequestPayload )
        {
            var oResult = new ExecuteResult<SaveDocumentReferenceResponsePayload>();

            try
            {
                Logger.Trace( "[ViolationModel:ExecuteSaveDocumentReference]" );

                var oServiceInvoker = new ServiceInvoker();

                oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveDocumentReferenceRequest, SaveDocumentReferenceRequestPayload, SaveDocumentReferenceResponse, SaveDocumentReferenceResponsePayload, SaveDocumentReferenceService, SaveDocumentReferenceResponsePayload>
                    ( oRequestPayload,
                      oResult,
                      async ( oResponsePayload, oExecuteResult ) =>
                      {
                          Logger.Trace( "[ViolationModel:ExecuteSaveDocumentReference:Success] Success" );

                          oExecuteResult.Success = true;
                      } );

                Logger.Trace( "[ViolationModel:ExecuteSaveDocumentReference] Invoke complete" );
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:ExecuteSaveDocumentReference] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:ExecuteSaveDocumentReference] oResult=" + oResult?.ToString() );

            return oResult;
        }

        /// <summary>
        /// Validation wrapper, laid out like ExecuteUpdate: the invoker's return value replaces
        /// oResult after the call.
        /// </summary>
        protected async Task<ExecuteResult<ValidateResponsePayload>> ExecuteValidate( ValidateRequestPayload oRequestPayload )
        {
            var oResult = new ExecuteResult<ValidateResponsePayload>();

            try
            {
                Logger.Trace( "[ViolationModel:ExecuteValidate]" );

                var oServiceInvoker = new ServiceInvoker();

                var oExecuteResult = await oServiceInvoker.InvokeWebServiceMethod<ValidateRequest, ValidateRequestPayload, ValidateResponse, ValidateResponsePayload, ValidateService, ValidateResponsePayload>
                    ( oRequestPayload,
                      oResult,
                      async ( oResponsePayload, oExecuteResult1 ) =>
                      {
                          Logger.Trace( "[ViolationModel:ExecuteValidate:Success] Success" );

                          oResult.Success = true;
                      } );

                oResult = oExecuteResult;

                Logger.Trace( "[ViolationModel:ExecuteValidate] Invoke complete" );
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:ExecuteValidate] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:ExecuteValidate] oResult=" + oResult?.ToString() );

            return oResult;
        }

        /// <summary>
        /// Resolves the current selection. A non-zero PPViolationID is looked up by server ID. Zero
        /// falls back to PPOfflineID, which is the state SetSelectedViolation leaves for a
        /// violation still waiting on the host. Returns null when the lookup finds nothing.
        /// </summary>
        public async Task<Violation> GetViolation()
        {
            Violation oViolation = null;

            long lViolationID = await GetConfigurationValue<long>( "PPViolationID" );
            if( lViolationID != 0 )
            {
                Logger.Trace( "[ViolationModel:GetViolation] ViolationID=" + lViolationID.ToString() );

                oViolation = await GetViolation( lViolationID );
            }
            else
            {
                String sOfflineID = await GetConfigurationValue<String>( "PPOfflineID" );

                Logger.Trace( "[ViolationModel:GetViolation] sOfflineID=" + sOfflineID );

                oViolation = await GetViolation( sOfflineID );
            }

            return oViolation;
        }

        /// <summary>
        /// Returns null when the data model cannot be resolved or no row has that ID.
        /// </summary>
        public async Task<Violation> GetViolation( long lViolationID )
        {
            Logger.Trace( "[ViolationModel:GetViolation] lViolationID=" + lViolationID.ToString() );

            Violation oViolation = null;

            var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if( oViolationDataModel != null )
            {
                oViolation = await oViolationDataModel.QueryViolationByViolationID( lViolationID );
            }

            Logger.Trace( "[ViolationModel:GetViolation] oViolation=" + StringUtilities.ForceString( oViolation, "NULL!!" ) );

            return oViolation;
        }

        /// <summary>
        /// Looks up a not-yet-synced violation by its offline ID; protected, and reached through
        /// GetViolation().
        /// </summary>
        protected async Task<Violation> GetViolation( String sOfflineID )
        {
            Logger.Trace( "[ViolationModel:GetViolation:2] sOfflineID=" + sOfflineID + "" );

            Violation oViolation = null;

            var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if( oViolationDataModel != null )
            {
                oViolation = await oViolationDataModel.QueryViolationByOfflineID( sOfflineID );
            }

            Logger.Trace( "[ViolationModel:GetViolation:2] oViolation=" + StringUtilities.ForceString( oViolation, "NULL!!" ) );

            return oViolation;
        }

        /// <summary>
        /// Builds the proximity list for the lot stored in PPCompanyLotID, using the saved sort
        /// order.
        /// </summary>
        public async Task<List<ProximityViolation>> GetProximityViolations( IGeolocationPosition currentPosition )
        {
            Logger.Trace( "[ViolationModel:GetProximityViolations:2]" );

            long lCompanyLotID = await GetConfigurationValue<long>( "PPCompanyLotID" );

            var violationSortOrder = await GetViolationListSortOrder();

            return await GetProximityViolations( lCompanyLotID, violationSortOrder, currentPosition );
        }

        /// <summary>
        /// Runs the time-gated cleanup of soft-deleted violations, loads the lot's violations,
        /// wraps each with its distance from currentPosition, and sorts them. Every order puts Tow
        /// Now first and pinned next. The Ready orders then put status READY (compared
        /// case-insensitively) ahead of the rest and sort by distance; the Created orders sort by
        /// CreatedDate. Example: A is tow-now at 300 m, B is pinned and READY at 50 m, C is READY
        /// at 10 m; ReadyDistanceAscending yields A, B, C.
        /// </summary>
        protected async Task<List<ProximityViolation>> GetProximityViolations( long companyLotID, 
                                                                                ViolationSortOrder violationSortOrder, 
                                                                                IGeolocationPosition currentPosition )
        {
            Logger.Trace( $"[ViolationModel:GetProximityViolations] companyLotID={companyLotID}, violationSortOrder={violationSortOrder}" );

            List<Violation> violations = null;
            // Returned as is when the lot has no violations, so callers get an empty list rather
            // than null.
            List<ProximityViolation> proximityViolations = new List<ProximityViolation>();

            // Clean up any IsDeleted Violations
            await CheckForIsDeletedViolations();

            var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if( oViolationDataModel != null )
            {
                violations = await oViolationDataModel.QueryViolationsByLot( companyLotID );
            }

            Logger.Trace( $"[ViolationModel:GetProximityViolations] violations.Count={violations?.Count}" );

            if( ( violations != null ) && ( violations.Count > 0 ) )
            {
                foreach( Violation oViolation in violations.OrEmptyIfNull() )
                {
                    // The distance is computed once here from the position passed in; the sort
                    // works on these stored values.
                    proximityViolations.Add( new ProximityViolation( oViolation, currentPosition ) );
                }

                Logger.Trace( $"[ViolationModel:GetProximityViolations] proximityViolations.Count={proximityViolations?.Count}" );

                // The default label shares the CreatedAscending branch, so any enum value not
                // listed sorts the same way.
                switch( violationSortOrder )
                {
                    case ViolationSortOrder.ReadyDistanceAscending:
                        proximityViolations = proximityViolations.OrderByDescending( pv => pv.Violation.IsTowNow ).ThenByDescending( pv => pv.Violation.IsPinned ).ThenByDescending( pv => ( pv.Violation.Status.Equals( "READY", StringComparison.InvariantCultureIgnoreCase ) ) ).ThenBy( pv => pv.DistanceInMeters ).ToList();
                        break;

                    case ViolationSortOrder.ReadyDistanceDescending:
                        proximityViolations = proximityViolations.OrderByDescending( pv => pv.Violation.IsTowNow ).ThenByDescending( pv => pv.Violation.IsPinned ).ThenByDescending( pv => ( pv.Violation.Status.Equals( "READY", StringComparison.InvariantCultureIgnoreCase ) ) ).ThenByDescending( pv => pv.DistanceInMeters ).ToList();
                        break;

                    case ViolationSortOrder.CreatedAscending:
                    default:
                        proximityViolations = proximityViolations.OrderByDescending( pv => pv.Violation.IsTowNow ).ThenByDescending( pv => pv.Violation.IsPinned ).ThenByDescending( pv => pv.Violation.CreatedDate ).ToList();
                        break;

                    case ViolationSortOrder.CreatedDescending:
                        proximityViolations = proximityViolations.OrderByDescending( pv => pv.Violation.IsTowNow ).ThenByDescending( pv => pv.Violation.IsPinned ).ThenBy( pv => pv.Violation.CreatedDate ).ToList();
                        break;
                }
            }

            Logger.Trace( "[ViolationModel:GetProximityViolations] proximityViolations=" + proximityViolations.ToDebugJson() );

            return proximityViolations;
        }

        public async Task<List<ViolationType>> GetViolationTypes()
        {
            long lCompanyLotID = await GetConfigurationValue<long>( "PPCompanyLotID" );

            Logger.Trace( "[ViolationModel:GetViolationTypes:2] lCompanyLotID=" + lCompanyLotID.ToString() );

            return await GetViolationTypes( lCompanyLotID );
        }

        /// <summary>
        /// Always returns a list, empty when the data model is missing or the query returns null,
        /// so callers can bind it directly.
        /// </summary>
        public async Task<List<ViolationType>> GetViolationTypes( long lCompanyLotID )
        {
            Logger.Trace( "[ViolationModel:GetViolationTypes] lCompanyLotID=" + lCompanyLotID.ToString() );

            List<ViolationType> oViolationTypes = null;

            var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if( oViolationDataModel != null )
            {
                oViolationTypes = await oViolationDataModel.QueryViolationTypesByLot( lCompanyLotID );
            }

            // Make sure that at least an empty list is returned
            if( oViolationTypes == null )
            {
                oViolationTypes = new List<ViolationType>();
            }

            Logger.Trace( "[ViolationModel:GetViolationTypes] oViolationTypes=" + ( oViolationTypes != null ? String.Concat( oViolationTypes.Select( o => o.ToString() ) ) : "NULL!!!" ) );

            return oViolationTypes;
        }

        /// <summary>
        /// Returns the summaries QueryViolationSummary builds for the given items, or an empty list
        /// when there are none or the data model is missing.
        /// </summary>
        public async Task<List<ViolationSummary<T>>> GetViolationSummary<T>( List<T> oItems ) where T : class, ICompanyLotID
        {
            Logger.Trace( "[ViolationModel:GetViolationSummary]" );

            List<ViolationSummary<T>> oViolationSummaries = null;

            var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if( oViolationDataModel != null )
            {
                oViolationSummaries = await oViolationDataModel.QueryViolationSummary<T>( oItems );
            }

            // Make sure that at least an empty list is returned
            if( oViolationSummaries == null )
            {
                oViolationSummaries = new List<ViolationSummary<T>>();
            }

            Logger.Trace( "[ViolationModel:GetViolationSummary] oViolationSummaries=" + ( oViolationSummaries != null ? String.Concat( oViolationSummaries.Select( o => o.ToString() ) ) : "NULL!!!" ) );

            return oViolationSummaries;
        }

        /// <summary>
        /// Advances the stored sort order with the enum's Next extension and saves it as an int in
        /// PPViolationListSortOrder. GetProximityViolations applies it on its next call.
        /// </summary>
        public async Task ToggleViolationListSortOrder()
        {
            var violationSortOrder = await GetViolationListSortOrder();

            Logger.Trace( $"[ViolationModel:ToggleViolationListSortOrder] Current violationSortOrder={violationSortOrder}" );

            violationSortOrder = violationSortOrder.Next();

            await SetConfigurationValue( "PPViolationListSortOrder", (int) violationSortOrder );

            Logger.Trace( $"[ViolationModel:ToggleViolationListSortOrder] New violationSortOrder={violationSortOrder}" );
        }

        /// <summary>
        /// Reads PPViolationListSortOrder and accepts it only if it names a defined
        /// ViolationSortOrder member; any other integer falls back to CreatedAscending.
        /// </summary>
        public async Task<ViolationSortOrder> GetViolationListSortOrder()
        {
            var result = ViolationSortOrder.CreatedAscending;

            var sortOrder = await GetConfigurationValue<int>( "PPViolationListSortOrder" );
            if( Enum.IsDefined( typeof( ViolationSortOrder ), sortOrder ) == true )
            {
                result = (ViolationSortOrder) sortOrder;
            }

            Logger.Trace( $"[ViolationModel:GetViolationListSortOrder] result={result}" );

            return result;
        }

        public async Task<bool> DumpAll()
        {
            var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();

            return true;
        }

        /// <summary>
        /// Entry point for the outbox. The stored MessageTypeName is matched against the full type
        /// name of each violation message type, and the matching handler sends the message. The
        /// return value is the handler's Sent flag. A null message or an unknown type name leaves
        /// the result null and returns false. Every call, these included, is recorded through
        /// LogAppEvent with the message and the result.
        /// </summary>
        public async Task<bool> SendMessage( OutboxMessage oOutboxMessage )
        {
            OutboxResult oOutboxResult = null;

            Logger.Trace( "[ViolationModel:SendMessage] oOutboxMessage=" + StringUtilities.ForceString( oOutboxMessage ) );

            if( oOutboxMessage != null )
            {
                // Compared with ordinal Equals against the full type name, so renaming or moving a
                // message class stops already stored messages from matching any branch.
                if( oOutboxMessage.MessageTypeName.Equals( typeof( ViolationStatusUpdateOutboxMessage ).FullName ) )
                {
                    oOutboxResult = await OutboxViolationStatusUpdate( oOutboxMessage );
                }
                else if( oOutboxMessage.MessageTypeName.Equals( typeof( ViolationCreatedOutboxMessage ).FullName ) )
                {
                    oOutboxResult = await OutboxViolationCreated( oOutboxMessage );
                }
                else if( oOutboxMessage.MessageTypeName.Equals( typeof( ViolationUpdatedOutboxMessage ).FullName ) )
                {
                    oOutboxResult = await OutboxViolationUpdated( oOutboxMessage );
                }
                else if( oOutboxMessage.MessageTypeName.Equals( typeof( ViolationSaveDocumentReferenceOutboxMessage ).FullName ) )
                {
                    oOutboxResult = await OutboxViolationSaveDocumentReference( oOutboxMessage );
                }
                else if( oOutboxMessage.MessageTypeName.Equals( typeof( ViolationTowJobStatusUpdateOutboxMessage ).FullName ) )
                {
                    oOutboxResult = await OutboxViolationTowJobStatusUpdate( oOutboxMessage );
                }
                else if( oOutboxMessage.MessageTypeName.Equals( typeof( ViolationDetailUpdateOutboxMessage ).FullName ) )
                {
                    oOutboxResult = await OutboxViolationDetailUpdate( oOutboxMessage );
                }
                else if( oOutboxMessage.MessageTypeName.Equals( typeof( ViolationValidateOutboxMessage ).FullName ) )
                {
                    oOutboxResult = await OutboxViolationValidate( oOutboxMessage );
                }
            }

            // A null result, from an unknown type or a null message, counts as not sent.
            var bSent = ( oOutboxResult != null ) ? oOutboxResult.Sent : false;

            Logger.Trace( "[ViolationModel:SendMessage] Log to AppEvents" );

            await LogAppEvent( oOutboxMessage, oOutboxResult );

            Logger.Trace( "[ViolationModel:SendMessage] bSent=" + bSent.ToString() );

            return bSent;
        }

        /// <summary>
        /// Deserializes the stored JSON back into the message type and passes it straight in as the
        /// SaveStatus request. A host rejection is reported through NotifyHostTransactionRejected
        /// and counts as handled, so the message leaves the outbox. Otherwise the result is the
        /// service's Success. An exception returns false with whatever metadata was captured before
        /// it.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationStatusUpdate( OutboxMessage oOutboxMessage )
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace( "[ViolationModel:OutboxViolationStatusUpdate]" );

                var oOutboxContext = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationOutboxContext>( oOutboxMessage.ContextJson );
                var oRequestPayload = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationStatusUpdateOutboxMessage>( oOutboxMessage.MessageJson );

                var oResult = await ExecuteSaveStatus( oRequestPayload );
                // Metadata is captured before any branch, so the OutboxResult carries it even when
                // handling fails afterward.
                oMetaData = oResult.TransactionMetaData;

                if( oResult.IsHostTransactionRejected() == true )
                {
                    NotifyHostTransactionRejected( oResult );

                    bSuccess = true; // Remove from the Outbox
                }
                else if( oResult.Success == true )
                {
                    Logger.Trace( "[ViolationModel:OutboxViolationStatusUpdate] Success" );

                    bSuccess = oResult.Success;
                }
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:OutboxViolationStatusUpdate] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:OutboxViolationStatusUpdate] bSuccess=" + bSuccess.ToString() );

            return new OutboxResult( bSuccess, oMetaData );
        }

        /// <summary>
        /// Sends a queued creation and decides the fate of the offline record. A rejection is
        /// notified and counts as handled. Error code 30 is turned into success first. Two cases
        /// abort: a call that executed but failed, and a success whose Context.Status contains
        /// DISALLOWED. An abort deletes the offline record and its files, alerts if the delete
        /// worked, and reports success. A call that never executed returns false and stays queued.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationCreated( OutboxMessage oOutboxMessage )
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace( "[ViolationModel:OutboxViolationCreated]" );

                var oOutboxContext = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationOutboxContext>( oOutboxMessage.ContextJson );
                var oRequestPayload = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationCreatedOutboxMessage>( oOutboxMessage.MessageJson );

                var oResult = await ExecuteSave( oRequestPayload );
                oMetaData = oResult.TransactionMetaData;

                Logger.Trace( "[ViolationModel:OutboxViolationCreated] oResult=" + oResult?.ToString() );

                if( oResult.IsHostTransactionRejected() == true )
                {
                    NotifyHostTransactionRejected( oResult );

                    bSuccess = true; // Remove from the Outbox
                }
                else
                {
                    // Host may reject a duplicate Violation by returning
                    // ErrorCode=30
                    // ErrorMessage=That ticket/opportunity/violation already exists. Please select the existing entry.
                    if( ( oResult.Success == false ) && ( oResult.ErrorCode == 30 ) ) // ErrorMessage == "That ticket/opportunity/violation already exists. Please select the existing entry."
                    {
                        // FORCE BACK TO SUCCESS!.  It's either a duplicate Violation being submitted, or the Violation was Force Created as a ticket first

                        Logger.Trace( "[ViolationModel:OutboxViolationCreated] DUPLICATE VIOLATION. FORCE TO SUCCESS." );

                        oResult.Success = true;
                    }

                    var abort = false;
                    // Status is upper-cased before the search, so DISALLOWED matches in any
                    // casing. A missing Result, Context or Status counts as not disallowed.
                    var isAborted = oResult?.Result?.Context?.Status?.ToUpper().Contains( "DISALLOWED" ) ?? false;
                    string abortMessage = null;

                    // A call that never executed skips both abort branches. Its Success is false,
                    // so the else branch returns false and the message stays queued.
                    if( ( oResult.Success == false ) && oResult.Executed ) // Violation did not hit disallowed ruler, but hit a system error
                    {
                        // Abort
                        abort = true;
                        abortMessage = $"{oResult?.ErrorMessage} ({oResult?.ErrorCode})";

                        Logger.Trace( "[ViolationModel:OutboxViolationCreated] Host returned Error" );
                    }
                    else if( ( oResult.Success == true ) && isAborted ) // Hit disallowed ruler
                    {
                        // Abort

                        abort = true;
                        // Only the first Display line is shown to the user; an empty or missing
                        // list falls back to a fixed text.
                        if( oResult?.Result?.Display != null && oResult?.Result?.Display.Count > 0 )
                        {
                            abortMessage = oResult.Result.Display[ 0 ] ?? "";
                        }
                        else
                        {
                            abortMessage = "Violation disallowed by host";
                        }

                        Logger.Trace( "[ViolationModel:OutboxViolationCreated] Host disallowed" );
                    }

                    Logger.Trace( $"[ViolationModel:OutboxViolationCreated] abort={abort}" );

                    // clientToken is the offline ID that CreateViolation wrote, the key to the
                    // local placeholder row and its Dropbox files.
                    string offlineId = oRequestPayload?.clientToken;
                    Logger.Trace( "[ViolationModel:OutboxViolationCreated] offlineId=" + offlineId );

                    // Abort

                    if( abort == true )
                    {
                        Logger.Trace( "[ViolationModel:OutboxViolationCreated] ABORTED VIOLATION.  Delete the offline violation. offlineId=" + offlineId );

                        bool deleted = false;

                        var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                        if( oViolationDataModel != null )
                        {
                            // Files are deleted only when the data model resolved, and they are
                            // deleted even if the record delete returned false.
                            deleted = await oViolationDataModel.DeleteOfflineViolation( offlineId );
                            await DeleteFilesForOfflineViolation( offlineId );
                        }

                        Logger.Trace( $"[ViolationModel:OutboxViolationCreated] deleted={deleted}" );

                        // The alert is raised only when a row was actually removed, so resending
                        // an already aborted creation raises no second alert.
                        if( deleted == true )
                        {
                            string message = "Violation not Created";
                            string notificationMessage = $"Violation could not be created.\n\nReason: {abortMessage}";
                            var alertType = RangerAlertType.Home; // This will guarantee that the screen gets reloaded, which is needed when creating a Violation unexpectedly
                            IAlertManager<RangerAlertType> oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
                            if( oAlertManager != null )
                            {
                                oAlertManager.Notify( message, notificationMessage, alertType, AlertPriority.Normal, true );
                            }
                        }

                        Logger.Trace( "[ViolationModel:OutboxViolationCreated] FORCE SUCCESS" );

                        bSuccess = true; // Force success
                    }
                    else
                    {
                        // Match.  See if we can update the PatrolModel to trigger a background reload.
                        if( oResult.Success )
                        {
                            // Notify the patrol model that a patrol job may have been updated
                            PatrolModel oPatrolModel = new PatrolModel();

                            // Files are recovered here only when the request's patrol job is
                            // unassigned or requested unassigned, and only when the host returned
                            // a positive Context.ID. Otherwise the renames in
                            // OutboxViolationUpdated and ExecuteListDeviceConfigBySessionAndLot
                            // move them once the record arrives.
                            bool isPatrolUnassignedOrRequestedUnassigned = await oPatrolModel.IsPatrolUnassignedOrRequestedUnassigned( oRequestPayload.patrolJobID );

                            Logger.Trace( $"[ViolationModel:OutboxViolationCreated] isPatrolUnassignedOrRequestedUnassigned={isPatrolUnassignedOrRequestedUnassigned}" );

                            if( isPatrolUnassignedOrRequestedUnassigned == true )
                            {
                                long newViolationId = oResult.Result?.Context?.ID ?? 0;
                                if( newViolationId > 0 )
                                {
                                    Logger.Trace( "[ViolationModel:OutboxViolationCreated] RECOVER VIOLATION - RENAME FILES NOW" );

                                    await RecoverFilesForOfflineViolation( offlineId, newViolationId );
                                }
                            }
                        }

                        // A success that did not abort leaves the outbox; this is also where a
                        // duplicate forced to success ends up.
                        bSuccess = oResult.Success;
                    }
                }
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:OutboxViolationCreated] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:OutboxViolationCreated] bSuccess=" + bSuccess.ToString() );

            return new OutboxResult( bSuccess, oMetaData );
        }

        /// <summary>
        /// Fetches one violation from the host and applies it to the local database if it belongs
        /// to this device: its patrol job is assigned, its ID is already stored, or its lot is
        /// assigned. Matching records are deleted, updated or inserted. Files move to the server
        /// ID, an alert describes the change, and a first Tow Now alert may follow. Other drivers'
        /// records and empty answers count as handled; a failed web call returns false and stays
        /// queued.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationUpdated( OutboxMessage oOutboxMessage )
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;
            bool bWebServiceSuccess = false;

            // Numbered markers record which steps ran. They are written to AppEvents only when the
            // host call succeeded but local handling did not.
            List<int> oTrace = new List<int>();
            // Starts as INVALID_ID, so the AppEvents entry shows -1 when no violation was
            // converted.
            long lViolationID = INVALID_ID;

            try
            {
                Logger.Trace( "[ViolationModel:OutboxViolationUpdated]" );
                oTrace.Add( 10 );

                var oOutboxContext = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationOutboxContext>( oOutboxMessage.ContextJson );
                var oRequestPayload = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationUpdatedOutboxMessage>( oOutboxMessage.MessageJson );

                var oResult = await ExecuteGetViolationByID( oRequestPayload );
                oMetaData = oResult.TransactionMetaData;
                oTrace.Add( 20 );

                // Kept apart from bSuccess so the AppEvents entry below can tell a failed host
                // call from a failed local apply.
                bWebServiceSuccess = oResult.Success;

                if( oResult.Success == true )
                {
                    if( ( oResult.Result.Violations != null ) && ( oResult.Result.Violations.Count > 0 ) )
                    {
                        oTrace.Add( 30 );

                        // Only the first returned violation is used, even if the host sends more.
                        Violation oViolation = ViolationConverter( oResult.Result.Violations[ 0 ] );

                        Logger.Trace( "[ViolationModel:OutboxViolationUpdated] oViolation=" + oViolation?.ToString() );
                        lViolationID = oViolation.ViolationID;
                        bool bAssignedPatrol = false;
                        bool bMatchedViolation = false;
                        bool bMatchedAssignedLot = false;

                        // Make sure the ticket is for the active Patrol Job
                        var oPatrolModel = new PatrolModel();
                        if( await oPatrolModel.IsPatrolAssigned( oViolation.PatrolJobID ) == true )
                        {
                            bAssignedPatrol = true;
                        }
                        else
                        {
                            bAssignedPatrol = false;

                            // Edge Case: The device may have a different assigned Patrol Job (or no Patrol at all) and not be able to match the Violation.
                            // Even still - if the ViolationID is already on the device, let's update it anyhow
                            var oViolationModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                            if( oViolationModel != null )
                            {
                                var oMatch = await oViolationModel.QueryViolationByViolationID( oViolation.ViolationID );
                                if( oMatch != null )
                                {
                                    bMatchedViolation = true;

                                    Logger.Trace( "[ViolationModel:OutboxViolationUpdated] Found match on ViolationID even though PatrolJobID doesn't match. Update it anyhow" );
                                }
                            }

                            oTrace.Add( 40 );
                        }

                        // The lot check runs only when neither earlier check matched, so marker 45
                        // appears only on that path.
                        if( ( bAssignedPatrol == false ) && ( bMatchedViolation == false ) )
                        {
                            // Now see if the lot is assigned to the driver
                            if( await oPatrolModel.IsLotAssigned( oViolation.CompanyLotID ) == true )
                            {
                                bMatchedAssignedLot = true;

                                Logger.Trace( "[ViolationModel:OutboxViolationUpdated] Found match on CompanyLotID even though PatrolJobID doesn't match.  Update it anyhow" );
                            }

                            oTrace.Add( 45 );
                        }

                        if( ( bAssignedPatrol == true ) || ( bMatchedViolation == true ) || ( bMatchedAssignedLot == true ) )
                        {
                            Logger.Trace( $"[ViolationModel:OutboxViolationUpdated] bAssignedPatrol={bAssignedPatrol}, bMatchedViolation={bMatchedViolation}, bMatchedAssignedLot={bMatchedAssignedLot}" );

                            // Apply to the local database                            

                            // See if we match a violation that was just created (Device level ID != backend ID)
                            // This check must happen on a per-row (as opposed to per collection basis)

                            Logger.Trace( "[ViolationModel:OutboxViolationUpdated] Update Database" );
                            oTrace.Add( 50 );

                            var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                            if( oViolationDataModel != null )
                            {
                                oTrace.Add( 60 );

                                String sMessageTitle = null;
                                String sMessageDescription = null;
                                RangerAlertType iAlertType = RangerAlertType.TimedAndLogged;
                                bool isTowNow = false;

                                // Runs before the database write and whichever branch follows. The
                                // overload does nothing unless HistoricalOfflineID is set and the
                                // ID is non-zero.
                                await RenameFilesForOfflineViolation( oViolation );
                                oTrace.Add( 65 );

                                // Does it exist in the device database yet?
                                Logger.Trace( $"[ViolationModel:OutboxViolationUpdated] Lookup.  oViolation.ViolationID={oViolation?.ViolationID}" );

                                Violation oMatch = await oViolationDataModel.QueryViolationByViolationID( oViolation.ViolationID );
                                Logger.Trace( $"[ViolationModel:OutboxViolationUpdated] oMatch={oMatch}" );

                                // TICKETED and WARNING records are kept even when the host flags
                                // them deleted, and they go through update or insert instead.
                                // DeleteIsDeletedViolations later removes soft-deleted rows with
                                // exactly these two statuses once they expire. The status
                                // comparison is exact and case-sensitive.
                                bool overrideDeleted = false;

                                // If the incoming violation is deleted, the Host is Deleting the violation. This should override any current clock or unlogged state
                                if( oViolation.Status == "TICKETED" || oViolation.Status == "WARNING" )
                                {
                                    overrideDeleted = true;

                                    Logger.Trace( "[ViolationModel:OutboxViolationUpdated] OVERRIDE oViolation.Status=" + oViolation.Status + " oViolation.StatusTime=" + oViolation.StatusTime?.ToOTADate() );
                                }

                                Logger.Trace( $"[ViolationModel:OutboxViolationUpdated] oViolation.IsDeleted={oViolation.IsDeleted} overrideDeleted={overrideDeleted}" );

                                if( oViolation.IsDeleted == true && overrideDeleted == false )
                                {
                                    // Remove
                                    Logger.Trace( "[ViolationModel:OutboxViolationUpdated] Remove. DELETE." );
                                    oTrace.Add( 70 );

                                    // With a local row under the server ID, the row is deleted by
                                    // record. Without one, the offline placeholder and its Dropbox
                                    // files are removed by HistoricalOfflineID. Both paths then
                                    // set bSuccess to true, so the message leaves the outbox
                                    // whatever the delete returned.
                                    if( oMatch != null )
                                    {
                                        bSuccess = await oViolationDataModel.DeleteViolation( oViolation );
                                        Logger.Trace( "[ViolationModel:OutboxViolationUpdated] Delete operation bSuccess=" + bSuccess.ToString() );

                                        bSuccess = true;
                                        oTrace.Add( 80 );
                                    }
                                    else
                                    {
                                        // The offline violation is still present. Delete by offline id
                                        Logger.Trace( "[ViolationModel:OutboxViolationUpdated] oViolation.HistoricalOfflineID=" + oViolation.HistoricalOfflineID );

                                        bSuccess = await oViolationDataModel.DeleteOfflineViolation( oViolation.HistoricalOfflineID );

                                        // And its related Dropbox images
                                        await DeleteFilesForOfflineViolation( oViolation.HistoricalOfflineID );

                                        Logger.Trace( "[ViolationModel:OutboxViolationUpdated] Delete OFFLINE operation bSuccess=" + bSuccess.ToString() );

                                        bSuccess = true;
                                        oTrace.Add( 90 );
                                    }

                                    if( bSuccess == true )
                                    {
                                        // If AlertManager is displaying this violation, move to home screen
                                        sMessageTitle = "Violation Deleted";
                                        sMessageDescription = "A violation was deleted";

                                        // Compared by server ID only. A selection still held by
                                        // offline ID has PPViolationID 0 and does not switch the
                                        // alert to Home.
                                        long lLocalViolationId = await GetConfigurationValue<long>( "PPViolationID" );
                                        if( lLocalViolationId == oViolation.ViolationID )
                                        {
                                            Logger.Trace( "[ViolationModel:OutboxViolationUpdated] Bounce" );

                                            iAlertType = RangerAlertType.Home;
                                        }

                                        oTrace.Add( 100 );
                                    }
                                }
                                else
                                {
                                    // Tow Now is taken from the incoming record. The check below
                                    // therefore runs only on the update or insert path, never
                                    // after a delete.
                                    isTowNow = oViolation.IsTowNow;
                                    oTrace.Add( 110 );

                                    if( oMatch != null )
                                    {
                                        oTrace.Add( 120 );

                                        Logger.Trace( "[ViolationModel:OutboxViolationUpdated] Match Found. UPDATE." );

                                        bSuccess = await oViolationDataModel.UpdateViolation( oViolation );
                                        if( bSuccess == true )
                                        {
                                            // If AlertManager is displaying this violation, update the violation detail
                                            sMessageTitle = "Violation Updated";
                                            sMessageDescription = "A violation was updated";

                                            oTrace.Add( 130 );
                                        }
                                    }
                                    else
                                    {
                                        oTrace.Add( 140 );

                                        Logger.Trace( "[ViolationModel:OutboxViolationUpdated] No Match Found. INSERT." );

                                        // A violation created on this device first appears here
                                        // under its server ID, so UpdateSelectedViolation runs
                                        // next to re-key the selection; its result is not used.
                                        bSuccess = await oViolationDataModel.InsertViolation( oViolation );

                                        oTrace.Add( 145 );

                                        // If this insert is a record we just submitted, now that we know the ID, reselect it on the device
                                        await UpdateSelectedViolation( oViolation ); // No error being handled

                                        if( bSuccess == true )
                                        {
                                            sMessageTitle = "Violation Added";
                                            sMessageDescription = "A violation was added";

                                            oTrace.Add( 150 );
                                        }
                                    }
                                }

                                oTrace.Add( 160 );

                                // Title and description are set together on each success branch,
                                // so a failed update or insert shows no alert.
                                if( ( sMessageTitle != null ) && ( sMessageDescription != null ) )
                                {
                                    IAlertManager<RangerAlertType> oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
                                    if( oAlertManager != null )
                                    {
                                        oAlertManager.Notify( sMessageTitle, sMessageDescription + ".  Detail:\n\nLot: " + oViolation.LotName + "\nVehicle: " + oViolation.GetFormattedVehicleDescription( "No Vehicle Description" ) + "\nViolation: " + oViolation.ViolationDescription + "\nViolation ID: " + oViolation.ViolationID.ToString() + "\n", iAlertType, AlertPriority.Normal, true );
                                    }
                                }
                                oTrace.Add( 170 );

                                // Tow Now check
                                Logger.Trace( $"[ViolationModel:OutboxViolationUpdated] TOW NOW - bCheckForTowNowNotification={isTowNow}" );
                                if( isTowNow == true )
                                {
                                    // Query the ViolationID
                                    oMatch = await oViolationDataModel.QueryViolationByViolationID( oViolation.ViolationID );
                                    Logger.Trace( $"[ViolationModel:OutboxViolationUpdated] TOW NOW - Found record" );

                                    if( oMatch != null )
                                    {
                                        Logger.Trace( $"[ViolationModel:OutboxViolationUpdated] TOW NOW - vTowNow.LastTowNowAlertDateTime.Ticks={oMatch?.LastTowNowAlertDateTime.Ticks}" );
                                        // The stored row is re-read because ViolationConverter
                                        // always sets LastTowNowAlertDateTime to MinValue on the
                                        // incoming record. Only a stored MinValue raises the
                                        // Highest-priority alert, and
                                        // UpdateLastTowNowAlertDateTime then records that the
                                        // alert was given.
                                        if( oMatch.LastTowNowAlertDateTime.Ticks == DateTime.MinValue.Ticks )
                                        {
                                            // It may be a previous "TowNow" violation, and then later toggled back to non-tow
                                            IAlertManager<RangerAlertType> oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
                                            oAlertManager.Notify( "Tow Now", "A violation has been flagged Tow Now.  Detail:\n\nLot: " + oMatch.LotName + "\nVehicle: " + oMatch.GetFormattedVehicleDescription( "No Vehicle Description" ) + "\nViolation: " + oMatch.ViolationDescription + "\nViolation ID: " + oMatch.ViolationID.ToString() + "\n", RangerAlertType.None, AlertPriority.Highest, true );

                                            bool bMarked = await oViolationDataModel.UpdateLastTowNowAlertDateTime( oMatch.ViolationID );
                                            Logger.Trace( $"[ViolationModel:OutboxViolationUpdated] TOW NOW - bMarked={bMarked}" );
                                        }
                                    }
                                }
                                ///////////////////////////
                                // END TOW NOW CALL OUT //
                                ///////////////////////////

                                oTrace.Add( 180 );

                                sMessageTitle = null;
                                sMessageDescription = null;
                                oViolationDataModel = null;
                            }
                        }
                        else
                        {
                            // Not my violation
                            // We don't care

                            Logger.Trace( "[ViolationModel:OutboxViolationUpdated] Violation not assigned to this driver" );

                            bSuccess = true;
                        }

                        oViolation = null;
                        oPatrolModel = null;
                    }
                    else
                    {
                        Logger.Trace( "[ViolationModel:OutboxViolationUpdated] WARNING - No Violations" );

                        bSuccess = true; // We don't care
                    }
                }
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:OutboxViolationUpdated] EXCEPTION E=" + oException.ToString() );

                oTrace.Add( 500 );
            }

            try
            {
                // Logged only when the host call succeeded but handling ended false. For example,
                // an owned violation whose insert fails records markers
                // 10,20,30,50,60,65,110,140,145,160,170,180; an exception adds 500.
                if( bWebServiceSuccess == true && bSuccess == false )
                {
                    // Log to AppEvents database
                    var oAppEventModel = new AppEventModel();
                    await oAppEventModel.Add( "Violation Update", "bSuccess=" + bSuccess.ToString() + ", bWebServiceSuccess=" + bWebServiceSuccess.ToString() + "\nViolationID=" + lViolationID.ToString() + "\nMarkers=" + String.Join( ",", from x in oTrace select x ), AppEventCategoryType.General, AppEventPriorityType.Informative );
                }
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:OutboxViolationUpdated] EXCEPTION E2=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:OutboxViolationUpdated] bWebServiceSuccess=" + bWebServiceSuccess.ToString() );
            Logger.Trace( "[ViolationModel:OutboxViolationUpdated] bSuccess=" + bSuccess.ToString() );

            return new OutboxResult( bSuccess, oMetaData );
        }

        /// <summary>
        /// A failure whose error message contains "document already exists", in any casing, is
        /// turned into success before the rejection check. After that, a rejection or a success
        /// removes the message, and anything else keeps it queued.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationSaveDocumentReference( OutboxMessage oOutboxMessage )
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace( "[ViolationModel:OutboxViolationSaveDocumentReference]" );

                var oOutboxContext = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationOutboxContext>( oOutboxMessage.ContextJson );
                var oRequestPayload = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationSaveDocumentReferenceOutboxMessage>( oOutboxMessage.MessageJson );

                var oResult = await ExecuteSaveDocumentReference( oRequestPayload );
                oMetaData = oResult.TransactionMetaData;

                // Host may reject a duplicate DocumentReference by returning "Document already exists."
                // FORCE BACK TO SUCCESS!
                if( ( oResult.Success == false ) && ( StringUtilities.ForceString( oResult.ErrorMessage ).ToLower().Contains( "document already exists" ) ) )
                {
                    Logger.Trace( "[ViolationModel:OutboxViolationSaveDocumentReference] DUPLICATE DOCUMENT REFERENCE. FORCE TO SUCCESS." );

                    oResult.Success = true;
                }

                if( oResult.IsHostTransactionRejected() == true )
                {
                    NotifyHostTransactionRejected( oResult );

                    bSuccess = true; // Remove from the Outbox
                }
                else if( oResult.Success == true )
                {
                    Logger.Trace( "[ViolationModel:OutboxViolationSaveDocumentReference] Success" );

                    bSuccess = oResult.Success;
                }
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:OutboxViolationSaveDocumentReference] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:OutboxViolationSaveDocumentReference] bSuccess=" + bSuccess.ToString() );

            return new OutboxResult( bSuccess, oMetaData );
        }

        /// <summary>
        /// Sends a queued tow job status change, then copies the host's status back into the local
        /// row. It counts as handled when Success is true or when the host still returned a status
        /// with a positive StatusID. Once that branch is reached the message is removed, even when
        /// the local violation or data model is missing.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationTowJobStatusUpdate( OutboxMessage oOutboxMessage )
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace( "[ViolationModel:OutboxViolationTowJobStatusUpdate]" );

                var oOutboxContext = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationOutboxContext>( oOutboxMessage.ContextJson );
                var oRequestPayload = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationTowJobStatusUpdateOutboxMessage>( oOutboxMessage.MessageJson );

                var oExecuteResultStatus = await ExecuteHandleTowJobStatus( oRequestPayload );
                oMetaData = oExecuteResultStatus.TransactionMetaData;

                if( oExecuteResultStatus.IsHostTransactionRejected() == true )
                {
                    NotifyHostTransactionRejected( oExecuteResultStatus );

                    bSuccess = true; // Remove from the Outbox
                }
                else if( ( oExecuteResultStatus.Success == true ) || ( ( oExecuteResultStatus.Result != null ) && ( oExecuteResultStatus.Result.Status != null ) && ( oExecuteResultStatus.Result.Status.StatusID > 0 ) ) ) // New way of handling all statuses
                {
                    Logger.Trace( "[ViolationModel:OutboxViolationTowJobStatusUpdate] Success" );
                    Logger.Trace( "[ViolationModel:OutboxViolationTowJobStatusUpdate] oExecuteResultStatus=" + oExecuteResultStatus.ToString() );

                    var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                    if( oViolationDataModel != null )
                    {
                        Logger.Trace( "[ViolationModel:OutboxViolationTowJobStatusUpdate] ViolationID=" + oOutboxContext.ViolationID );

                        // Reloaded by the ID saved in the outbox context when the message was
                        // queued, not by an ID from the host answer.
                        var oViolation = await oViolationDataModel.QueryViolationByViolationID( oOutboxContext.ViolationID );
                        if( oViolation != null )
                        {
                            Logger.Trace( "[ViolationModel:OutboxViolationTowJobStatusUpdate] oViolation=" + oViolation );

                            long lStatusID = oExecuteResultStatus.Result.Status.StatusID;
                            // The host time is converted to local time unless it is
                            // DateTime.MinValue, in which case the stored TowJobStatusTime is
                            // kept.
                            DateTime dtStatusTime = ( !oExecuteResultStatus.Result.Status.StatusTime.Equals( DateTime.MinValue ) ) ? oExecuteResultStatus.Result.Status.StatusTime.ToLocalTime() : oViolation.TowJobStatusTime;
                            bool isFirstTowJob = true;
                            // Messages from UpdateTowJobStatus have a null towJobID and update the
                            // first tow job. Only a towJobID equal to the stored TowJobSecondJobID
                            // routes to the second: towJobID 88 with TowJobSecondJobID 88 is the
                            // second job, while a stored second ID of 90 sends it to the first.
                            if( ( oRequestPayload.towJobID != null ) && ( oRequestPayload.towJobID == oViolation.TowJobSecondJobID ) )
                            {
                                isFirstTowJob = false;
                            }

                            Logger.Trace( $"[ViolationModel:OutboxViolationTowJobStatusUpdate] isFirstTowJob={isFirstTowJob}" );

                            bool updateSuccess = false;

                            if( isFirstTowJob )
                            {
                                // Only status ID and time are applied; the boot, fee, lot, ticket
                                // and notes arguments are passed as null.
                                updateSuccess = await oViolationDataModel.UpdateViolationTowJobStatus( oViolation, lStatusID, dtStatusTime, null, null, null, null, null );
                            }
                            else
                            {
                                updateSuccess = await oViolationDataModel.UpdateViolationTowJobSecondStatus( oViolation, lStatusID, dtStatusTime, null, null, null, null );
                            }

                            Logger.Trace( $"[ViolationModel:OutboxViolationTowJobStatusUpdate] updateSuccess={updateSuccess}" );
                        }
                    }

                    bSuccess = true;
                }
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:OutboxViolationTowJobStatusUpdate] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:OutboxViolationTowJobStatusUpdate] bSuccess=" + bSuccess.ToString() );

            return new OutboxResult( bSuccess, oMetaData );
        }

        /// <summary>
        /// Detail-edit handler. A rejection is notified and removed from the outbox; otherwise the
        /// message is removed only when ExecuteUpdate reports success.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationDetailUpdate( OutboxMessage oOutboxMessage )
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace( "[ViolationModel:OutboxViolationDetailUpdate]" );

                var oOutboxContext = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationOutboxContext>( oOutboxMessage.ContextJson );
                var oRequestPayload = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationDetailUpdateOutboxMessage>( oOutboxMessage.MessageJson );

                var oResult = await ExecuteUpdate( oRequestPayload );
                oMetaData = oResult.TransactionMetaData;

                if( oResult.IsHostTransactionRejected() == true )
                {
                    NotifyHostTransactionRejected( oResult );

                    bSuccess = true; // Remove from the Outbox
                }
                else if( oResult.Success == true )
                {
                    Logger.Trace( "[ViolationModel:OutboxViolationDetailUpdate] Success" );

                    bSuccess = true;
                }
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:OutboxViolationDetailUpdate] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:OutboxViolationDetailUpdate] bSuccess=" + bSuccess.ToString() );

            return new OutboxResult( bSuccess, oMetaData );
        }

        /// <summary>
        /// Validation handler with the same rules: a rejection or a success removes the message,
        /// while a failure or an exception keeps it.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationValidate( OutboxMessage oOutboxMessage )
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace( "[ViolationModel:OutboxViolationValidate]" );

                var oOutboxContext = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationOutboxContext>( oOutboxMessage.ContextJson );
                var oRequestPayload = Newtonsoft.Json.JsonConvert.DeserializeObject<ViolationValidateOutboxMessage>( oOutboxMessage.MessageJson );

                var oResult = await ExecuteValidate( oRequestPayload );
                oMetaData = oResult.TransactionMetaData;

                if( oResult.IsHostTransactionRejected() == true )
                {
                    NotifyHostTransactionRejected( oResult );

                    bSuccess = true; // Remove from the Outbox
                }
                else if( oResult.Success == true )
                {
                    Logger.Trace( "[ViolationModel:OutboxViolationValidate] Success" );

                    bSuccess = true;
                }
            }
            catch( Exception oException )
            {
                Logger.Trace( "[ViolationModel:OutboxViolationValidate] EXCEPTION E=" + oException.ToString() );
            }

            Logger.Trace( "[ViolationModel:OutboxViolationValidate] bSuccess=" + bSuccess.ToString() );

            return new OutboxResult( bSuccess, oMetaData );
        }

        /// <summary>
        /// Maps a host violation into the local model. Host times become local time, the nullable
        /// ones through ToNullableLocalTime. OfflineID is emptied, and the host's clientToken
        /// becomes HistoricalOfflineID, the link back to a record created offline.
        /// LastAlertDateTime and LastTowNowAlertDateTime start at MinValue and IsPinned at false.
        /// GPS must be present, since its fields are read directly.
        /// </summary>
        protected Violation ViolationConverter( ViolationDataObject oViolationDataObject )
        {
            Logger.Trace( "[ViolationModel:ViolationConverter]" );

            return new Violation()
            {
                ViolationID = oViolationDataObject.violationID,
                OfflineID = "",
                HistoricalOfflineID = oViolationDataObject.clientToken,
                LastAlertDateTime = DateTime.MinValue,
                ViolationTypeID = oViolationDataObject.violationTypeID,
                PatrolJobID = oViolationDataObject.patrolJobID,
                CompanyID = oViolationDataObject.companyID,
                CompanyLotID = oViolationDataObject.companyLotID,
                VehicleID = oViolationDataObject.vehicleID,
                SessionID = oViolationDataObject.sessionID,
                Username = oViolationDataObject.username,
                Space = oViolationDataObject.space, 
                StatusTime = oViolationDataObject.statusTime.ToLocalTime(),
                Category = oViolationDataObject.category,
                DriverNotes = oViolationDataObject.driverNotes,
                Latitude = oViolationDataObject.GPS.Latitude,
                Longitude = oViolationDataObject.GPS.Longitude,
                GpsTime = oViolationDataObject.GPS.GpsTime,
                Address1 = oViolationDataObject.address1,
                City = oViolationDataObject.city,
                State = oViolationDataObject.state,
                Zip = oViolationDataObject.zip,
                VehicleYear = oViolationDataObject.vehicleYear,
                VehicleColor = oViolationDataObject.vehicleColor,
                VehicleMake = oViolationDataObject.vehicleMake,
                VehicleModel = oViolationDataObject.vehicleModel,
                Vin = oViolationDataObject.vin,
                License = oViolationDataObject.license,
                LicenseState = oViolationDataObject.licenseState,
                DisallowmentRuleID = oViolationDataObject.disallowmentRuleID,
                Status = oViolationDataObject.status,
                WarningTagRequiredFlag = oViolationDataObject.warningTagRequiredFlag,
                UserEntryFlag = oViolationDataObject.userEntryFlag,
                PreapprovalRequiredFlag = oViolationDataObject.preapprovalRequiredFlag,
                AttendanceRequiredFlag = oViolationDataObject.attendanceRequiredFlag,
                GracePeriod = oViolationDataObject.gracePeriod,
                DocumentsAvailableFlag = oViolationDataObject.documentsAvailableFlag,
                WarningTagTime = oViolationDataObject.warningTagTime.ToNullableLocalTime(),
                PreapprovalUsername = oViolationDataObject.preapprovalUsername,
                PreapprovalTime = oViolationDataObject.preapprovalTime.ToNullableLocalTime(),
                LastApprovalNoticeTime = oViolationDataObject.lastApprovalNoticeTime.ToNullableLocalTime(),
                CreatedDate = oViolationDataObject.createdDate.ToLocalTime(),
                OpportunityTime = oViolationDataObject.opportunityTime.ToNullableLocalTime(),
                OpportunityTimeCalculated = oViolationDataObject.opportunityTimeCalculated,
                CancelledTime = oViolationDataObject.cancelledTime.ToNullableLocalTime(),
                TowJobID = oViolationDataObject.towJobID,
                TowJobHostStatusID = oViolationDataObject.towJobStatusID,
                TowJobHostStatusDescription = oViolationDataObject.towJobStatus,
                TowJobAssignedDriverNumber = oViolationDataObject.towJobAssignedDriverNumber,
                TowJobAssignedDriverName = oViolationDataObject.towJobAssignedDriverName,
                TowJobAssignedTruckNumber = oViolationDataObject.towJobAssignedTruckNumber,
                IsDeleted = oViolationDataObject.isDeleted,
                LotName = oViolationDataObject.lotName,
                ViolationDescription = oViolationDataObject.violationDescription,
                JobStatus = oViolationDataObject.jobStatus,
                DriverUsername = oViolationDataObject.driverUsername,
                VehicleDescription = oViolationDataObject.vehicleDescription,
                CaseNumber = oViolationDataObject.caseNumber,
                CaseNumberTime = oViolationDataObject.caseNumberTime.ToNullableLocalTime(),
                IsTowNow = oViolationDataObject.isTowNow,
                LastTowNowAlertDateTime = DateTime.MinValue,
                OutcomeBootingFlag = oViolationDataObject.outcomeBootingFlag,
                TowJobBootID = oViolationDataObject.bootID,
                TowJobIsDeleted = oViolationDataObject.towJobIsDeleted,
                TowJobSecondJobID = oViolationDataObject.towJobSecondID,
                TowJobSecondHostStatusID = oViolationDataObject.towJobSecondStatusID,
                TowJobSecondHostStatusDescription = oViolationDataObject.towJobSecondStatus,
                TowJobSecondIsDeleted = oViolationDataObject.towJobSecondIsDeleted,
                WarningTaggedFlag = oViolationDataObject.warningTaggedFlag,
                IsPinned = false, // Ignoring the server side value
                LastValidatedTime = oViolationDataObject.lastValidatedTime.ToNullableLocalTime(),
                LastValidatedTimeAsString = oViolationDataObject.lastValidatedTimeAsString,
                ValidatedFlag = oViolationDataObject.validatedFlag,
                ValidatedPeriodInMinutes = oViolationDataObject.validatedPeriodInMinutes,
                DriveLineType = oViolationDataObject.driveLineType
            };
        }

        /// <summary>
        /// Copies a host violation type and stamps it with the lot the request was made for.
        /// </summary>
        protected ViolationType ViolationTypeConverter( ViolationTypeDataObject oViolationTypeDataObject, long lCompanyLotID )
        {
            Logger.Trace( "[ViolationModel:ViolationTypeConverter]" );
            
            return new ViolationType()
            {
                ViolationTypeID = oViolationTypeDataObject.violationTypeID,
                CompanyLotID = lCompanyLotID,
                CompanyID = oViolationTypeDataObject.companyID,
                Description = oViolationTypeDataObject.description,
                Order = oViolationTypeDataObject.order,
                Category = oViolationTypeDataObject.category,
                RulesCount = oViolationTypeDataObject.rulesCount,
                LotCount = oViolationTypeDataObject.lotCount,
                WarningTagRequiredPossibly = oViolationTypeDataObject.warningTagRequiredPossibly,
                IsDeleted = oViolationTypeDataObject.isDeleted,
                ReadyNow = oViolationTypeDataObject.readyNow
            };
        }

        /// <summary>
        /// On session close, calls Destroy on the violation data model and returns its result, or
        /// false when the model cannot be resolved.
        /// </summary>
        public async Task<bool> SessionClosed()
        {
            bool bSuccess = false;

            Logger.Trace( "[ViolationModel:SessionClosed]" );

            var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if( oViolationDataModel != null )
            {
                bSuccess = await oViolationDataModel.Destroy();
            }

            Logger.Trace( "[ViolationModel:SessionClosed] bSuccess=" + bSuccess.ToString() );

            return bSuccess;
        }

        /// <summary>
        /// Runs the soft-delete cleanup at most once per CheckForIsDeletedInterval. Example: with
        /// the last pass at 10:00, a call at 10:20 sees 20 minutes and does nothing, while a call
        /// at 10:31 deletes and moves the mark to 10:31. The mark is set only after the delete
        /// returns, so an exception there leaves it unchanged and the next call tries again.
        /// </summary>
        private async Task<int> CheckForIsDeletedViolations()
        {
            int numDeleted = 0;

            var now = DateTime.Now;
            // Because the static mark starts at MinValue, the difference on the first call is far
            // larger than any interval.
            var lastChecked = now - LastCheckForIsDeleted;

            Logger.Trace( $"[ViolationModel:CheckForIsDeletedViolations] lastChecked={lastChecked}, CheckForIsDeletedInterval={CheckForIsDeletedInterval}" );

            if( lastChecked >= CheckForIsDeletedInterval )
            {
                Logger.Trace( $"[ViolationModel:CheckForIsDeletedViolations] DELETE NOW" );

                // Delete the violations that have been soft deleted
                numDeleted = await DeleteIsDeletedViolations( DeleteIsDeletedInterval );

                // Update the last checked time
                LastCheckForIsDeleted = now;
            }

            Logger.Trace( $"[ViolationModel:CheckForIsDeletedViolations] numDeleted={numDeleted}" );

            return numDeleted;
        }

        /// <summary>
        /// Removes soft-deleted violations in TICKETED or WARNING status through
        /// DeleteOldIsDeletedViolations with the given expiration. Returns that count, or 0 when
        /// the data model is missing.
        /// </summary>
        private async Task<int> DeleteIsDeletedViolations( TimeSpan expiration )
        {
            int numDeleted = 0;

            Logger.Trace( "[ViolationModel:DeleteIsDeletedViolations] expiration=" + expiration.ToString() );

            // Only TICKETED and WARNING violations are removed
            var violationStatusCodes = new List<String>()
            {
                "TICKETED",
                "WARNING"
            };

            var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if( oViolationDataModel != null )
            {
                numDeleted = await oViolationDataModel.DeleteOldIsDeletedViolations( violationStatusCodes, expiration );
            }

            Logger.Trace( $"[ViolationModel:DeleteIsDeletedViolations] numDeleted={numDeleted}" );

            return numDeleted;
        }

        /// <summary>
        /// Both deletes run even if the first one fails, and success requires both. The false
        /// argument is forwarded to DeleteViolations unchanged.
        /// </summary>
        public async Task<bool> DeleteViolationsAndViolationTypes( long companyLotID )
        {
            bool success = false;

            Logger.Trace( $"[ViolationModel:DeleteViolationsAndViolationTypes] companyLotID={companyLotID}" );

            var oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if( oViolationDataModel != null )
            {
                bool isViolationsDeleted = await oViolationDataModel.DeleteViolations( companyLotID, false );
                bool isViolationTypesDeleted = await oViolationDataModel.DeleteViolationTypes( companyLotID );

                Logger.Trace( $"[ViolationModel:DeleteViolationsAndViolationTypes] isViolationsDeleted={isViolationsDeleted}, isViolationTypesDeleted={isViolationTypesDeleted}" );

                success = isViolationsDeleted && isViolationTypesDeleted;
            }

            Logger.Trace( $"[ViolationModel:DeleteViolationsAndViolationTypes] success={success}" );

            return success;
        }
    }
}
