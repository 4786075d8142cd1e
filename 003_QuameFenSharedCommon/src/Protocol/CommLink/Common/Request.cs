/*
 * Request type combining TransactionBase with IRequest, adding no members.
 */
namespace QuameFen.Shared.Common.Protocol.CommLink.Common
{
    public class Request : TransactionBase, IRequest
    {        
    }
}
