/*
 * View roles for coordination, numbered from one, so a zero value matches no named role.
 */
namespace BririDex.Shared.Core.UI.ViewCoordination
{
    public enum CoordinatedViewType
    {
        Content = 1,
        Activity = 2,
        Success = 3,
        Failure = 4,
    }
}
