/*
 * Holds one instance each of the LPR assistant, violation-add and check-plate caches, all created
 * when the service is constructed. The properties are getter-only, so callers always get the same
 * instances and reset them through these properties.
 */
using RalvoBex.Legacy.Droid.Services.Cache.LprAssistant;
using RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd;
using RalvoBex.Legacy.Droid.Services.Cache.CheckPlate;

namespace RalvoBex.Legacy.Droid.Services.Cache
{
    public class CacheService : ICacheService
    {
        public LprAssistantCache LprAssistantCache { get; }
        public ViolationAddCache ViolationAddCache { get; }
        public CheckPlateCache CheckPlateCache { get; }

        public CacheService()
        {
            this.LprAssistantCache = new LprAssistantCache();
            this.ViolationAddCache = new ViolationAddCache();
            this.CheckPlateCache = new CheckPlateCache();
        }
    }
}
