// Stand-in for the Android platform: AndroidX.Core (notification and context compat helpers, FileProvider) and AndroidX.RecyclerView.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public const int PriorityMin = -2, PriorityLow = -1, PriorityDefault = 0, PriorityHigh = 1, PriorityMax = 2;
        public const string CategoryService = "service", CategoryAlarm = "alarm", CategoryMessage = "msg", CategoryStatus = "status";

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { n.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { n.ContentText = text; return this; }
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetOngoing(bool ongoing) { n.Ongoing = ongoing; return this; }
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetColor(int argb) { n.Color = argb; return this; }
            public Builder SetPriority(int priority) { n.Priority = priority; return this; }
            public Builder SetChannelId(string channelId) { n.ChannelId = channelId; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetCategory(string category) { n.Category = category; return this; }
            /// <summary>
            /// These three setters ignore their arguments, unlike AndroidX, which stores each value
            /// on the built notification.
            /// </summary>
            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) => this;
            public Builder SetVisibility(int visibility) => this;
            public Builder SetShowWhen(bool show) => this;
            /// <summary>
            /// Returns the one Notification this builder fills, so a later setter call changes an
            /// earlier result, unlike AndroidX, which builds a new notification on each call.
            /// </summary>
            public Notification Build() => n;
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        readonly NotificationManager manager;
        NotificationManagerCompat(Context context) { manager = (NotificationManager)context.GetSystemService(Context.NotificationService); }
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat(context);
        public bool AreNotificationsEnabled() => manager.AreNotificationsEnabled();
        public void Notify(int id, Notification notification) => manager.Notify(id, notification);
        public void Cancel(int id) => manager.Cancel(id);
        public void CancelAll() => manager.CancelAll();
    }

    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        /// <summary>
        /// Always false here, unlike AndroidX, which on API 23 and later returns true after the
        /// user has denied the permission without asking not to be asked again.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
        public static void FinishAffinity(Activity activity) => activity.FinishAffinity();
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id).ToArgb();
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
        public static void StartForegroundService(Context context, Intent intent) => context.StartForegroundService(intent);
        /// <summary>
        /// Ignores the id and returns an empty drawable, unlike AndroidX, which loads the drawable
        /// resource.
        /// </summary>
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => new Android.Graphics.Drawables.Drawable();
    }

    /// <summary>Hands out content:// uris for files in the device folder and maps them back to the files.</summary>
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// Builds the uri from the file's absolute path with no configured roots, unlike AndroidX,
        /// which maps paths declared in its XML metadata and throws for files outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/files" + file.AbsolutePath);
        internal static string PathOf(Android.Net.Uri uri)
        {
            var p = uri.Path;
            return uri.Scheme == "content" && p != null && p.StartsWith("/files/") ? p.Substring("/files".Length) : null;
        }
    }
}

namespace AndroidX.Core.Location
{
    public static class LocationManagerCompat
    {
        public static bool IsLocationEnabled(Android.Locations.LocationManager locationManager) => locationManager.IsLocationEnabled;
    }
}

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>A recycler view: the host shows every row (OnCreateViewHolder + OnBindViewHolder) and "item ID N" taps row N.</summary>
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        internal readonly List<ViewHolder> Holders = new List<ViewHolder>();

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public LayoutManager GetLayoutManager() => layoutManager;
        LayoutManager layoutManager;
        public void SetLayoutManager(LayoutManager layout) => layoutManager = layout;
        public Adapter GetAdapter() => adapter;
        public void SetAdapter(Adapter adapter) { this.adapter = adapter; Holders.Clear(); }
        public bool HasFixedSize { get; set; }
        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;
        /// <summary>
        /// Both scroll calls do nothing here, unlike RecyclerView, which scrolls to the position.
        /// </summary>
        public void ScrollToPosition(int position) { }
        public void SmoothScrollToPosition(int position) { }

        internal View RowView(int position)
        {
            while (Holders.Count <= position) Holders.Add(null);
            int type = adapter.GetItemViewType(position);
            var holder = Holders[position];
            if (holder == null || holder.ItemViewType != type)
            {
                holder = adapter.OnCreateViewHolder(this, type);
                holder.ItemViewType = type;
                Holders[position] = holder;
            }
            holder.Position = position;
            adapter.OnBindViewHolder(holder, position);
            return holder.ItemView;
        }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            /// <summary>
            /// The notify methods do nothing here, unlike RecyclerView, which rebinds or lays out
            /// the affected rows again.
            /// </summary>
            public void NotifyDataSetChanged() { }
            public void NotifyItemChanged(int position) { }
            public void NotifyItemInserted(int position) { }
            public void NotifyItemRemoved(int position) { }
            public void NotifyItemRangeChanged(int positionStart, int itemCount) { }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            internal int Position = -1;
            internal int ItemViewType;
            public int AdapterPosition => Position;
            public int LayoutPosition => Position;
            public int BindingAdapterPosition => Position;
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
    }
}
