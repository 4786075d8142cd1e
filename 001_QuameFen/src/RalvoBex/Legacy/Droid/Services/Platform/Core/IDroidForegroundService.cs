/*
 * Contract to queue one work item on a foreground service, returning success.
 */
namespace RalvoBex.Legacy.Droid.Services.Platform.Core
{
    public interface IDroidForegroundService
    {
        bool Enqueue(DroidServiceWorkItem droidServiceWorkItem);
    }
}
