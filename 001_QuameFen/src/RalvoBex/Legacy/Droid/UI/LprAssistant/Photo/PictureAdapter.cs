using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace RalvoBex.Legacy.Droid.UI.LprAssistant.Photo
{
    /// <summary>
    /// The LPR assistant's pictures: one row per picture file, showing the picture and a hint.
    /// A tap on a row calls the item-click handler with the row's view, whose Tag holds the row's
    /// position as a boxed int.
    /// </summary>
    public class PictureAdapter : RecyclerView.Adapter
    {
        private EventHandler m_oItemClick;

        /// <summary>
        /// The picture files, in the order shown.
        /// </summary>
        public List<string> Items { get; } = new List<string>();

        public PictureAdapter(EventHandler oItemClick)
        {
            m_oItemClick = oItemClick;
        }

        /// <summary>
        /// Replaces the handler, for a new fragment that takes over the cached adapter.
        /// </summary>
        public void SetItemClickedHandler(EventHandler oItemClick)
        {
            m_oItemClick = oItemClick;
        }

        public override int ItemCount
        {
            get { return Items.Count; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup oParent, int iViewType)
        {
            View oView = LayoutInflater.From(oParent.Context).Inflate(Resource.Layout.lpr_assistant_picture_item, oParent, false);
            oView.Click += (sender, e) => m_oItemClick?.Invoke(sender, e);
            return new PictureViewHolder(oView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder oHolder, int iPosition)
        {
            var oPictureHolder = (PictureViewHolder)oHolder;
            // The position is read back by the click handler.
            oPictureHolder.ItemView.Tag = iPosition;
            oPictureHolder.Picture.SetImageBitmap(BitmapFactory.DecodeFile(Items[iPosition]));
        }

        private class PictureViewHolder : RecyclerView.ViewHolder
        {
            public ImageView Picture { get; }

            public PictureViewHolder(View oView) : base(oView)
            {
                Picture = oView.FindViewById<ImageView>(Resource.Id.pictureView);
            }
        }
    }
}
