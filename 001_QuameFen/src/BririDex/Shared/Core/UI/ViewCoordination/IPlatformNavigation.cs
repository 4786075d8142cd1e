/*
 * Contract to turn backward navigation on or off, returning success.
 */
namespace BririDex.Shared.Core.UI.ViewCoordination
{
    public interface IPlatformNavigation
    {
        bool EnableBackwardkNavigation(bool bEnabled);
    }
}
