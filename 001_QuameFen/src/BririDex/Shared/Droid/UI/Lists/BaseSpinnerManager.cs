using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Widget;
using AndroidX.Fragment.App;

namespace BririDex.Shared.Droid.UI.Lists
{
    /// <summary>
    /// Fills a spinner with a list of items and reads back the chosen one. A subclass loads Data
    /// in Populate and sets the spinner's adapter on the UI thread.
    /// </summary>
    public abstract class BaseSpinnerManager<T>
    {
        public BaseSpinnerManager(FragmentActivity oActivity, Spinner oMainSpinner)
        {
            Activity = oActivity;
            Spinner = oMainSpinner;
        }

        public List<T> Data { get; set; }

        public Spinner Spinner { get; set; }

        public FragmentActivity Activity { get; set; }

        /// <summary>
        /// Loads the items and selects the one matching oMatch.
        /// </summary>
        public abstract Task<bool> Populate(T oMatch);

        /// <summary>
        /// The chosen item, or the default (null) when nothing is chosen.
        /// </summary>
        public T GetSelected()
        {
            var iPosition = Spinner?.SelectedItemPosition ?? -1;
            return Data != null && iPosition >= 0 && iPosition < Data.Count ? Data[iPosition] : default;
        }

        /// <summary>
        /// Whether the spinner is on screen (it and its parents visible).
        /// </summary>
        public bool IsShown()
        {
            return Spinner?.IsShown ?? false;
        }
    }
}
