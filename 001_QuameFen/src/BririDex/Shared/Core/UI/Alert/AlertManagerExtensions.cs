/*
 * Lets callers notify through any alert manager without naming a priority.
 */
namespace BririDex.Shared.Core.UI.Alert
{
    public static class AlertManagerExtensions
    {
        /// <summary>
        /// Notifies at normal priority.
        /// </summary>
        public static bool Notify<T>(this IAlertManager<T> oAlertManager, string sTitle, string sMessage, T eNavigation)
        {
            // Passes AlertPriority.Normal to the interface overload.
            return oAlertManager.Notify(sTitle, sMessage, eNavigation, AlertPriority.Normal);
        }
    }
}
