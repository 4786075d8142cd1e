/*
 * Abstract source of the app's login and logout activity types; subclasses supply them, and
 * NavigationHelperService starts the logout one.
 */
using QuameFen.Shared.Common;
using System;

namespace Shared.Legacy.Merged.Droid.Services.UITypes
{
    public abstract class UITypeServiceBase  : ObjectBase, IUITypeService
    {
        public abstract Type GetAppLoginActivity();
        public abstract Type GetAppLogoutActivity();

        public UITypeServiceBase()
            : base()
        {
        }
    }
}
