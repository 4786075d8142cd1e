/*
 * Tells shared code, through the overridden UITypeServiceBase members, which activity classes this
 * app uses for login and logout.
 */
using System;
using RalvoBex.Legacy.Droid.UI.Login;
using RalvoBex.Legacy.Droid.UI.Logout;
using Shared.Legacy.Merged.Droid.Services.UITypes;

namespace RalvoBex.Legacy.Droid.Services.UITypes
{
    public class UITypeService : UITypeServiceBase
    {
        public override Type GetAppLoginActivity()
        {
            return typeof(LoginActivity);
        }

        public override Type GetAppLogoutActivity()
        {
            return typeof(LogoutActivity);
        }
    }
}
