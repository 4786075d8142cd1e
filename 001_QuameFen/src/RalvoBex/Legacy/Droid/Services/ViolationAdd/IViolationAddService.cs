/*
 * Contract to reset all violation-add state or only its LPR part.
 */
namespace RalvoBex.Legacy.Droid.Services.ViolationAdd
{
    public interface IViolationAddService
    {
        bool ResetEverything();
        bool ResetLprOnly();
    }
}
