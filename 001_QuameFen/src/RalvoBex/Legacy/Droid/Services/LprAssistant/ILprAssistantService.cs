/*
 * Contract to reset all LPR assistant state, returning success.
 */
namespace RalvoBex.Legacy.Droid.Services.LprAssistant
{
    public interface ILprAssistantService
    {
        bool ResetEverything();
    }
}
