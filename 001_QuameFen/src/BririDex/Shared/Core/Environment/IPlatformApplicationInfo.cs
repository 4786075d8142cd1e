/*
 * Read-only application and company names, app version and host system, as reported by the
 * platform.
 */
namespace BririDex.Shared.Core.Environment
{
    public interface IPlatformApplicationInfo
    {
        string AppName { get; }
        string AppShortName { get; }
        string AppVersion { get; }
        string CompanyName { get; }
        string CompanyShortName { get; }
        string HostSystem { get; }
    }
}
