/*
 * Logging thresholds. A lower value lets more through: TRACE 0 keeps everything, INFO 1 drops
 * trace entries.
 */
namespace QuameFen.Shared.Common.Enums
{
    public enum LoggerLevelEnum
    {
        TRACE = 0,
        INFO = 1,
    }
}
