namespace QuameFen.Shared.Common.Protocol.CommLink.Common
{
    /// <summary>
    /// Marks a request message.
    /// </summary>
    public interface IRequest
    {
    }
}
