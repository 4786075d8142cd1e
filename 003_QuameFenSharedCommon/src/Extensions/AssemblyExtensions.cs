using System;
using System.Reflection;

namespace QuameFen.Shared.Common.Extensions
{
    public static class AssemblyExtensions
    {
        public static string GetVersion(this Assembly assembly, string prefix = "v")
        {
            var version = new AssemblyName(assembly.FullName);

            return $"{prefix}{version.Version.Major}.{version.Version.Minor}.{version.Version.Build}.{version.Version.Revision}";
        }
    }
}
