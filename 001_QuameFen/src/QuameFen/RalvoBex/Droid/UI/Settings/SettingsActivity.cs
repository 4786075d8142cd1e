/*
 * Shows this program's settings screen. It loads the preference XML, applies its default values
 * and sets each preference's summary to its current value, descending into categories. While the
 * activity is resumed, it listens for preference changes and refreshes the summary of the changed
 * key. The activity registers the listener in OnResume and unregisters it in OnPause, so summaries
 * are kept current only while the screen is in the foreground.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Views;

namespace QuameFen.RalvoBex.Droid.UI.Settings
{
	[Activity(Label = "PreferenceActivity")]
	public class SettingsActivity : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			ActionBar.SetTitle(Resource.String.ranger_pp_settings_title);
			AddPreferencesFromResource(Resource.Xml.Preference_Ranger_PP);
			// Passing false means the XML defaults are written only if they have not been applied
			// before, so saved values are not overwritten.
			PreferenceManager.SetDefaultValues(ApplicationContext, Resource.Xml.Preference_Ranger_PP, false);
			// Walks the top-level entries only; initSummary recurses into any categories.
			for (var i = 0; i < PreferenceScreen.PreferenceCount; i++)
			{
				initSummary(PreferenceScreen.GetPreference(i));
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			// This registration is paired with the unregistration in OnPause; both must stay on
			// the same lifecycle pair.
			PreferenceScreen.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
		}

		protected override void OnPause()
		{
			base.OnPause();
			PreferenceScreen.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
		}

		public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
		{
			// If the key is not on this screen, FindPreference gives null. Both type checks in
			// updatePrefSummary then fail, so nothing is updated.
			updatePrefSummary(FindPreference(key));
		}

		void initSummary(Preference p)
		{
			// Categories have no value of their own, so their children are visited recursively
			// instead.
			if (p is PreferenceCategory)
			{
				var pCat = (PreferenceCategory)p;
				for (var i = 0; i < pCat.PreferenceCount; i++)
				{
					initSummary(pCat.GetPreference(i));
				}
			}
			else
			{
				updatePrefSummary(p);
			}
		}

		void updatePrefSummary(Preference p)
		{
			if (p is ListPreference)
			{
				var listPref = (ListPreference)p;
				// Shows the human-readable entry for the selected value rather than the stored
				// value.
				p.Summary = listPref.Entry;
			}
			if (p is EditTextPreference)
			{
				var editTextPref = (EditTextPreference)p;
				string value = editTextPref.Text;
				// The mask keeps only the variation bits of the input type, dropping the class and
				// flag bits, so a text password field matches TextVariationPassword.
				var input_type = editTextPref.EditText.InputType & Android.Text.InputTypes.MaskVariation;
				switch (input_type)
				{
					case Android.Text.InputTypes.TextVariationPassword:
					case Android.Text.InputTypes.NumberVariationPassword:
					case Android.Text.InputTypes.TextVariationWebPassword:
						// Password values are shown as asterisks of the same length; for example
						// "abc1" becomes "****". A null value stays null and clears the summary.
						if (value != null)
							value = new string('*', value.Length);
						break;
				}
				p.Summary = value;
			}
		}
	}
}
