/*
 * App event categories spaced by ten, from CloudStorage at 10 to Notification at 70.
 */
namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    public enum AppEventCategoryType
    {
        CloudStorage = 10,
        Communication = 20,
        Database = 30,
        General = 40,
        Location = 50,
        Session = 60,
        Notification = 70,
    }
}
