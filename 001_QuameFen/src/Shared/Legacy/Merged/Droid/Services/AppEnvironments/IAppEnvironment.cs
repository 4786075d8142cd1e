 
/*
 * Marks objects that carry a readable and writable AppEnvironment value.
 */
namespace Shared.Legacy.Merged.Droid.Services.AppEnvironments
{
    public interface IAppEnvironment
    {
        AppEnvironment AppEnvironment { get; set; }
    }
}
