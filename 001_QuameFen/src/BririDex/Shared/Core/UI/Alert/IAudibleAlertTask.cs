/*
 * Contract to start an audible alert task and to ask it to stop.
 */
namespace BririDex.Shared.Core.UI.Alert
{
    public interface IAudibleAlertTask
    {
        bool Start();
        bool PleaseStop();
    }
}
