/*
 * Shows or hides a platform view and compares two views for sameness.
 */
namespace BririDex.Shared.Core.UI.ViewCoordination
{
    public interface IPlatformView
    {
        bool Show();
        bool Hide();

        bool SamePlatformView(IPlatformView oView);
    }
}
