/*
 * Raises an alert with a title, message, navigation target of type T and priority, optionally
 * audible.
 */
namespace BririDex.Shared.Core.UI.Alert
{
    public interface IAlertManager<T>
    {
        bool Refresh();
        bool Notify(string sTitle, string sMessage, T eNavigation, AlertPriority ePriority);
        bool Notify(string sTitle, string sMessage, T eNavigation, AlertPriority ePriority, bool bAudible);
    }
}
