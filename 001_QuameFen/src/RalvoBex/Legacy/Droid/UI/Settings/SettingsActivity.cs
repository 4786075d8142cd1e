/*
 * Shows the app settings from the Preferences XML resource and keeps each preference's summary
 * line showing its current value. OnCreate loads the screen, applies the XML defaults and walks
 * the whole tree once through initSummary. After that, while the activity is resumed, the change
 * listener refreshes only the preference whose key changed. List preferences show their selected
 * entry, and text preferences show their text, masked with asterisks when the input type is a
 * password variation.
 */
using System;
using Android.App;
using Android.Content;

using Android.OS;
using Android.Preferences;
using Android.Views;
using Object = Java.Lang.Object;

namespace RalvoBex.Legacy.Droid.UI.Settings
{
    [Activity(Label = "PreferenceActivity")]
    public class SettingsActivity : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ActionBar.SetTitle(Resource.String.ranger_text_general_settings);

            // load Preferences from xml
            AddPreferencesFromResource(Resource.Xml.Preferences);
            // With readAgain set to false, the XML defaults are written only if they have not been
            // applied before, so values the user has already changed are kept.
            PreferenceManager.SetDefaultValues(this.ApplicationContext, Resource.Xml.Preferences, false);

            // Initialize summaries
            for (int i = 0; i < PreferenceScreen.PreferenceCount; i++)
            {
                initSummary(PreferenceScreen.GetPreference(i));
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The listener is registered only between OnResume and OnPause. The matching
            // unregister in OnPause stops a paused screen from receiving change callbacks.
            PreferenceScreen.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            PreferenceScreen.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
        }

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // FindPreference returns null for a key that is not on this screen. updatePrefSummary
            // then matches neither type test and does nothing.
            updatePrefSummary(FindPreference(key));
        }

        private void initSummary(Preference p)
        {
            // Categories only group their children, so recursion descends into them. Any other
            // preference goes to updatePrefSummary, which ignores types other than list and
            // edit-text preferences.
            if (p is PreferenceCategory)
            {
                PreferenceCategory pCat = (PreferenceCategory)p;
                for (int i = 0; i < pCat.PreferenceCount; i++)
                {
                    initSummary(pCat.GetPreference(i));
                }
            }
            else
            {
                updatePrefSummary(p);
            }
        }

        private void updatePrefSummary(Preference p)
        {
            if (p is ListPreference)
            {
                ListPreference listPref = (ListPreference)p;
                p.Summary = listPref.Entry;
            }
            if (p is EditTextPreference)
            {
                EditTextPreference editTextPref = (EditTextPreference)p;

                string text = editTextPref.Text;
                // Masking the input type with MaskVariation keeps only the variation bits, so one
                // test covers both text and number password fields. For example, a password text
                // of "abc12" is shown as "*****", and a null text stays null.
                switch ((editTextPref.EditText.InputType & Android.Text.InputTypes.MaskVariation))
                {
                    case Android.Text.InputTypes.TextVariationPassword:
                    case Android.Text.InputTypes.TextVariationWebPassword:
                    case Android.Text.InputTypes.NumberVariationPassword:
                        {
                            if (text != null)
                                text = new String('*', text.Length);
                        }
                        break;

                }
                p.Summary = text;
            }
        }
    }
}
