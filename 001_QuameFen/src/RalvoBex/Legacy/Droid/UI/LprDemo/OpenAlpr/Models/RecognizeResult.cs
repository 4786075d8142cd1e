/*
 * Data shapes for the JSON body returned by plate recognition, read with Newtonsoft.Json. Each
 * JsonProperty maps a snake_case key onto a PascalCase property. Keys absent from the body leave
 * properties at their defaults: null lists and strings, zero numbers and false.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace RalvoBex.Legacy.Droid.UI.LprDemo.OpenAlpr.Models {
    /// <summary>
    /// Root of the response. The fragment reads Error and the first entry of Results from it.
    /// </summary>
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
        /// Vehicle boxes reuse the RegionsOfInterest shape: an x/y origin plus width and height.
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

        /// <summary>
        /// Typed as a string. The fragment treats "false" in any letter case as success and shows
        /// any other text as the error message.
        /// </summary>
        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("regions_of_interest")]
        public List<RegionsOfInterest> RegionsOfInterest { get; set; }

        [JsonProperty("credit_cost")]
        public long CreditCost { get; set; }
    }

    /// <summary>
    /// Rectangle used for regions of interest, for vehicles and for a result's vehicle region.
    /// </summary>
    public class RegionsOfInterest {
        [JsonProperty("y")]
        public long Y { get; set; }

        [JsonProperty("x")]
        public long X { get; set; }

        [JsonProperty("height")]
        public long Height { get; set; }

        [JsonProperty("width")]
        public long Width { get; set; }
    }

    public class Result {
        [JsonProperty("plate")]
        public string Plate { get; set; }

        /// <summary>
        /// The fragment prints this value to one decimal place followed by a percent sign.
        /// </summary>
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
        /// Alternative readings of the same plate, each with its own confidence.
        /// </summary>
        [JsonProperty("candidates")]
        public List<Candidate> Candidates { get; set; }

        /// <summary>
        /// Points outlining the detected plate, each given as an x/y pair.
        /// </summary>
        [JsonProperty("coordinates")]
        public List<Coordinate> Coordinates { get; set; }

        [JsonProperty("vehicle_detected")]
        public bool VehicleDetected { get; set; }

        [JsonProperty("matches_template")]
        public long MatchesTemplate { get; set; }

        [JsonProperty("requested_topn")]
        public long RequestedTopn { get; set; }
    }

    public class Candidate {
        [JsonProperty("matches_template")]
        public long MatchesTemplate { get; set; }

        [JsonProperty("plate")]
        public string Plate { get; set; }

        [JsonProperty("confidence")]
        public double Confidence { get; set; }
    }

    public class Coordinate {
        [JsonProperty("y")]
        public long Y { get; set; }

        [JsonProperty("x")]
        public long X { get; set; }
    }

    public class ProcessingTime {
        [JsonProperty("plates")]
        public double Plates { get; set; }

        [JsonProperty("total")]
        public double Total { get; set; }
    }

}
