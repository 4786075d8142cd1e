using QuameFen.Shared.Core.Models.Common;

namespace QuameFen.Shared.Core.Models.Push
{
    /// <summary>
    /// The push projects' model that RalvoBexApplication registers; the app has no push transport,
    /// so it receives nothing.
    /// </summary>
    public class PushBackgroundModel : RangerBackgroundModel
    {
        public PushBackgroundModel() : base()
        {

        }
    }
}
