/*
 * Web service HTTP operations; Post is the zero default.
 */
namespace BririDex.Shared.Core.WebServices
{
    public enum OperationType
    {
        Post,
        Get,
    }
}
