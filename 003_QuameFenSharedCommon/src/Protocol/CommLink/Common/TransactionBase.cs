/*
 * Shared base for Request and Response that adds nothing to ObjectBase.
 */
namespace QuameFen.Shared.Common.Protocol.CommLink.Common
{
    public class TransactionBase : ObjectBase
    {        
    }
}
