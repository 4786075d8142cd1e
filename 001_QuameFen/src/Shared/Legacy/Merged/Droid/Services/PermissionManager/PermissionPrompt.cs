/*
 * Holds the texts for an app dialog shown before a permission request. A prompt is usable only
 * when title, message and positive button are non-empty. A non-empty negative button makes it a
 * two-choice confirmation; without one it is shown as a single-button alert.
 */
using QuameFen.Shared.Common;
using Xamarin.Essentials;

namespace Shared.Legacy.Merged.Droid.Services.PermissionManager
{
    public class PermissionPrompt : ObjectBase
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string PositiveButton { get; set; }

        public string NegativeButton { get; set; }

        public PermissionPrompt()
            : base()
        {
        }

        public bool IsValid()
        {
            return (!string.IsNullOrEmpty(Title) && !string.IsNullOrEmpty(Message) && !string.IsNullOrEmpty(PositiveButton));
        }

        public bool IsConfirmation()
        {
            return (!string.IsNullOrEmpty(NegativeButton));
        }

        public bool IsAlert()
        {
            return (!this.IsConfirmation());
        }
    }
}
