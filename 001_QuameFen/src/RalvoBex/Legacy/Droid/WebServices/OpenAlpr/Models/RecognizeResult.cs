/*
 * Newtonsoft.Json model for a plate recognition response. RecognizeResult holds the request
 * metadata, the credit counters and a list of Result entries; each Result holds its plate reading,
 * Candidate alternatives and Coordinates. Vehicle and region rectangles all reuse the
 * RegionsOfInterest type. JsonProperty attributes bind the snake_case keys, so renaming a property
 * does not change which JSON key it reads. IsError is the only logic, and it decides whether
 * OpenAlprService reports success.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RalvoBex.Legacy.Droid.WebServices.OpenAlpr.Models
{
    // Class to represent JSON for https://docs.openalpr.com/api/probable_plates.html
    public class RecognizeResult
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("data_type")]
        public string DataType { get; set; }

        [JsonProperty("epoch_time")]
        public long EpochTime { get; set; }

        [JsonProperty("processing_time")]
        public ProcessingTime ProcessingTime { get; set; }

        /// <summary>
        /// Vehicles and RegionsOfInterest share one rectangle type of x, y, width and height. Any
        /// change to RegionsOfInterest therefore also changes how vehicle boxes and each
        /// Result.VehicleRegion are read.
        /// </summary>
        [JsonProperty("vehicles")]
        public List<RegionsOfInterest> Vehicles { get; set; }

        [JsonProperty("img_height")]
        public long ImgHeight { get; set; }

        [JsonProperty("img_width")]
        public long ImgWidth { get; set; }

        [JsonProperty("results")]
        public List<Result> Results { get; set; }

        [JsonProperty("credits_monthly_used")]
        public long CreditsMonthlyUsed { get; set; }

        [JsonProperty("version")]
        public long Version { get; set; }

        [JsonProperty("credits_monthly_total")]
        public long CreditsMonthlyTotal { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("regions_of_interest")]
        public List<RegionsOfInterest> RegionsOfInterest { get; set; }

        [JsonProperty("credit_cost")]
        public long CreditCost { get; set; }

        /// <summary>
        /// Only an Error value equal to "false", ignoring case, counts as no error. Traced: null,
        /// empty or whitespace gives true; "False" gives false; any other text gives true.
        /// OpenAlprService turns a false answer here into Success = true.
        /// </summary>
        public bool IsError()
        {
            bool bIsError = false;
            if (String.IsNullOrWhiteSpace(Error))
                bIsError = true;

            else if (!Error.Equals("false", StringComparison.OrdinalIgnoreCase))
                bIsError = true;

            return bIsError;
        }
    }

    /// <summary>
    /// Timing figures for the request are kept as doubles, so fractional values are read without
    /// loss.
    /// </summary>
    public class ProcessingTime
    {
        [JsonProperty("plates")]
        public double Plates { get; set; }

        [JsonProperty("total")]
        public double Total { get; set; }
    }

    public class RegionsOfInterest
    {
        [JsonProperty("y")]
        public long Y { get; set; }

        [JsonProperty("x")]
        public long X { get; set; }

        [JsonProperty("height")]
        public long Height { get; set; }

        [JsonProperty("width")]
        public long Width { get; set; }
    }

    public class Result
    {
        [JsonProperty("plate")]
        public string Plate { get; set; }

        [JsonProperty("confidence")]
        public double Confidence { get; set; }

        [JsonProperty("region_confidence")]
        public long RegionConfidence { get; set; }

        [JsonProperty("vehicle_region")]
        public RegionsOfInterest VehicleRegion { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("plate_index")]
        public long PlateIndex { get; set; }

        [JsonProperty("processing_time_ms")]
        public double ProcessingTimeMs { get; set; }

        /// <summary>
        /// Candidates holds alternative readings for this result, each with its own confidence and
        /// template match, alongside the result's top-level Plate.
        /// </summary>
        [JsonProperty("candidates")]
        public List<Candidate> Candidates { get; set; }

        [JsonProperty("coordinates")]
        public List<Coordinate> Coordinates { get; set; }

        [JsonProperty("vehicle_detected")]
        public bool VehicleDetected { get; set; }

        [JsonProperty("matches_template")]
        public long MatchesTemplate { get; set; }

        [JsonProperty("requested_topn")]
        public long RequestedTopn { get; set; }
    }

    public class Candidate
    {
        [JsonProperty("matches_template")]
        public long MatchesTemplate { get; set; }

        [JsonProperty("plate")]
        public string Plate { get; set; }

        [JsonProperty("confidence")]
        public double Confidence { get; set; }
    }

    public class Coordinate
    {
        [JsonProperty("y")]
        public long Y { get; set; }

        [JsonProperty("x")]
        public long X { get; set; }
    }
}
