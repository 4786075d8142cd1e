namespace TinyMessenger
{
    /// <summary>
    /// Base interface for a message. Defines the contents of a message.
    /// </summary>
    public interface ITinyMessage
    {
        /// <summary>
        /// The sender of the message, or null if not supported by the message implementation.
        /// </summary>
        object Sender { get; }
    }
}
