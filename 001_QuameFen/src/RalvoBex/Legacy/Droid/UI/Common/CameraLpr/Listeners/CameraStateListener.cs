/*
 * Reports how opening the camera device ended back to the owner. Each of the three outcomes
 * releases mCameraOpenCloseLock. A successful open stores the device and builds the preview
 * session. Disconnection and errors close the device and clear the owner's reference, and an error
 * also finishes the owner's activity.
 */
namespace RalvoBex.Legacy.Droid.UI.Common.CameraLpr.Listeners
{
    using Android.Hardware.Camera2;
    using System;

    public class CameraStateListener : CameraDevice.StateCallback
    {
        private readonly ICameraLprFragment owner;

        public CameraStateListener(ICameraLprFragment owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            this.owner = owner;
        }

        public override void OnOpened(CameraDevice cameraDevice)
        {
            //  Release the lock when done preparing the camera preview
            owner.mCameraOpenCloseLock.Release();
            // The device must be stored before CreateCameraPreviewSession, which runs right after
            // and works on the owner.
            owner.mCameraDevice = cameraDevice;
            owner.CreateCameraPreviewSession();
        }

        public override void OnDisconnected(CameraDevice cameraDevice)
        {
            owner.mCameraOpenCloseLock.Release();
            cameraDevice.Close();
            // Clearing the reference after Close leaves the owner holding no closed device.
            owner.mCameraDevice = null;
        }

        public override void OnError(CameraDevice cameraDevice, [Android.Runtime.GeneratedEnum] CameraError error)
        {
            owner.mCameraOpenCloseLock.Release();
            cameraDevice.Close();
            owner.mCameraDevice = null;
            // Only errors end the activity; a disconnect leaves it open with no camera device.
            owner?.Activity?.Finish();
        }
    }
}
