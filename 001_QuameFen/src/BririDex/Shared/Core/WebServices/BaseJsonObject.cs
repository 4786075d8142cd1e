using Newtonsoft.Json;

namespace BririDex.Shared.Core.WebServices
{
    /// <summary>
    /// Base of the data objects carried inside web service payloads.
    /// </summary>
    public class BaseJsonObject
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
