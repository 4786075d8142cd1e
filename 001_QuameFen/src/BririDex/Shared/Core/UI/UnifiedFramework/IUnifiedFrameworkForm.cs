using Android.Views;
using Android.OS;
using System.Threading.Tasks;

namespace BririDex.Shared.Core.UI.UnifiedFramework
{
    /// <summary>
    /// This interface should be implemeneted on Android.App.Fragment derived Form (fragment UI) controllers.
    /// </summary>
    public interface IUnifiedFrameworkForm
    {
        View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle);
        void UfInitializeForm(View oView, Bundle oBundle);
        Task UfPopulateForm();
        Task UfRefreshForm();
    }
}
