/*
 * LPR result status: default, success, marginal or failure.
 */
namespace RalvoBex.Legacy.Droid.UI.Common.CameraLpr.LprResults
{
    public enum LprStatusMode
    {
        Default,
        Success,
        Marginal,
        Failure,
    }
}
