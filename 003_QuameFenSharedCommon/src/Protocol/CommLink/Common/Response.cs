/*
 * Response type combining TransactionBase with IResponse, adding no members.
 */
namespace QuameFen.Shared.Common.Protocol.CommLink.Common
{
    public class Response : TransactionBase, IResponse
    {        
    }
}
