/*
 * Unit of work for a foreground service queue: a name, the local time it was created, and an async
 * delegate to run. The delegate is left out of JSON serialisation.
 */
using Newtonsoft.Json;
using QuameFen.Shared.Common;
using System;
using System.Threading.Tasks;

namespace RalvoBex.Legacy.Droid.Services.Platform.Core
{
    public class DroidServiceWorkItem : ObjectBase
    {
        public string Name { get; set; }
        public DateTime Created { get; }

        [JsonIgnore]
        public Func<Task> FuncAsync { get; set; }

        public DroidServiceWorkItem()
        {
            this.Created = DateTime.Now;
        }
    }
}
