/*
 * Asks the user to confirm before the camera permission request. OK asks the parent fragment for
 * the camera permission, using the request code kept in the fragment's Arguments bundle; Cancel
 * finishes the parent fragment's activity. The two listener classes hold no reference to the
 * dialog, so OnCreateDialog saves the parent fragment in a static field that both listeners read.
 */
namespace RalvoBex.Legacy.Droid.UI.Common.CameraLpr
{
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Runtime;
    using AndroidX.Legacy.App;
    using Java.Lang;

    public class ConfirmationDialog : DialogFragment
    {
        /// <summary>
        /// Static, so it is shared by every instance and holds whichever parent fragment most
        /// recently created a dialog.
        /// </summary>
        private static Fragment mParent;
        private const string ArgRequestCode = "request_code";

        /// <summary>
        /// Falls back to 0 when the dialog was built without arguments, as with the parameterless
        /// constructor.
        /// </summary>
        int RequestCode => Arguments != null ? Arguments.GetInt(ArgRequestCode) : 0;

        /// <summary>
        /// Android re-creates fragments through a public parameterless constructor, which is why
        /// the request code lives in Arguments rather than a field.
        /// </summary>
        public ConfirmationDialog()
        {
        }

        public ConfirmationDialog(int requestCode)
        {
            var args = new Bundle();
            args.PutInt(ArgRequestCode, requestCode);
            Arguments = args;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            mParent = ParentFragment;

            return new AlertDialog.Builder(Activity)
           .SetMessage(Resource.String.request)
           .SetPositiveButton(Android.Resource.String.Ok, new PositiveListener(RequestCode))
           .SetNegativeButton(Android.Resource.String.Cancel, new NegativeListener())
           .Create();
        }

        private class PositiveListener : Java.Lang.Object, IDialogInterfaceOnClickListener
        {
            int RequestCode { get; }

            public PositiveListener(int requestCode)
            {
                RequestCode = requestCode;
            }

            public void OnClick(IDialogInterface dialog, int which)
            {
                // Permission results go back to mParent, which must have been set by
                // OnCreateDialog before any button can be clicked.
                FragmentCompat.RequestPermissions(ConfirmationDialog.mParent, new string[] { Android.Manifest.Permission.Camera }, RequestCode);
            }
        }

        private class NegativeListener : Java.Lang.Object, IDialogInterfaceOnClickListener
        {
            public void OnClick(IDialogInterface dialog, int which)
            {
                var activity = ConfirmationDialog.mParent.Activity;
                activity?.Finish();
            }
        }
    }
}
