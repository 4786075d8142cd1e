/*
 * Contract for one application-level initialization step that returns success.
 */
namespace BririDex.Shared.Core.UI.UnifiedFramework
{
    public interface IUnifiedFrameworkApplication
    {
        bool UfInitializeApplication();
    }
}
