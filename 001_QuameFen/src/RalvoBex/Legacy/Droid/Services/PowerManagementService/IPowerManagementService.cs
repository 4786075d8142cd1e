/*
 * Acquires, releases and queries a CPU lock, each returning a boolean.
 */
namespace RalvoBex.Legacy.Droid.Services.PowerManagementService
{
    public interface IPowerManagementService
    {
        bool AcquireCpuLock();
        bool ReleaseCpuLock();
        bool HasCpuLock();
    }
}
