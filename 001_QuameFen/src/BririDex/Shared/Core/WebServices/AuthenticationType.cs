/*
 * Web service authentication choices, none or Basic; None is the zero default.
 */
namespace BririDex.Shared.Core.WebServices
{
    public enum AuthenticationType
    {
        None,
        Basic,
    }
}
