/*
 * Bundles location, permission and execution details for JSON. Json.NET skips the three objects
 * and writes their ToString text instead, under the names LocationServices, Permissions and
 * Execution; a null part writes null. The string setters discard their input, so reading JSON back
 * leaves the objects as the constructor made them.
 */
using Newtonsoft.Json;
using Xamarin.Essentials;
using static System.Net.Mime.MediaTypeNames;

namespace Shared.Legacy.Merged.Droid.Services.AppEnvironments
{
    public class AppEnvironment
    {
        [JsonIgnore]
        public LocationServices LocationServices { get; set; }

        [JsonProperty("LocationServices")]
        public string LocationServicesAsString
        {
            get { return this.LocationServices?.ToString(); }
            set { }
        }

        [JsonIgnore]
        public Permissions Permissions { get; set; }

        [JsonProperty("Permissions")]
        public string permissionsAsString
        {
            get { return this.Permissions?.ToString(); }
            set { }
        }

        [JsonIgnore]
        public Execution Execution { get; set; }

        [JsonProperty("Execution")]
        public string ExecutionAsString
        {
            get { return this.Execution?.ToString(); }
            set { }
        }

        public AppEnvironment()

        {
            this.LocationServices = new LocationServices();
            this.Permissions = new Permissions();
            this.Execution = new Execution();
        }
    }
}
