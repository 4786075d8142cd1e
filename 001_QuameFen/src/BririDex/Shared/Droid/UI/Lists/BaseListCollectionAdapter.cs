using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace BririDex.Shared.Droid.UI.Lists
{
    /// <summary>
    /// A list (or spinner) adapter over a List of items. A subclass returns the row layout from
    /// GetItemViewType and fills the row in PopulateView; the base inflates the row layout and
    /// reuses a row view of the same layout. ViewTypeCount stays 1, so the layout ids never index
    /// the list's recycler.
    /// </summary>
    public abstract class BaseListCollectionAdapter<T> : BaseAdapter<T>
    {
        public List<T> AdapterData { get; set; } = new List<T>();

        public Context AdapterContext { get; set; }

        /// <summary>
        /// The item at iPosition, or the default (null) when out of range.
        /// </summary>
        public override T this[int iPosition]
        {
            get
            {
                var oData = AdapterData;
                return oData != null && iPosition >= 0 && iPosition < oData.Count ? oData[iPosition] : default;
            }
        }

        public override int Count
        {
            get { return AdapterData?.Count ?? 0; }
        }

        public override long GetItemId(int iPosition)
        {
            return iPosition;
        }

        public override View GetView(int iPosition, View oConvertView, ViewGroup oParent)
        {
            var iLayout = GetItemViewType(iPosition);

            var oView = oConvertView;
            if (oView == null || !(oView.Tag is Java.Lang.Integer oTag && oTag.IntValue() == iLayout))
            {
                var oContext = AdapterContext ?? oParent?.Context;
                oView = LayoutInflater.From(oContext).Inflate(iLayout, oParent, false);
                oView.Tag = new Java.Lang.Integer(iLayout);
            }

            return PopulateView(iPosition, oView, oParent) ?? oView;
        }

        /// <summary>
        /// Fills the row view (already inflated from the GetItemViewType layout) for iPosition.
        /// </summary>
        public abstract View PopulateView(int iPosition, View oView, ViewGroup oParent);
    }
}
