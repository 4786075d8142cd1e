namespace QuameFen.Shared.Core.Models.Common
{
    /// <summary>
    /// Base of the long-lived models that work in the background; each subscribes to the messenger
    /// events it acts on when it is created.
    /// </summary>
    public class RangerBackgroundModel : RangerModel
    {
        public RangerBackgroundModel() : base()
        {
            SubscribeToMessengerEvents();
        }

        /// <summary>
        /// Returns whether anything was subscribed.
        /// </summary>
        protected virtual bool SubscribeToMessengerEvents()
        {
            return false;
        }
    }
}
