/*
 * Screen lifecycle hooks: initialize from an Android Bundle, asynchronous populate and refresh,
 * then pause and cleanup.
 */
using Android.OS;
using System.Threading.Tasks;

namespace BririDex.Shared.Core.UI.UnifiedFramework
{
    public interface IUnifiedFrameworkScreen
    {
        void UfInitializeScreen(Bundle oBundle);
        Task UfPopulateScreen();
        void UfPauseScreen();
        void UfCleanupScreen();
        Task UfRefreshScreen();
    }
}
