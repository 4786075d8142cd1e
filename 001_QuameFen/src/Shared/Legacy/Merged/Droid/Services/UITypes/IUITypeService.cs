/*
 * Contract that lets shared code ask which activity types handle login and logout.
 */
using System;

namespace Shared.Legacy.Merged.Droid.Services.UITypes
{
    public interface IUITypeService
    {
        Type GetAppLoginActivity();
        Type GetAppLogoutActivity();
    }
}
