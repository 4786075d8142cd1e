using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;

namespace QuameFen.Shared.Droid.UI.Main
{
    /// <summary>
    /// The main menu: one list (@id/list) of the app's functions, each row an icon and two lines.
    /// The app fills the list and handles the taps.
    /// </summary>
    public class RangerMainFragment : BaseFragment
    {
        #region Implemented Abstract Methods
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerMainFragment:UfPrepareForm]");

            return oInflater.Inflate(Resource.Layout.ranger_main_fragment, oContainer, false);
        }
        #endregion

        /// <summary>
        /// One row of the menu: the function's Id, its icon and its two lines of text.
        /// </summary>
        public class MainListItem
        {
            public int Id { get; set; }
            public int ImageId1 { get; set; }
            public string Line1 { get; set; }
            public string Line2 { get; set; }

            public override string ToString()
            {
                return "Id=" + Id + " Line1=" + Line1;
            }
        }

        /// <summary>
        /// Shows each MainListItem in a row: the icon, then Line1 over Line2.
        /// </summary>
        public class MainListAdapter : BaseListCollectionAdapter<MainListItem>
        {
            public override int GetItemViewType(int position)
            {
                // The row layout id serves as the single view type.
                return Resource.Layout.ranger_main_list_item;
            }

            public override View PopulateView(int position, View convertView, ViewGroup parent)
            {
                MainListItem oItem = this[position];
                if (oItem != null)
                {
                    convertView.FindViewById<ImageView>(Resource.Id.ranger_main_list_item_image)?.SetImageResource(oItem.ImageId1);
                    convertView.FindViewById<TextView>(Resource.Id.ranger_main_list_item_line1).Text = oItem.Line1;
                    convertView.FindViewById<TextView>(Resource.Id.ranger_main_list_item_line2).Text = oItem.Line2;
                }

                return convertView;
            }
        }
    }
}
