using System;
using QuameFen.Shared.Core.Models.Geolocation;
using QuameFen.Tests.Start;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.Background
{
    /// <summary>
    /// J34-J40 through the host, from the Application's start: the foreground service and the
    /// background models it keeps running.
    /// </summary>
    [Collection("BackEnd")]
    public class BackgroundTests
    {
        [Fact]
        public void A_location_change_reaches_the_position_model()
        {
            using var device = new StartHost();
            using var host = device.Boot();
            // The foreground service, which listens for fixes, starts half a second after OnCreate.
            Assert.Contains("RalvoBex is running", host.Act("wait 1"));

            host.Act("location 40.7128 -74.006");

            var position = TinyIoCContainer.Current.Resolve<GeolocationBackgroundModel>().LastPosition;
            Assert.Equal(40.7128, position.Latitude);
            Assert.Equal(-74.006, position.Longitude);
        }
    }
}
