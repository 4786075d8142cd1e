/*
 * Hands out the three screen caches, for LPR assistant, violation adding and plate checking,
 * through read-only properties.
 */
using RalvoBex.Legacy.Droid.Services.Cache.CheckPlate;
using RalvoBex.Legacy.Droid.Services.Cache.LprAssistant;
using RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd;

namespace RalvoBex.Legacy.Droid.Services.Cache
{
    public interface ICacheService
    {
        LprAssistantCache LprAssistantCache { get; }
        ViolationAddCache ViolationAddCache { get; }
        CheckPlateCache CheckPlateCache { get; }
    }
}
