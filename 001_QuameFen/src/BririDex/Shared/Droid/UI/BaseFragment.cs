using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.UnifiedFramework;

namespace BririDex.Shared.Droid.UI
{
    /// <summary>
    /// Base of the app's forms (fragments). The fragment lifecycle drives the form hooks:
    /// OnCreateView -> UfPrepareForm (inflates the form), OnViewCreated -> UfInitializeForm (once
    /// per view, with View already set), OnResume -> UfPopulateForm (again on every resume).
    /// It also holds the form helpers (text fields, switches, keyboard, focus) and the action bar
    /// menu hooks.
    /// </summary>
    public class BaseFragment : AndroidX.Fragment.App.Fragment, IUnifiedFrameworkForm
    {
        /// <summary>
        /// Drops repeated taps and selections that come too close together.
        /// </summary>
        public EventLimiter EventLimiter { get; } = new EventLimiter();

        #region Android Lifecycle
        public override void OnCreate(Bundle oBundle)
        {
            base.OnCreate(oBundle);

            SetHasOptionsMenu(HasActionBarMenu());
        }

        public override View OnCreateView(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[BaseFragment:OnCreateView] " + GetType().Name);

            return UfPrepareForm(oInflater, oContainer, oBundle);
        }

        public override void OnViewCreated(View oView, Bundle oBundle)
        {
            base.OnViewCreated(oView, oBundle);

            // The keyboard's Go/Done key on any text field of the form goes to KeyboardGo.
            HookKeyboardGo(oView);

            UfInitializeForm(oView, oBundle);
        }

        /// <summary>
        /// The form is populated on every resume. A populate that throws is traced, so it does
        /// not take the app down.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();

            Logger.Trace("[BaseFragment:OnResume] " + GetType().Name);

            try
            {
                await UfPopulateForm();
            }
            catch (Exception oException)
            {
                Logger.Trace("[BaseFragment:OnResume] " + GetType().Name + " UfPopulateForm EXCEPTION E=" + oException.ToString());
            }
        }

        public override void OnCreateOptionsMenu(IMenu oMenu, MenuInflater oInflater)
        {
            if (HasActionBarMenu())
            {
                oInflater.Inflate(GetActionBarMenu(), oMenu);
            }
            base.OnCreateOptionsMenu(oMenu, oInflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem oItem)
        {
            if (HasActionBarMenu() && HandleActionBarMenu(oItem))
            {
                return true;
            }
            return base.OnOptionsItemSelected(oItem);
        }
        #endregion

        #region IUnifiedFrameworkForm
        /// <summary>
        ///   PREPARE Fragment: inflates and returns the form's view.
        /// </summary>
        public virtual View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            return null;
        }

        /// <summary>
        ///   INITIALIZE the Fragment: looks up and wires the form's views.
        /// </summary>
        public virtual void UfInitializeForm(View oView, Bundle oBundle)
        {
        }

        /// <summary>
        ///   POPULATE the Fragment from device data.
        /// </summary>
        public virtual Task UfPopulateForm()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        ///   REFRESH the Fragment: populates it again.
        /// </summary>
        public virtual Task UfRefreshForm()
        {
            return UfPopulateForm();
        }
        #endregion

        #region Action Bar Menu
        /// <summary>
        ///   Whether the form adds a menu to the action bar.
        /// </summary>
        protected virtual bool HasActionBarMenu()
        {
            return false;
        }

        /// <summary>
        ///   MENU: Returns RESOURCE.
        /// </summary>
        protected virtual int GetActionBarMenu()
        {
            return 0;
        }

        /// <summary>
        ///   HANDLE MENU SELECTION; true when handled.
        /// </summary>
        protected virtual bool HandleActionBarMenu(IMenuItem oItem)
        {
            return false;
        }
        #endregion

        #region Form Helpers
        /// <summary>
        ///   Handles the "Go" on a soft keyboard (and Save buttons that call it with null): hides
        ///   the keyboard.
        /// </summary>
        protected virtual void KeyboardGo(View oView)
        {
            HideKeyboard();
        }

        public void HideKeyboard()
        {
            var oActivity = Activity;
            if (oActivity == null)
            {
                return;
            }

            var oToken = oActivity.CurrentFocus?.WindowToken ?? View?.WindowToken;
            if (oToken != null && oActivity.GetSystemService(Context.InputMethodService) is InputMethodManager oManager)
            {
                oManager.HideSoftInputFromWindow(oToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        ///   Sets a text field's text (null as empty). bEnabled false makes it a read-only display.
        ///   Nothing happens when the form has no such view.
        /// </summary>
        public void SetTextViewValue(int iResourceID, string sValue, bool bEnabled = true)
        {
            if (View?.FindViewById(iResourceID) is TextView oTextView)
            {
                oTextView.Text = sValue ?? "";
                oTextView.Enabled = bEnabled;
                oTextView.Focusable = bEnabled;
                oTextView.FocusableInTouchMode = bEnabled;
            }
        }

        /// <summary>
        ///   A text field's text, trimmed unless bTrim is false; sDefault when the form has no such
        ///   view or the text is empty. Never null unless sDefault is.
        /// </summary>
        public string GetTextViewValue(int iResourceID, string sDefault = "", bool bTrim = true)
        {
            if (View?.FindViewById(iResourceID) is TextView oTextView)
            {
                var sValue = oTextView.Text ?? "";
                if (bTrim)
                {
                    sValue = sValue.Trim();
                }
                return sValue.Length > 0 ? sValue : sDefault;
            }
            return sDefault;
        }

        /// <summary>
        ///   Sets a switch; bReadOnly locks it so the user cannot change it.
        /// </summary>
        public void SetSwitchValue(int iResourceID, bool bChecked, bool bReadOnly)
        {
            if (View?.FindViewById(iResourceID) is CompoundButton oSwitch)
            {
                oSwitch.Checked = bChecked;
                oSwitch.Enabled = !bReadOnly;
            }
        }

        /// <summary>
        ///   Whether a switch is on; false when the form has no such view.
        /// </summary>
        public bool GetSwitchValue(int iResourceID)
        {
            return View?.FindViewById(iResourceID) is CompoundButton oSwitch && oSwitch.Checked;
        }

        /// <summary>
        ///   Moves the focus to a view; a text field gets its cursor at the end.
        /// </summary>
        public void SetFocus(int iResourceID)
        {
            var oView = View?.FindViewById(iResourceID);
            if (oView != null && oView.RequestFocus() && oView is EditText oEditText)
            {
                oEditText.SetSelection(oEditText.Text?.Length ?? 0);
            }
        }

        protected void HookKeyboardGo(View oView)
        {
            if (oView is EditText oEditText)
            {
                oEditText.EditorAction += (sender, e) =>
                {
                    if (e.ActionId == ImeAction.Go || e.ActionId == ImeAction.Done)
                    {
                        KeyboardGo(oEditText);
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                };
            }
            else if (oView is ViewGroup oGroup)
            {
                for (var i = 0; i < oGroup.ChildCount; i++)
                {
                    HookKeyboardGo(oGroup.GetChildAt(i));
                }
            }
        }
        #endregion
    }
}
