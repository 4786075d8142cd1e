// Stand-in for Microsoft.AppCenter: nothing is sent anywhere; Start records the secret's presence and the services named.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> started = new List<Type>();
        public static bool Configured { get; private set; }
        public static IReadOnlyList<Type> StartedServices => started.ToList();
        public static void Start(string appSecret, params Type[] services)
        {
            Configured = !string.IsNullOrEmpty(appSecret);
            foreach (var s in services) if (!started.Contains(s)) started.Add(s);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        Analytics() { }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        Crashes() { }
    }
}
