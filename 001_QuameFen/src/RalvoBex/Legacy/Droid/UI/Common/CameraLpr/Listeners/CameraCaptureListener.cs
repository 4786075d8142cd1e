/*
 * Drives the still-photo sequence from camera capture results: each result, full or partial, is
 * checked against the owner's mState. Waiting for focus lock either captures right away or starts
 * the precapture metering, and the precapture states wait for auto-exposure to enter and then
 * leave precapture before capturing. Each path that triggers a capture first sets mState to
 * STATE_PICTURE_TAKEN; the switch has no case for that state, so later results take no action.
 */
namespace RalvoBex.Legacy.Droid.UI.Common.CameraLpr.Listeners
{
    using Android.Hardware.Camera2;
    using System;

    public class CameraCaptureListener : CameraCaptureSession.CaptureCallback
    {
        private readonly ICameraLprFragment owner;

        public CameraCaptureListener(ICameraLprFragment owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            this.owner = owner;
        }

        public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
        {
            // Full and partial results go through the same logic, so whichever arrives first can
            // advance the state.
            Process(result);
        }

        public override void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult)
        {
            Process(partialResult);
        }

        private void Process(CaptureResult result)
        {
            CameraState state = owner.mState;
            switch (state)
            {
                // Besides preview, STATE_PICTURE_TAKEN and any other state not listed also fall
                // through with no action.
                case CameraState.STATE_PREVIEW:
                    {
                        // We have nothing to do when the camera preview is working normally.
                        break;
                    }
                case CameraState.STATE_WAITING_LOCK:
                    {
                        var afState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAfState);
                        // A missing or inactive autofocus state means there is no focus lock to
                        // wait for, so the picture is taken at once.
                        if (afState == null ||
                            (int)ControlAFState.Inactive == afState.IntValue())
                        {
                            owner.mState = CameraState.STATE_PICTURE_TAKEN;
                            owner.CaptureStillPicture();
                        }
                        else if (((int)ControlAFState.FocusedLocked == afState.IntValue()) ||
                                 ((int)ControlAFState.NotFocusedLocked == afState.IntValue()))
                        {
                            // ControlAeState can be null on some devices
                            var aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
                            // A converged or unreported exposure captures now; otherwise
                            // RunPrecaptureSequence starts metering, and later results continue in
                            // the precapture states.
                            if (aeState == null ||
                                (int)ControlAEState.Converged == aeState.IntValue())
                            {
                                owner.mState = CameraState.STATE_PICTURE_TAKEN;
                                owner.CaptureStillPicture();
                            }
                            else
                            {
                                owner.RunPrecaptureSequence();
                            }
                        }

                        break;
                    }
                case CameraState.STATE_WAITING_PRECAPTURE:
                    {
                        // ControlAeState can be null on some devices
                        var aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
                        // Moves on once exposure enters precapture or reports that flash is
                        // required; other states wait for a later result.
                        if (aeState == null ||
                            (int)ControlAEState.Precapture == aeState.IntValue() ||
                            (int)ControlAEState.FlashRequired == aeState.IntValue())
                        {
                            owner.mState = CameraState.STATE_WAITING_NON_PRECAPTURE;
                        }
                        break;
                    }
                case CameraState.STATE_WAITING_NON_PRECAPTURE:
                    {
                        // ControlAeState can be null on some devices
                        var aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
                        // The capture happens once exposure has left precapture; for example,
                        // Precapture, Precapture, Converged captures on the third result.
                        if (aeState == null ||
                            (int)ControlAEState.Precapture != aeState.IntValue())
                        {
                            owner.mState = CameraState.STATE_PICTURE_TAKEN;
                            owner.CaptureStillPicture();
                        }
                        break;
                    }
            }
        }
    }
}
