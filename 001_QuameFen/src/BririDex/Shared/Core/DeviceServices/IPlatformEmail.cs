/*
 * Contract for sending one email to a list of recipients, returning success.
 */
using System.Collections.Generic;

namespace BririDex.Shared.Core.DeviceServices
{
    public interface IPlatformEmail
    {
        bool SendEmail(List<string> sRecipients, string sSubject, string sBody);
    }
}
