/*
 * Contract for dialing one phone number, returning whether it succeeded.
 */
namespace BririDex.Shared.Core.DeviceServices
{
    public interface IPlatformPhone
    {
        bool Dial(string sPhoneNumber);
    }
}
