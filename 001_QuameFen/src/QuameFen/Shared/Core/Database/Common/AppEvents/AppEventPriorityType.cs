/*
 * App event priorities, with values growing from Verbose to Critical.
 */
namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    public enum AppEventPriorityType
    {
        Verbose = 10,
        Informative = 20,
        Critical = 30,
    }
}
