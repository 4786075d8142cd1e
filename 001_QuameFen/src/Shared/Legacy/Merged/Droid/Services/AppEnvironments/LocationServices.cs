/*
 * Holds two location flags; ToString gives caret-joined pairs such as
 * Available=True^Enabled=False.
 */
namespace Shared.Legacy.Merged.Droid.Services.AppEnvironments
{
    public class LocationServices
    {
        public bool Available { get; set; }
        public bool Enabled { get; set; }

        public override string ToString()
        {
            return $"Available={Available}^Enabled={Enabled}";
        }
    }
}
