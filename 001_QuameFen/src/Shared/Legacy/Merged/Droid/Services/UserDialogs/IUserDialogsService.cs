/*
 * Contract for user dialogs: an alert with both a synchronous and an awaitable form, a confirm
 * that yields a bool, and a date selector that yields a nullable DateTime.
 */
using System;
using System.Threading.Tasks;

namespace Shared.Legacy.Merged.Droid.Services.UserDialogs
{
    public interface IUserDialogsService
    {
        #region Alert

        void Alert(string message, string title, string okText = null);

        Task AlertAsync(string message, string title, string okText = null);

        #endregion

        #region Confirm

        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);

        #endregion

        #region Date Selector

        Task<DateTime?> DateSelectorAsync(DateTime initial, string title, bool hideDay = false);

        #endregion
    }
}
