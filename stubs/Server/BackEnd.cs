// Stand-in for the Ranger back end: the services' work on the data seeded from data.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuameFen.Stubs.Server
{
    /// <summary>
    /// Holds the back end's data in memory (seeded from the data file) and answers each
    /// service method. Requests are read with case-insensitive field names; every reply is the
    /// "d" object with ErrorCode 0 on success or an error code and message.
    /// </summary>
    public class BackEnd
    {
        // Error codes (README "Back-end replacement").
        public const int ERROR_SESSION = 1, ERROR_LOGIN = 10, ERROR_NOT_FOUND = 20, ERROR_DUPLICATE = 30,
            ERROR_DOCUMENT_EXISTS = 31, ERROR_HELD_BY_OTHER = 32, ERROR_BAD_REQUEST = 40;

        private static readonly Dictionary<long, string> TowStatuses = new Dictionary<long, string>
        {
            [1002] = "ENROUTE", [1003] = "ARRIVED", [1037] = "ARRIVED_GPS_INNER", [1039] = "ARRIVED_GPS_OUTER", [1005] = "HOOKED",
            [1018] = "DROPPED", [1038] = "DROPPED_GPS_INNER", [1040] = "DROPPED_GPS_OUTER", [1019] = "PRICED", [1035] = "PRICING_RETURNED",
            [1006] = "QUICKCLEAR", [1007] = "CLEAR", [1008] = "ACCEPTED", [1009] = "REJECTED", [1010] = "CALLBACK", [1011] = "APPROVED",
            [1012] = "DENIED", [1020] = "REQUEST_MORE_TIME", [1013] = "CANCEL", [1014] = "ASSIGN_DRIVER", [1017] = "REASSIGN_DRIVER",
            [1021] = "ETA_EXPIRED", [1034] = "ACK_BY_DRIVER",
        };

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'",
        };

        private readonly object oLock = new object();
        private readonly JObject data;
        private readonly Dictionary<long, JObject> sessions = new Dictionary<long, JObject>();
        private readonly Dictionary<string, Func<JObject, JObject>> methods;
        private long lastSessionID = 5000, lastViolationID, lastTowJobID, lastPatrolJobID, lastDocumentID;

        public BackEnd(string sDataJson)
        {
            data = JObject.Parse(sDataJson, new JsonLoadSettings());
            foreach (var name in new[] { "users", "companies", "properties", "lots", "permits", "assignedSpaces", "violationTypes", "violations", "patrols", "documents", "supplementalData" })
            {
                if (data[name] == null) data[name] = new JArray();
            }
            lastViolationID = Math.Max(100000, MaxOf("violations", "violationID"));
            lastTowJobID = Math.Max(700000, Math.Max(MaxOf("violations", "towJobID"), MaxOf("violations", "towJobSecondID")));
            lastPatrolJobID = Math.Max(300000, MaxOf("patrols", "PatrolJobID"));

            methods = new Dictionary<string, Func<JObject, JObject>>(StringComparer.OrdinalIgnoreCase)
            {
                ["securityService/validate"] = Login,
                ["violationService/save"] = SaveViolation,
                ["violationService/saveStatus"] = SaveViolationStatus,
                ["violationService/update"] = UpdateViolation,
                ["violationService/saveDocumentReference"] = SaveDocumentReference,
                ["violationService/handleTowJobStatus"] = HandleTowJobStatus,
                ["violationService/validate"] = ValidateViolation,
                ["violationService/getViolationByID"] = GetViolationByID,
                ["violationService/saveSupplementalData"] = SaveSupplementalData,
                ["lotService/listDeviceConfigBySessionAndLot"] = ListDeviceConfig,
                ["lotService/listActiveAllowlistByLot"] = r => ListPermits(r, p => IsActive(p)),
                ["lotService/listAllowlistByLot"] = r => ListPermits(r, p => true),
                ["lotService/listActivePermitsByLot"] = r => ListPermits(r, p => IsActive(p) && !Bool(p, "GuestFlag")),
                ["lotService/getPlateStatus"] = GetPlateStatus,
                ["lotService/listAssignedSpacesByLot"] = ListAssignedSpaces,
                ["lotService/listLotsBySession"] = ListLots,
                ["lotService/listPropertiesBySession"] = ListProperties,
                ["lotService/listDropLotsBySession"] = ListDropLots,
                ["patrolJobService/autoAssign"] = AutoAssign,
                ["patrolJobService/listPatrolJobsBySession"] = ListPatrolJobs,
                ["patrolJobService/getPatrolJobByID"] = GetPatrolJobByID,
                ["patrolJobService/requestAssignment"] = RequestAssignment,
                ["patrolJobService/requestCancellation"] = RequestCancellation,
                ["patrolJobService/saveStatus"] = SavePatrolStatus,
            };
        }

        /// <summary>
        /// Runs one method; null when the service has no such method.
        /// </summary>
        public JObject Call(string sService, string sMethod, JObject req)
        {
            if (!methods.TryGetValue(sService + "/" + sMethod, out var method)) return null;
            lock (oLock)
            {
                return method(req);
            }
        }

        public static string ToJson(object o) => JsonConvert.SerializeObject(o, Formatting.None, JsonSettings);

        #region securityService

        private JObject Login(JObject req)
        {
            string sUsername = Str(req, "username"), sPassword = Str(req, "password");
            var user = Rows("users").FirstOrDefault(u => string.Equals((string)u["Username"], sUsername, StringComparison.OrdinalIgnoreCase));
            if (user == null || string.IsNullOrEmpty(sPassword) || (string)user["Password"] != sPassword)
            {
                return Error(ERROR_LOGIN, "Invalid username or password.");
            }
            var company = Company((long)user["CompanyID"]);
            var session = new JObject
            {
                ["SessionID"] = ++lastSessionID, ["CompanyID"] = user["CompanyID"], ["CompanyName"] = company?["Name"],
                ["Username"] = user["Username"], ["SessionCredentialsType"] = user["SessionCredentialsType"],
                ["DriverNumber"] = user["DriverNumber"], ["TruckNumber"] = user["TruckNumber"],
            };
            sessions[lastSessionID] = session;
            return Ok(new JObject { ["Context"] = session, ["Dropbox"] = company?["Dropbox"]?.DeepClone() });
        }

        #endregion

        #region violationService

        private JObject SaveViolation(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            var lot = LotByCompanyLotID(session, Long(req, "companyLotID"));
            if (lot == null) return Error(ERROR_NOT_FOUND, "Lot not found.");
            var type = Rows("violationTypes").FirstOrDefault(t => (long)t["violationTypeID"] == Long(req, "violationTypeID") && (long)t["companyID"] == (long)session["CompanyID"]);
            if (type == null) return Error(ERROR_NOT_FOUND, "Violation type not found.");

            string sToken = Str(req, "clientToken"), sLicense = Plate(Str(req, "license")), sState = Str(req, "licenseState")?.Trim().ToUpperInvariant();
            var existing = Rows("violations").FirstOrDefault(v => !Bool(v, "isDeleted") &&
                ((!string.IsNullOrEmpty(sToken) && (string)v["clientToken"] == sToken) ||
                 ((long)v["companyLotID"] == (long)lot["CompanyLotID"] && sLicense != "" && Plate((string)v["license"]) == sLicense && (string)v["licenseState"] == sState)));
            if (existing != null)
            {
                var dup = Error(ERROR_DUPLICATE, "That ticket/opportunity/violation already exists. Please select the existing entry.");
                dup["Context"] = Context(existing);
                return dup;
            }

            // A plate that holds a valid permit on the lot is not recorded.
            var permit = Rows("permits").FirstOrDefault(p => (long)p["LotID"] == (long)lot["LotID"] && IsActive(p) && Plate((string)p["License"]) == sLicense && sLicense != "");
            if (permit != null)
            {
                return Ok(new JObject
                {
                    ["Context"] = new JObject { ["ID"] = 0, ["Status"] = "DISALLOWED" },
                    ["Display"] = new JArray($"{sLicense} holds a valid {(Bool(permit, "GuestFlag") ? "guest permit" : "permit")} for {lot["Name"]}."),
                });
            }

            var now = DateTime.UtcNow;
            var v = new JObject
            {
                ["violationID"] = ++lastViolationID, ["violationTypeID"] = type["violationTypeID"], ["patrolJobID"] = Long(req, "patrolJobID"),
                ["companyID"] = session["CompanyID"], ["companyLotID"] = lot["CompanyLotID"], ["vehicleID"] = null, ["sessionID"] = session["SessionID"],
                ["clientToken"] = sToken ?? "", ["username"] = session["Username"], ["space"] = Str(req, "space"),
                ["statusTime"] = Date(req, "statusTime") ?? now, ["category"] = Str(req, "category") ?? (string)type["category"],
                ["driverNotes"] = Str(req, "driverNotes"), ["GPS"] = (Token(req, "GPS") as JObject)?.DeepClone() ?? new JObject(),
                ["address1"] = lot["PhysicalAddress1"], ["city"] = lot["PhysicalCity"], ["state"] = lot["PhysicalState"], ["zip"] = lot["PhysicalZip"],
                ["status"] = "NEW", ["warningTagRequiredFlag"] = type["warningTagRequiredPossibly"], ["userEntryFlag"] = true,
                ["createdDate"] = now, ["lotName"] = lot["Name"], ["violationDescription"] = type["description"],
                ["driverUsername"] = session["Username"], ["isTowNow"] = Bool(req, "isTowNow"), ["warningTaggedFlag"] = Bool(req, "warningTaggedFlag"),
                ["validatedPeriodInMinutes"] = lot["ValidatedPeriodInMinutes"] ?? 0, ["isDeleted"] = false,
            };
            SetVehicle(v, req);
            ((JArray)data["violations"]).Add(v);
            return Ok(new JObject { ["Context"] = Context(v), ["Display"] = new JArray() });
        }

        private JObject SaveViolationStatus(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            if (!Violation(req, "violationID", out var v, out error)) return error;
            string sStatus = Str(req, "status")?.Trim().ToUpperInvariant();
            if (string.IsNullOrEmpty(sStatus)) return Error(ERROR_BAD_REQUEST, "A status is required.");
            v["status"] = sStatus;
            v["statusTime"] = Date(req, "statusTime") ?? DateTime.UtcNow;
            v["driverNotes"] = Str(req, "driverNotes") ?? v["driverNotes"];
            if (sStatus == "WARNING") v["warningTagTime"] = v["statusTime"];
            return Ok(new JObject { ["Context"] = Context(v), ["Display"] = new JArray() });
        }

        private JObject UpdateViolation(JObject req)
        {
            if (!Violation(req, "violationID", out var v, out var error)) return error;
            SetVehicle(v, req);
            v["space"] = Str(req, "space");
            v["driverNotes"] = Str(req, "driverNotes");
            v["isTowNow"] = Bool(req, "isTowNow");
            v["warningTaggedFlag"] = Bool(req, "warningTaggedFlag");
            if (Str(req, "caseNumber") != (string)v["caseNumber"])
            {
                v["caseNumber"] = Str(req, "caseNumber");
                v["caseNumberTime"] = DateTime.UtcNow;
            }
            return Ok(new JObject { ["Context"] = Context(v), ["Display"] = new JArray() });
        }

        private JObject SaveDocumentReference(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            if (!Violation(req, "violationID", out var v, out error)) return error;
            string sPath = Str(req, "path");
            if (string.IsNullOrWhiteSpace(sPath)) return Error(ERROR_BAD_REQUEST, "A document path is required.");
            if (Rows("documents").Any(d => (long)d["violationID"] == (long)v["violationID"] && string.Equals((string)d["path"], sPath, StringComparison.OrdinalIgnoreCase)))
            {
                return Error(ERROR_DOCUMENT_EXISTS, "Document already exists.");
            }
            ((JArray)data["documents"]).Add(new JObject
            {
                ["documentID"] = ++lastDocumentID, ["violationID"] = v["violationID"], ["location"] = Long(req, "location"), ["path"] = sPath,
                ["description"] = Str(req, "description"), ["label"] = Str(req, "label"), ["sessionID"] = session["SessionID"],
            });
            v["documentsAvailableFlag"] = true;
            return Ok(new JObject { ["Context"] = Context(v), ["Display"] = new JArray() });
        }

        private JObject HandleTowJobStatus(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            if (!Violation(req, "violationID", out var v, out error)) return error;
            long lStatusID = Long(req, "towJobStatusID");
            if (!TowStatuses.TryGetValue(lStatusID, out var sStatusName)) return Error(ERROR_BAD_REQUEST, $"Unknown tow job status {lStatusID}.");

            long? lTowJobID = (long?)Token(req, "towJobID");
            bool bSecond = lTowJobID != null && lTowJobID == (long?)v["towJobSecondID"] && (long)v["towJobSecondID"] > 0;
            if (lTowJobID != null && !bSecond && lTowJobID != (long?)v["towJobID"]) return Error(ERROR_NOT_FOUND, "Tow job not found.");
            string prefix = bSecond ? "towJobSecond" : "towJob";
            if (!bSecond && ((long?)v["towJobID"] ?? 0) == 0) v["towJobID"] = ++lastTowJobID;

            if (lStatusID == 1018)
            {
                long? lLotID = (long?)Token(req, "towJobLotID");
                var company = Company((long)session["CompanyID"]);
                if (lLotID == null || !(company?["DropLots"] as JArray ?? new JArray()).Any(l => (long)l["ID"] == lLotID)) return Error(ERROR_NOT_FOUND, "Drop lot not found.");
                v["towJobLotID"] = lLotID;
            }
            if (lStatusID == 1005 && !bSecond) v["towJobDroppedFee"] = Str(req, "towJobDroppedFee");
            if (lStatusID == 1005 && bSecond) v["towJobUnbootedFee"] = Str(req, "towJobUnbootedFee");

            var statusTime = Date(req, "towJobStatusTime") ?? DateTime.UtcNow;
            v[prefix + "StatusID"] = lStatusID;
            v[prefix + "Status"] = sStatusName;
            v[prefix + "StatusTime"] = statusTime;
            v[prefix + "TicketNumber"] = Str(req, "towJobTicketNumber");
            v[prefix + "DriverNotes"] = Str(req, "DriverNotes");
            if (Str(req, "towJobBootID") != null) v["bootID"] = Str(req, "towJobBootID");
            v["jobStatus"] = sStatusName;
            var user = User(session);
            v["towJobAssignedDriverNumber"] = session["DriverNumber"];
            v["towJobAssignedDriverName"] = user?["Name"];
            v["towJobAssignedTruckNumber"] = session["TruckNumber"];
            return Ok(new JObject
            {
                ["Context"] = new JObject { ["ThreadID"] = v[bSecond ? "towJobSecondID" : "towJobID"], ["SessionID"] = session["SessionID"] },
                ["Status"] = new JObject { ["StatusID"] = lStatusID, ["StatusTime"] = statusTime },
            });
        }

        private JObject ValidateViolation(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            if (!Violation(req, "ViolationID", out var v, out error)) return error;
            var time = Date(req, "ValidationTime") ?? DateTime.UtcNow;
            v["lastValidatedTime"] = time;
            v["lastValidatedTimeAsString"] = time.ToString("yyyy-MM-dd HH:mm 'UTC'", CultureInfo.InvariantCulture);
            v["validatedFlag"] = true;
            return Ok(new JObject());
        }

        private JObject GetViolationByID(JObject req)
        {
            if (!Violation(req, "ID", out var v, out var error)) return error;
            return Ok(new JObject { ["Violations"] = new JArray(v.DeepClone()) });
        }

        /// <summary>
        /// The LPR assistant's record of a vehicle: the confirmed plate, what recognition read, and
        /// the pictures (base64 JPEG), kept with the session that sent them.
        /// </summary>
        private JObject SaveSupplementalData(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            string sLicense = Plate(Str(req, "License")), sState = Str(req, "LicenseState")?.Trim().ToUpperInvariant() ?? "";
            if (sLicense == "" || sState == "") return Error(ERROR_BAD_REQUEST, "A license plate and state are required.");

            var images = (Token(req, "Images") as JArray ?? new JArray()).Select(t => (string)t).ToList();
            foreach (string sImage in images)
            {
                byte[] bytes;
                try { bytes = Convert.FromBase64String(sImage ?? ""); }
                catch (FormatException) { bytes = new byte[0]; }
                if (bytes.Length < 3 || bytes[0] != 0xFF || bytes[1] != 0xD8) return Error(ERROR_BAD_REQUEST, "Each image must be a base64 JPEG.");
            }
            int iLprImageIndex = (int)Long(req, "LprImageIndex");
            if (iLprImageIndex >= images.Count) return Error(ERROR_BAD_REQUEST, "The LPR image index names no image.");

            ((JArray)data["supplementalData"]).Add(new JObject
            {
                ["sessionID"] = session["SessionID"], ["username"] = session["Username"], ["license"] = sLicense, ["licenseState"] = sState,
                ["location"] = Str(req, "Location"), ["isTagged"] = Bool(req, "IsTagged"), ["driverNotes"] = Str(req, "DriverNotes"),
                ["lprLicense"] = Str(req, "LprLicense"), ["lprLicenseState"] = Str(req, "LprLicenseState"), ["lprImageIndex"] = iLprImageIndex,
                ["imageCount"] = images.Count, ["GPS"] = (Token(req, "GPS") as JObject)?.DeepClone() ?? new JObject(), ["createdDate"] = DateTime.UtcNow,
            });
            return Ok(new JObject());
        }

        #endregion

        #region lotService

        private JObject ListDeviceConfig(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            var lot = LotByCompanyLotID(session, Long(req, "companyLotID"));
            if (lot == null) return Error(ERROR_NOT_FOUND, "Lot not found.");
            int iLotCount = CompanyLots(session).Count();
            var types = Rows("violationTypes").Where(t => (long)t["companyID"] == (long)session["CompanyID"] && !Bool(t, "isDeleted"))
                .Select(t => { var c = (JObject)t.DeepClone(); c["lotCount"] = iLotCount; return c; });
            var violations = Rows("violations").Where(v => (long)v["companyLotID"] == (long)lot["CompanyLotID"] && !Bool(v, "isDeleted")).ToList();
            return Ok(new JObject
            {
                ["ViolationTypes"] = new JArray(types),
                ["Violations"] = new JArray(violations.Where(v => v["opportunityTime"] == null || v["opportunityTime"].Type == JTokenType.Null).Select(v => v.DeepClone())),
                ["Opportunities"] = new JArray(violations.Where(v => v["opportunityTime"] != null && v["opportunityTime"].Type != JTokenType.Null).Select(v => v.DeepClone())),
            });
        }

        private JObject ListPermits(JObject req, Func<JObject, bool> filter)
        {
            var lot = Rows("lots").FirstOrDefault(l => (long)l["LotID"] == Long(req, "ID"));
            if (lot == null) return Error(ERROR_NOT_FOUND, "Lot not found.");
            var list = Rows("permits").Where(p => (long)p["LotID"] == (long)lot["LotID"] && !Bool(p, "IsDeleted") && filter(p)).Select(p => Permit(p, lot));
            return Ok(new JObject { ["Platelist"] = new JArray(list) });
        }

        private JObject GetPlateStatus(JObject req)
        {
            string sLicense = Plate(Str(req, "license")), sState = Str(req, "licenseState")?.Trim().ToUpperInvariant() ?? "";
            if (sLicense == "") return Error(ERROR_BAD_REQUEST, "A license plate is required.");
            var lot = Rows("lots").FirstOrDefault(l => (long)l["CompanyLotID"] == Long(req, "companyLotID"));
            if (lot == null) return Error(ERROR_NOT_FOUND, "Lot not found.");

            var matches = Rows("permits").Where(p => (long)p["LotID"] == (long)lot["LotID"] && !Bool(p, "IsDeleted") && Plate((string)p["License"]) == sLicense
                && (sState == "" || string.IsNullOrEmpty((string)p["LicenseState"]) || string.Equals((string)p["LicenseState"], sState, StringComparison.OrdinalIgnoreCase))).ToList();
            var permit = matches.FirstOrDefault(p => IsActive(p) && !Bool(p, "GuestFlag"));
            var guest = matches.FirstOrDefault(p => IsActive(p) && Bool(p, "GuestFlag"));
            var warned = Rows("violations").FirstOrDefault(v => (long)v["companyLotID"] == (long)lot["CompanyLotID"] && !Bool(v, "isDeleted") && Plate((string)v["license"]) == sLicense
                && (Bool(v, "warningTaggedFlag") || (string)v["status"] == "WARNING"));

            string sSummary, sDescription;
            var held = permit ?? guest;
            if (held != null)
            {
                sSummary = permit != null ? "Valid Permit" : "Valid Guest Permit";
                var expires = (DateTime?)held["ExpirationDate"];
                sDescription = $"{(permit != null ? "Permit" : "Guest permit")} {held["PermitNumber"]} for {held["FirstName"]} {held["FastName"]}".TrimEnd()
                    + (expires != null ? $", valid until {expires:yyyy-MM-dd}." : ", no expiration.");
            }
            else if (warned != null)
            {
                sSummary = "Previously Warned";
                sDescription = $"No valid permit. Warned on this lot on {(DateTime)warned["statusTime"]:yyyy-MM-dd} (violation {warned["violationID"]}).";
            }
            else
            {
                sSummary = "No Permit";
                sDescription = matches.Count > 0 ? "The plate's permit for this lot has expired or was cancelled." : "No permit on file for this plate at this lot.";
            }
            return Ok(new JObject
            {
                ["Context"] = new JObject { ["CompanyLotID"] = lot["CompanyLotID"], ["License"] = sLicense, ["LicenseState"] = sState },
                ["Results"] = new JObject
                {
                    ["ValidPermit"] = permit != null, ["ValidGuestPermit"] = guest != null, ["WarningFlag"] = warned != null,
                    ["StatusSummary"] = sSummary, ["StatusDescription"] = sDescription,
                },
            });
        }

        private JObject ListAssignedSpaces(JObject req)
        {
            var lot = Rows("lots").FirstOrDefault(l => (long)l["LotID"] == Long(req, "ID"));
            if (lot == null) return Error(ERROR_NOT_FOUND, "Lot not found.");
            var spaces = Rows("assignedSpaces").Where(s => (long)s["LotID"] == (long)lot["LotID"])
                .Select(s => { var c = (JObject)s.DeepClone(); c["CompanyLotID"] = lot["CompanyLotID"]; return c; });
            return Ok(new JObject { ["AssignedSpaces"] = new JArray(spaces) });
        }

        private JObject ListLots(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            return Ok(new JObject { ["Lots"] = new JArray(CompanyLots(session).Select(LotReply)) });
        }

        private JObject ListProperties(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            var list = Rows("properties").Where(p => (long)p["CompanyID"] == (long)session["CompanyID"]).Select(p => p.DeepClone());
            return Ok(new JObject { ["Properties"] = new JArray(list) });
        }

        private JObject ListDropLots(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            return Ok(new JObject { ["DropLots"] = Company((long)session["CompanyID"])?["DropLots"]?.DeepClone() ?? new JArray() });
        }

        #endregion

        #region patrolJobService

        private JObject AutoAssign(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            var gps = Token(req, "GPS") as JObject;
            if (!double.TryParse(Str(gps, "Latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out var dLat)
                || !double.TryParse(Str(gps, "Longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out var dLon))
            {
                return Error(ERROR_BAD_REQUEST, "No position to assign patrols by.");
            }
            double dRadius = (double?)data["autoAssignRadiusMeters"] ?? 1609;
            foreach (var lot in CompanyLots(session).Where(l => l["PhysicalLatitude"]?.Type == JTokenType.Float || l["PhysicalLatitude"]?.Type == JTokenType.Integer))
            {
                if (Meters(dLat, dLon, (double)lot["PhysicalLatitude"], (double)lot["PhysicalLongitude"]) > dRadius) continue;
                foreach (var patrol in Rows("patrols").Where(p => (long)p["CompanyLotID"] == (long)lot["CompanyLotID"] && !Bool(p, "IsDeleted") && string.IsNullOrEmpty((string)p["AssignedUsername"])))
                {
                    Assign(patrol, session);
                }
            }
            return Ok(new JObject());
        }

        private JObject ListPatrolJobs(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            var list = Rows("patrols").Where(p => !Bool(p, "IsDeleted") && string.Equals((string)p["AssignedUsername"], (string)session["Username"], StringComparison.OrdinalIgnoreCase));
            return Ok(new JObject { ["PatrolJobs"] = new JArray(list.Select(PatrolReply)) });
        }

        private JObject GetPatrolJobByID(JObject req)
        {
            var patrol = Rows("patrols").FirstOrDefault(p => (long)p["PatrolJobID"] == Long(req, "ID"));
            if (patrol == null) return Error(ERROR_NOT_FOUND, "Patrol job not found.");
            return Ok(new JObject { ["PatrolJobs"] = new JArray(PatrolReply(patrol)) });
        }

        private JObject RequestAssignment(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            var lot = LotByCompanyLotID(session, Long(req, "companyLotID"));
            if (lot == null) return Error(ERROR_NOT_FOUND, "Lot not found.");
            var lots = Bool(req, "allLotsForProperty") ? CompanyLots(session).Where(l => (long)l["PropertyID"] == (long)lot["PropertyID"]).ToList() : new List<JObject> { lot };

            var assigned = new JArray();
            foreach (var l in lots)
            {
                var patrol = Rows("patrols").FirstOrDefault(p => (long)p["CompanyLotID"] == (long)l["CompanyLotID"] && !Bool(p, "IsDeleted"));
                if (patrol == null)
                {
                    var property = Rows("properties").FirstOrDefault(p => (long)p["PropertyID"] == (long)l["PropertyID"]);
                    patrol = new JObject
                    {
                        ["PatrolJobID"] = ++lastPatrolJobID, ["CompanyLotID"] = l["CompanyLotID"], ["AccountName"] = property?["Name"] ?? l["Name"],
                        ["AccountCode"] = "L" + l["CompanyLotID"], ["JobDescription"] = "Patrol requested by driver", ["Reason"] = "Driver request",
                        ["Notes"] = "", ["ReceivedDate"] = DateTime.UtcNow,
                    };
                    ((JArray)data["patrols"]).Add(patrol);
                }
                if (!string.IsNullOrEmpty((string)patrol["AssignedUsername"]) && !string.Equals((string)patrol["AssignedUsername"], (string)session["Username"], StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                Assign(patrol, session);
                assigned.Add(PatrolReply(patrol));
            }
            if (assigned.Count == 0) return Error(ERROR_HELD_BY_OTHER, "The lot is patrolled by another driver.");
            return Ok(new JObject { ["PatrolJobs"] = assigned });
        }

        private JObject RequestCancellation(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            if (!OwnPatrol(req, session, out var patrol, out error)) return error;
            patrol["AssignedUsername"] = null;
            patrol["Status"] = "UNASSIGNED";
            patrol["StatusTime"] = DateTime.UtcNow;
            return Ok(new JObject { ["PatrolJobs"] = new JArray(PatrolReply(patrol)) });
        }

        private JObject SavePatrolStatus(JObject req)
        {
            if (!Session(req, out var session, out var error)) return error;
            if (!OwnPatrol(req, session, out var patrol, out error)) return error;
            string sStatus = Str(req, "status")?.Trim().ToUpperInvariant();
            if (string.IsNullOrEmpty(sStatus)) return Error(ERROR_BAD_REQUEST, "A status is required.");
            patrol["Status"] = sStatus;
            patrol["StatusTime"] = Date(req, "statusTime") ?? DateTime.UtcNow;
            return Ok(new JObject { ["PatrolJobs"] = new JArray(PatrolReply(patrol)) });
        }

        #endregion

        #region OpenALPR stand-in

        /// <summary>
        /// /v3/recognize_bytes: the body is the image as base64 (raw, as a JSON string, or as the
        /// form field image_bytes). Answers with the plate and region that a JPEG carries in its comment
        /// segment (COM, "PLATE REGION"; no plate without one) and the size in its frame header (SOFn).
        /// </summary>
        public (int, string) RecognizeBytes(string sSecretKey, string sCountry, string sBody, string sContentType)
        {
            // Only a missing or blank secret key is refused, and any other key passes, where the
            // OpenALPR cloud rejects a key it does not know; the country argument is never read,
            // though the cloud uses it to choose which plate formats to look for.
            if (string.IsNullOrWhiteSpace(sSecretKey)) return (401, ToJson(new { error = "secret_key is required" }));
            string sBase64 = (sBody ?? "").Trim();
            if ((sContentType ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                sBase64 = sBase64.Split('&').Select(p => p.Split('=', 2)).Where(p => p[0] == "image_bytes" && p.Length == 2).Select(p => Uri.UnescapeDataString(p[1].Replace('+', ' '))).FirstOrDefault() ?? "";
            }
            else if (sBase64.StartsWith("\""))
            {
                sBase64 = JsonConvert.DeserializeObject<string>(sBase64) ?? "";
            }
            byte[] image;
            try
            {
                image = Convert.FromBase64String(sBase64);
            }
            catch (FormatException)
            {
                image = new byte[0];
            }
            bool bJpeg = image.Length > 3 && image[0] == 0xFF && image[1] == 0xD8 && image[2] == 0xFF;
            bool bPng = image.Length > 8 && image[0] == 0x89 && image[1] == 0x50 && image[2] == 0x4E && image[3] == 0x47;
            if (!bJpeg && !bPng) return (400, ToJson(new { error = "No image received: image_bytes must be a base64 JPEG or PNG." }));

            // A PNG passes the check above but the segment walk below runs only for JPEG, so a PNG
            // gets no plate and a 0 by 0 size, where the cloud reports the plate it sees and the
            // picture's real dimensions.
            string sComment = "";
            int iWidth = 0, iHeight = 0;
            // The plate comes from the file's bytes, not from its pixels as in the cloud service:
            // the walk starts at offset 2, and each segment is 0xFF, a marker byte and a
            // big-endian length that counts its own two bytes, so a segment at 2 with length 16
            // puts the next one at 20; the walk stops at start-of-scan (0xDA), at a byte that is
            // not 0xFF, or at a length that runs past the end.
            for (int i = 2, n; bJpeg && i + 4 <= image.Length && image[i] == 0xFF && image[i + 1] != 0xDA && i + 2 + (n = image[i + 2] << 8 | image[i + 3]) <= image.Length; i += 2 + n)
            {
                if (image[i + 1] == 0xFE && sComment == "") sComment = System.Text.Encoding.ASCII.GetString(image, i + 4, n - 2).Trim();
                else if (image[i + 1] >= 0xC0 && image[i + 1] <= 0xCF && image[i + 1] != 0xC4 && image[i + 1] != 0xC8 && image[i + 1] != 0xCC) { iHeight = image[i + 5] << 8 | image[i + 6]; iWidth = image[i + 7] << 8 | image[i + 8]; }
            }
            string[] plate = sComment.Split(' ', 2);
            string sPlate = plate[0];
            var r = (JObject)data["recognition"] ?? new JObject();
            // Both confidence values come from the data file's recognition entry, or 0 without
            // one, and are the same for every image, where the cloud scores each reading.
            double dConfidence = (double?)r["confidence"] ?? 0, dRegionConfidence = (double?)r["region_confidence"] ?? 0;
            // Only one candidate is listed though requested_topn says 10, coordinates and vehicles
            // are empty, and timings and credit figures are fixed, where the cloud reports up to
            // the requested number of candidates, the plate's corners, measured times and the
            // account's credits.
            var result = new JObject
            {
                ["uuid"] = Guid.NewGuid().ToString(), ["data_type"] = "alpr_results", ["epoch_time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["processing_time"] = new JObject { ["plates"] = 1.0, ["total"] = 1.0 }, ["vehicles"] = new JArray(), ["img_height"] = iHeight, ["img_width"] = iWidth,
                ["results"] = sPlate == "" ? new JArray() : new JArray(new JObject
                {
                    ["plate"] = sPlate, ["confidence"] = dConfidence, ["region_confidence"] = dRegionConfidence, ["region"] = plate.Length > 1 ? plate[1] : "",
                    ["plate_index"] = 0, ["processing_time_ms"] = 1.0, ["vehicle_detected"] = false, ["matches_template"] = 0, ["requested_topn"] = 10,
                    ["candidates"] = new JArray(new JObject { ["plate"] = sPlate, ["confidence"] = dConfidence, ["matches_template"] = 0 }),
                    ["coordinates"] = new JArray(),
                }),
                ["credits_monthly_used"] = 0, ["version"] = 2, ["credits_monthly_total"] = 0, ["error"] = false,
                ["regions_of_interest"] = new JArray(), ["credit_cost"] = 1,
            };
            return (200, ToJson(result));
        }

        #endregion

        #region Helpers

        public IEnumerable<JObject> Rows(string sName) => ((JArray)data[sName]).OfType<JObject>();

        private long MaxOf(string sTable, string sField) => Rows(sTable).Select(r => (long?)r[sField] ?? 0).DefaultIfEmpty(0).Max();

        private static JToken Token(JObject o, string sName) => o?.GetValue(sName, StringComparison.OrdinalIgnoreCase);

        private static string Str(JObject o, string sName)
        {
            var t = Token(o, sName);
            return (t == null || t.Type == JTokenType.Null) ? null : (string)t;
        }

        private static long Long(JObject o, string sName)
        {
            var t = Token(o, sName);
            return (t == null || t.Type == JTokenType.Null) ? 0 : (long)t;
        }

        private static bool Bool(JObject o, string sName)
        {
            var t = Token(o, sName);
            return t != null && t.Type == JTokenType.Boolean && (bool)t;
        }

        /// <summary>
        /// A request time as UTC; times sent without an offset are taken as the device's local time.
        /// </summary>
        private static DateTime? Date(JObject o, string sName)
        {
            var t = Token(o, sName);
            if (t == null || t.Type == JTokenType.Null) return null;
            var time = t.Type == JTokenType.Date ? (DateTime)t : DateTime.Parse((string)t, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return time.Kind == DateTimeKind.Utc ? time : time.ToUniversalTime();
        }

        private static string Plate(string s) => new string((s ?? "").Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();

        private static JObject Ok(JObject o)
        {
            o.AddFirst(new JProperty("ErrorMessage", null));
            o.AddFirst(new JProperty("ErrorCode", 0));
            return o;
        }

        private static JObject Error(int iCode, string sMessage) => new JObject { ["ErrorCode"] = iCode, ["ErrorMessage"] = sMessage };

        private bool Session(JObject req, out JObject session, out JObject error)
        {
            sessions.TryGetValue(Long(req, "sessionID"), out session);
            error = session == null ? Error(ERROR_SESSION, "Session not found. Please log in again.") : null;
            return session != null;
        }

        private bool Violation(JObject req, string sField, out JObject violation, out JObject error)
        {
            long lID = Long(req, sField);
            violation = Rows("violations").FirstOrDefault(v => (long)v["violationID"] == lID);
            error = violation == null ? Error(ERROR_NOT_FOUND, $"Violation {lID} not found.") : null;
            return violation != null;
        }

        private bool OwnPatrol(JObject req, JObject session, out JObject patrol, out JObject error)
        {
            long lID = Long(req, "patrolJobID");
            patrol = Rows("patrols").FirstOrDefault(p => (long)p["PatrolJobID"] == lID && !Bool(p, "IsDeleted"));
            error = patrol == null ? Error(ERROR_NOT_FOUND, $"Patrol job {lID} not found.")
                : !string.Equals((string)patrol["AssignedUsername"], (string)session["Username"], StringComparison.OrdinalIgnoreCase) ? Error(ERROR_HELD_BY_OTHER, "The patrol job is not assigned to you.") : null;
            return error == null;
        }

        private JObject Company(long lCompanyID) => Rows("companies").FirstOrDefault(c => (long)c["CompanyID"] == lCompanyID);

        private JObject User(JObject session) => Rows("users").FirstOrDefault(u => string.Equals((string)u["Username"], (string)session["Username"], StringComparison.OrdinalIgnoreCase));

        private IEnumerable<JObject> CompanyLots(JObject session) => Rows("lots").Where(l => (long)l["CompanyID"] == (long)session["CompanyID"]);

        private JObject LotByCompanyLotID(JObject session, long lCompanyLotID) => CompanyLots(session).FirstOrDefault(l => (long)l["CompanyLotID"] == lCompanyLotID);

        private static JObject Context(JObject v) => new JObject
        {
            ["ID"] = v["violationID"], ["Status"] = v["status"],
        };

        private static void SetVehicle(JObject v, JObject req)
        {
            foreach (var f in new[] { "vehicleYear", "vehicleColor", "vehicleMake", "vehicleModel", "vin" }) v[f] = Str(req, f);
            v["license"] = Str(req, "license")?.Trim().ToUpperInvariant();
            v["licenseState"] = Str(req, "licenseState")?.Trim().ToUpperInvariant();
            v["vehicleDescription"] = string.Join(" ", new[] { "vehicleYear", "vehicleColor", "vehicleMake", "vehicleModel" }.Select(f => (string)v[f]).Where(s => !string.IsNullOrWhiteSpace(s)));
        }

        private static bool IsActive(JObject p)
        {
            var now = DateTime.UtcNow;
            var from = (DateTime?)p["ActivationDate"];
            var until = (DateTime?)p["ExpirationDate"];
            return !Bool(p, "CancelledFlag") && !Bool(p, "IsDeleted") && (from == null || from <= now) && (until == null || until > now);
        }

        private JObject Permit(JObject p, JObject lot)
        {
            var c = (JObject)p.DeepClone();
            var property = Rows("properties").FirstOrDefault(x => (long)x["PropertyID"] == (long)lot["PropertyID"]);
            c["ActiveFlag"] = IsActive(p);
            c["ExpiredFlag"] = (DateTime?)p["ExpirationDate"] <= DateTime.UtcNow;
            c["CompanyID"] = lot["CompanyID"];
            c["CompanyLotID"] = lot["CompanyLotID"];
            c["LotName"] = lot["Name"];
            c["PropertyID"] = lot["PropertyID"];
            c["PropertyName"] = property?["Name"];
            foreach (var f in new[] { "ActivationDate", "ExpirationDate" })
            {
                c[f + "AsString"] = ((DateTime?)p[f])?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            return c;
        }

        private JObject LotReply(JObject lot)
        {
            var c = (JObject)lot.DeepClone();
            var property = Rows("properties").FirstOrDefault(p => (long)p["PropertyID"] == (long)lot["PropertyID"]);
            c["PropertyName"] = property?["Name"];
            c["CorporationName"] = property?["CorporationName"];
            var open = Rows("violations").Where(v => (long)v["companyLotID"] == (long)lot["CompanyLotID"] && !Bool(v, "isDeleted")).ToList();
            c["SummaryCountWaiting"] = open.Count(v => (string)v["status"] == "NEW");
            c["SummaryCountViolation"] = open.Count(v => (string)v["status"] == "READY");
            c["SummaryCountTimestamp"] = DateTime.UtcNow;
            return c;
        }

        private JObject PatrolReply(JObject patrol)
        {
            var c = (JObject)patrol.DeepClone();
            var lot = Rows("lots").FirstOrDefault(l => (long)l["CompanyLotID"] == (long)patrol["CompanyLotID"]);
            if (lot != null)
            {
                var full = LotReply(lot);
                foreach (var f in new[] { "LotID", "PropertyName", "PhysicalAddress", "ParkingGarageFlag", "ParkingGarageHeightFeet", "ParkingGarageHeightInches" }) if (full[f] != null) c[f] = full[f];
                c["LotName"] = lot["Name"];
            }
            return c;
        }

        private static void Assign(JObject patrol, JObject session)
        {
            patrol["AssignedUsername"] = session["Username"];
            patrol["Status"] = "ASSIGNED";
            patrol["StatusTime"] = DateTime.UtcNow;
        }

        private static double Meters(double lat1, double lon1, double lat2, double lon2)
        {
            double r = 6371000, dLat = (lat2 - lat1) * Math.PI / 180, dLon = (lon2 - lon1) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * r * Math.Asin(Math.Sqrt(a));
        }

        #endregion
    }
}
