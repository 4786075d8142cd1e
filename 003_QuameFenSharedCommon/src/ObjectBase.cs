using QuameFen.Shared.Common.Extensions;

namespace QuameFen.Shared.Common
{
    /// <summary>
    /// Common root of the shared classes. Its text form is the object's JSON, enums by name.
    /// </summary>
    public class ObjectBase
    {
        public override string ToString()
        {
            return this.ToJson();
        }
    }
}
