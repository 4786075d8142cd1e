/*
 * Shows Android dialogs and turns their button callbacks into awaitable results. Each method posts
 * its dialog to the main thread and builds it on Platform.CurrentActivity. The async versions then
 * await a TaskCompletionSource that the dialog's listeners complete. The dialogs are
 * non-cancelable, so only a button, or the date picker's cancel callback, ends the wait. Missing
 * button texts fall back to OK and Cancel.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Common;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Shared.Legacy.Merged.Droid.Services.UserDialogs
{
    public class UserDialogsService : ObjectBase, IUserDialogsService
    {
        private const string OK_TEXT = "OK";
        private const string CANCEL_TEXT = "Cancel";

        public UserDialogsService()
            : base()
        {
        }

        /// <summary>
        /// Returns at once, before the dialog shows; its button only closes the dialog.
        /// </summary>
        public void Alert(string message, string title, string okText = null)
        {
            okText = okText ?? OK_TEXT;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                new AlertDialog.Builder(Platform.CurrentActivity)
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetPositiveButton(okText, (senderAlert, args) => { })
                    .SetCancelable(false)
                    .Show();
            });
        }

        public async Task AlertAsync(string message, string title, string okText = null)
        {
            okText = okText ?? OK_TEXT;

            // Only the OK button completes this, so the await lasts until the user taps it.
            var tcs = new TaskCompletionSource<bool>();

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                new AlertDialog.Builder(Platform.CurrentActivity)
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetPositiveButton(okText, (senderAlert, args) =>
                    {
                        tcs.TrySetResult(true);
                    })
                    .SetCancelable(false)
                    .Show();
            });

            try
            {
                await tcs.Task;
            }
            catch (System.Threading.Tasks.TaskCanceledException e)
            {
                // ignored
            }
        }

        /// <summary>
        /// Returns true for the positive button and false for the negative one; TrySetResult keeps
        /// the first tap's answer.
        /// </summary>
        public async Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
        {
            okText = okText ?? OK_TEXT;
            // Null texts fall back to OK and Cancel, so a null cancel text still shows a second
            // button.
            cancelText = cancelText ?? CANCEL_TEXT;

            var tcs = new TaskCompletionSource<bool>();

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                new AlertDialog.Builder(Platform.CurrentActivity)
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetPositiveButton(okText, (senderAlert, args) =>
                    {
                        tcs.TrySetResult(true);
                    })
                    .SetNegativeButton(cancelText, (senderAlert, args) =>
                    {
                        tcs.TrySetResult(false);
                    })
                    .SetCancelable(false)
                    .Show();
            });

            bool confirmed = false;

            try
            {
                confirmed = await tcs.Task;
            }
            catch (System.Threading.Tasks.TaskCanceledException e)
            {
                // ignore
            }

            return confirmed;
        }

        /// <summary>
        /// Returns the chosen date with its time at midnight, or null when the picker is cancelled.
        /// hideDay hides the day column, but the date returned still includes a day.
        /// </summary>
        public async Task<DateTime?> DateSelectorAsync(DateTime initial, string title, bool hideDay = false)
        {
            var tcs = new TaskCompletionSource<DateTime>();
            // The activity is read on the calling thread, before the dialog is posted.
            var context = Platform.CurrentActivity;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                var dateSetListener = new DatePickerDialogListener(tcs);
                var dialog = new DatePickerDialog(context);

                dialog.SetTitle(title);
                dialog.SetCancelable(false);
                dialog.DatePicker.DateTime = initial;

                if (hideDay)
                {
                    // Looks up the framework's id for the picker's day column; if no view has that
                    // id, the picker is left unchanged.
                    int dayId = context.Resources.GetIdentifier("day", "id", "android");
                    var dayView = dialog.DatePicker.FindViewById(dayId);
                    if (dayView != null)
                        dayView.Visibility = ViewStates.Gone;
                }

                // One listener handles both outcomes: a set date completes tcs with the date, and
                // a cancel cancels it.
                dialog.SetOnDateSetListener(dateSetListener);
                dialog.SetOnCancelListener(dateSetListener);
                dialog.Show();
            });

            DateTime? result = null;

            try
            {
                // A cancel makes this await throw TaskCanceledException, which is caught, so the
                // result stays null.
                result = await tcs.Task;
            }
            catch (System.Threading.Tasks.TaskCanceledException e)
            {
                // ignore
            }

            return result;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so that Android can hold it and call it as a Java
        /// listener.
        /// </summary>
        private class DatePickerDialogListener : Java.Lang.Object, DatePickerDialog.IOnDateSetListener, IDialogInterfaceOnCancelListener
        {
            private TaskCompletionSource<DateTime> Tcs { get; }

            public DatePickerDialogListener(TaskCompletionSource<DateTime> tcs)
            {
                Tcs = tcs;
            }

            public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth)
            {
                // Android reports months from 0, so month 0 becomes 1 (January) and month 11
                // becomes 12 (December).
                var date = new DateTime(year, month + 1, dayOfMonth);

                Tcs?.TrySetResult(date);
            }

            public void OnCancel(IDialogInterface dialog)
            {
                // TrySetCanceled does nothing if a date has already been set.
                Tcs?.TrySetCanceled();
            }
        }
    }
}
