/*
 * Work queue of T: start it, ask it to stop, and Tickle it with no item, one item or a list.
 */
using System.Collections.Generic;

namespace RalvoBex.Legacy.Droid.Services.Platform.Threading
{
    public interface IThreadedWorkQueue<T>
    {
        bool Start(bool bImmediateDelayExpiration = true);
        bool PleaseStop();
        bool Tickle();
        bool Tickle(T oParameter);
        bool Tickle(List<T> oParameters);
    }
}
