namespace QuameFen.Shared.Common.Protocol.CommLink.Common
{
    /// <summary>
    /// Marks a response message.
    /// </summary>
    public interface IResponse
    {
    }
}
