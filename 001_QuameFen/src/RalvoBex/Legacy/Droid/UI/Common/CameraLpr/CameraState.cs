namespace RalvoBex.Legacy.Droid.UI.Common.CameraLpr
{
    public enum CameraState
    {
        /// <summary>
        /// The numbers follow the capture sequence: preview, focus lock, precapture, picture taken.
        /// </summary>
        STATE_PREVIEW = 0, // Showing camera preview.
        STATE_WAITING_LOCK = 1, // Waiting for the focus to be locked.
        STATE_WAITING_PRECAPTURE = 2, // Waiting for the exposure to be precapture state.
        STATE_WAITING_NON_PRECAPTURE = 3, // Waiting for the exposure state to be something other than precapture.
        STATE_PICTURE_TAKEN = 4 // Picture was taken.
    }
}
