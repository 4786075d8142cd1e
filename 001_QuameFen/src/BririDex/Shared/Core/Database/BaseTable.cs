using QuameFen.Shared.Common;

namespace BririDex.Shared.Core.Database
{
    /// <summary>
    /// Root of every table row. It maps no column of its own, so each table declares its own key;
    /// its text form is the row's JSON, as the models log it.
    /// </summary>
    public class BaseTable : ObjectBase
    {
    }
}
