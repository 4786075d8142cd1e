// Stand-in for the Android platform: Android.App dialogs, the old platform fragments, and notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>A dialog: recorded by the host device while shown, so the host can print it and press its buttons.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        IDialogInterfaceOnCancelListener cancelListener;
        IDialogInterfaceOnDismissListener dismissListener;
        internal bool CancelableValue = true;
        internal string TitleText;
        internal View ContentView;

        public Dialog(Context context) { Context = context; }
        /// <summary>
        /// The theme id is ignored in this stub, while Android applies that theme to the dialog.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public event EventHandler CancelEvent;
        public event EventHandler DismissEvent;
        public event EventHandler ShowEvent;

        public void SetTitle(string title) => TitleText = title;
        public void SetTitle(int titleId) => TitleText = Context.GetString(titleId);
        public void SetCancelable(bool flag) => CancelableValue = flag;
        /// <summary>
        /// This stub ignores the flag, so touching outside never cancels the dialog, unlike
        /// Android, where a true value makes such a touch cancel it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetContentView(View view) => ContentView = view;
        public void SetContentView(int layoutResId) => ContentView = LayoutInflater.From(Context).Inflate(layoutResId, null);
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        bool created;

        public virtual void Show()
        {
            if (Looper.MyLooper() == null) throw new Java.Lang.RuntimeException("Can't create handler inside thread " + System.Threading.Thread.CurrentThread.ManagedThreadId + " that has not called Looper.prepare()");
            if (IsShowing) return;
            if (!created) { created = true; OnCreate(null); }
            IsShowing = true;
            HostDevice.ShowDialog(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hide dismisses the dialog here, so the dismiss listener and DismissEvent run, unlike
        /// Android, where hide only hides the window and keeps the dialog for a later Show.
        /// </summary>
        public void Hide() => Dismiss();

        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            HostDevice.HideDialog(this);
            dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        internal bool IsCancelable => CancelableValue;
        internal virtual string Message => null;
        internal virtual IReadOnlyList<(int Which, string Text)> ButtonList => Array.Empty<(int, string)>();
        internal virtual IReadOnlyList<string> ItemList => Array.Empty<string>();
        internal virtual void Press(int which) { }
        internal virtual void Choose(int item) { }
        internal string Title => TitleText;
    }

    public class AlertDialog : Dialog
    {
        internal string MessageText;
        internal readonly SortedDictionary<int, (string Text, Action<IDialogInterface, int> Click)> Buttons = new SortedDictionary<int, (string, Action<IDialogInterface, int>)>();
        internal string[] Items;
        internal Action<IDialogInterface, int> ItemClick;
        internal int CheckedItem = -1;

        protected AlertDialog(Context context) : base(context) { }
        /// <summary>
        /// The theme id is ignored in this stub, unlike Android, which applies it.
        /// </summary>
        protected AlertDialog(Context context, int themeResId) : base(context) { }

        public void SetMessage(string message) => MessageText = message;
        public void SetView(View view) => ContentView = view;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Buttons[whichButton] = (text, (d, w) => handler?.Invoke(d, new DialogClickEventArgs(w)));
        public void SetButton(DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)whichButton, text, handler);
        /// <summary>
        /// Each call builds a new Button that only carries the label text, unlike Android, which
        /// returns the dialog's own button view, so changes made to the returned button here have
        /// no effect on the dialog.
        /// </summary>
        public Button GetButton(int whichButton) => Buttons.TryGetValue(whichButton, out var b) ? new Button(Context) { Text = b.Text } : null;

        internal override string Message => MessageText;
        internal override IReadOnlyList<(int Which, string Text)> ButtonList => Buttons.OrderBy(b => b.Key == -1 ? 0 : b.Key == -2 ? 1 : 2).Select(b => (b.Key, b.Value.Text)).ToList();
        internal override IReadOnlyList<string> ItemList => Items ?? Array.Empty<string>();

        internal override void Press(int which)
        {
            if (!Buttons.TryGetValue(which, out var b)) return;
            b.Click?.Invoke(this, which);
            Dismiss();
        }

        internal override void Choose(int item)
        {
            CheckedItem = item;
            ItemClick?.Invoke(this, item);
            if (CheckedItem == item && Buttons.Count == 0 || ItemClick != null && Buttons.Count == 0) Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, message;
            bool cancelable = true;
            View view;
            string[] items;
            int checkedItem = -1;
            Action<IDialogInterface, int> itemClick;
            IDialogInterfaceOnCancelListener onCancel;
            IDialogInterfaceOnDismissListener onDismiss;
            readonly SortedDictionary<int, (string, Action<IDialogInterface, int>)> buttons = new SortedDictionary<int, (string, Action<IDialogInterface, int>)>();

            public Builder(Context context) { this.context = context; }
            /// <summary>
            /// The theme id is ignored here, unlike Android, where the built dialog uses that
            /// theme.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }

            public Context Context => context;
            string S(int id) => context.GetString(id);
            static Action<IDialogInterface, int> H(EventHandler<DialogClickEventArgs> h) => (d, w) => h?.Invoke(d, new DialogClickEventArgs(w));
            static Action<IDialogInterface, int> L(IDialogInterfaceOnClickListener l) => (d, w) => l?.OnClick(d, w);

            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetTitle(int titleId) { title = S(titleId); return this; }
            public Builder SetTitle(Java.Lang.ICharSequence title) { this.title = title?.ToString(); return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetMessage(int messageId) { message = S(messageId); return this; }
            public Builder SetMessage(Java.Lang.ICharSequence message) { this.message = message?.ToString(); return this; }
            /// <summary>
            /// The icon is dropped in this stub, while Android shows it beside the title.
            /// </summary>
            public Builder SetIcon(int iconId) => this;
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetView(int layoutResId) { view = LayoutInflater.From(context).Inflate(layoutResId, null); return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[-1] = (text, H(handler)); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(S(textId), handler);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) { buttons[-1] = (text, L(listener)); return this; }
            public Builder SetPositiveButton(int textId, IDialogInterfaceOnClickListener listener) => SetPositiveButton(S(textId), listener);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[-2] = (text, H(handler)); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(S(textId), handler);
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) { buttons[-2] = (text, L(listener)); return this; }
            public Builder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) => SetNegativeButton(S(textId), listener);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[-3] = (text, H(handler)); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(S(textId), handler);
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) { buttons[-3] = (text, L(listener)); return this; }
            public Builder SetNeutralButton(int textId, IDialogInterfaceOnClickListener listener) => SetNeutralButton(S(textId), listener);

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { this.items = items; itemClick = H(handler); return this; }
            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(context.Resources.GetStringArray(itemsId), handler);
            public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener) { this.items = items; itemClick = L(listener); return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { this.items = items; this.checkedItem = checkedItem; itemClick = H(handler); return this; }
            public Builder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> handler) => SetSingleChoiceItems(context.Resources.GetStringArray(itemsId), checkedItem, handler);
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { onCancel = listener; return this; }
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { onDismiss = listener; return this; }

            public AlertDialog Create()
            {
                var d = new AlertDialog(context) { TitleText = title, MessageText = message, ContentView = view, CancelableValue = cancelable, Items = items, ItemClick = itemClick, CheckedItem = checkedItem };
                foreach (var b in buttons) d.Buttons[b.Key] = b.Value;
                if (onCancel != null) d.SetOnCancelListener(onCancel);
                if (onDismiss != null) d.SetOnDismissListener(onDismiss);
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        IOnDateSetListener listener;
        readonly EventHandler<DateSetEventArgs> handler;

        public DatePickerDialog(Context context) : base(context)
        {
            DatePicker = new DatePicker(context) { Id = ResourceTable.GetId("id", "android:datePicker", true) };
            ContentView = DatePicker;
            Buttons[-1] = (context.GetString(Android.Resource.String.Ok), (d, w) => DateSetNow());
            Buttons[-2] = (context.GetString(Android.Resource.String.Cancel), (d, w) => Cancel());
        }

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : this(context)
        {
            handler = callBack;
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
        }

        public DatePicker DatePicker { get; }
        public event EventHandler<DateSetEventArgs> DateSet;
        public void SetOnDateSetListener(IOnDateSetListener listener) => this.listener = listener;
        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        void DateSetNow()
        {
            listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth);
            var args = new DateSetEventArgs(DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth);
            handler?.Invoke(this, args);
            DateSet?.Invoke(this, args);
        }

        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    /// <summary>The platform (deprecated) fragment, as the code's camera-permission dialog uses it.</summary>
    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        public Activity Activity { get; internal set; }
        public Fragment ParentFragment { get; internal set; }
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ChildFragmentManager => childManager ??= new FragmentManager(Activity, this);
        FragmentManager childManager;
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public bool IsAdded => Activity != null;
        public Context Context => Activity;
        /// <summary>
        /// When the fragment is not attached, this stub falls back to the system resources, unlike
        /// Android's platform Fragment, which throws IllegalStateException.
        /// </summary>
        public Android.Content.Res.Resources Resources => Activity?.Resources ?? Android.Content.Res.Resources.System;
        public string GetString(int resId) => Resources.GetString(resId);
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnDestroy() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public void RequestPermissions(string[] permissions, int requestCode) => HostDevice.RequestPermissions(permissions, (p, g) => OnRequestPermissionsResult(requestCode, p, g));
        internal virtual void Attach(Activity activity, FragmentManager manager, string tag)
        {
            Activity = activity; FragmentManager = manager; ParentFragment = manager.Parent; Tag = tag;
            OnCreate(null);
        }
        internal virtual void Detach() { OnDestroy(); Activity = null; }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
        public void Dismiss() { Dialog?.Dismiss(); FragmentManager?.BeginTransaction().Remove(this).Commit(); }
        internal override void Attach(Activity activity, FragmentManager manager, string tag)
        {
            base.Attach(activity, manager, tag);
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            Dialog.Show();
        }
        internal override void Detach() { if (Dialog?.IsShowing == true) Dialog.Dismiss(); base.Detach(); }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> fragments = new List<Fragment>();
        internal FragmentManager(Activity activity, Fragment parent) { Activity = activity; Parent = parent; }
        internal Activity Activity { get; }
        internal Fragment Parent { get; }
        public IList<Fragment> Fragments => fragments.ToList();
        public Fragment FindFragmentByTag(string tag) => fragments.FirstOrDefault(f => f.Tag == tag);
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        internal void Add(Fragment f, string tag) { fragments.Add(f); f.Attach(Activity ?? Parent?.Activity, this, tag); }
        internal void Remove(Fragment f) { if (fragments.Remove(f)) f.Detach(); }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
        public FragmentTransaction Add(Fragment fragment, string tag) { ops.Add(() => manager.Add(fragment, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { ops.Add(() => manager.Remove(fragment)); return this; }
        /// <summary>
        /// Commit returns 0 here, while Android returns the back stack entry's id, or a negative
        /// number when the transaction was not added to the back stack.
        /// </summary>
        public int Commit() { var list = ops.ToList(); HostDevice.Post(() => list.ForEach(o => o())); return 0; }
        public int CommitAllowingStateLoss() => Commit();
    }

    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    public class Notification : Java.Lang.Object
    {
        internal string ChannelId, ContentTitle, ContentText, Category;
        internal bool Ongoing, AutoCancel;
        internal int SmallIcon, Color, Priority;
        internal PendingIntent ContentIntent;
        public Bundle Extras { get; } = new Bundle();
        public NotificationFlags Flags { get; set; }
        public override string ToString() => (ContentTitle ?? "") + (string.IsNullOrEmpty(ContentText) ? "" : " - " + ContentText);

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { n.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { n.ContentText = text; return this; }
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            /// <summary>
            /// Only the field is set in this stub, so the built notification's Flags never gain
            /// OngoingEvent, unlike Android, where setOngoing sets that flag.
            /// </summary>
            public Builder SetOngoing(bool ongoing) { n.Ongoing = ongoing; return this; }
            /// <summary>
            /// Flags stays unchanged here, unlike Android, where setAutoCancel sets the AutoCancel
            /// flag on the built notification.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetColor(int argb) { n.Color = argb; return this; }
            public Builder SetChannelId(string channelId) { n.ChannelId = channelId; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetCategory(string category) { n.Category = category; return this; }
            /// <summary>
            /// Build returns the builder's single instance, so later setter calls change
            /// notifications that were already built, unlike Android, which builds a new
            /// Notification on each call.
            /// </summary>
            public Notification Build() => n;
        }
    }

    [Flags]
    public enum NotificationFlags { ShowLights = 1, OngoingEvent = 2, Insistent = 4, OnlyAlertOnce = 8, AutoCancel = 16, NoClear = 32, ForegroundService = 64 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, [GeneratedEnum] NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public NotificationChannel(string id, Java.Lang.ICharSequence name, [GeneratedEnum] NotificationImportance importance) : this(id, name?.ToString(), importance) { }
        public string Id { get; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Group { get; set; }
        public NotificationImportance Importance { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public Android.Net.Uri Sound { get; private set; }
        public Android.Media.AudioAttributes AudioAttributes { get; private set; }
        public bool ShowBadge { get; private set; } = true;
        public void SetShowBadge(bool showBadge) => ShowBadge = showBadge;
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) { Sound = sound; AudioAttributes = audioAttributes; }
        /// <summary>
        /// Vibration, lights and the vibration pattern are ignored in this stub, unlike Android,
        /// which stores them on the channel.
        /// </summary>
        public void EnableVibration(bool vibration) { }
        public void EnableLights(bool lights) { }
        public void SetVibrationPattern(long[] pattern) { }
    }

    public class NotificationChannelGroup : Java.Lang.Object
    {
        public NotificationChannelGroup(string id, string name) { Id = id; Name = name; }
        public NotificationChannelGroup(string id, Java.Lang.ICharSequence name) : this(id, name?.ToString()) { }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal NotificationManager() { }
        public void Notify(int id, Notification notification) => HostDevice.PostNotification(null, id, notification);
        public void Notify(string tag, int id, Notification notification) => HostDevice.PostNotification(tag, id, notification);
        public void Cancel(int id) => HostDevice.CancelNotification(null, id);
        public void Cancel(string tag, int id) => HostDevice.CancelNotification(tag, id);
        public void CancelAll() => HostDevice.CancelAllNotifications();
        /// <summary>
        /// Always true in this stub, while Android reports whether the user allows notifications
        /// for the app.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
        public void CreateNotificationChannel(NotificationChannel channel) { lock (HostDevice.Channels) HostDevice.Channels[channel.Id] = channel; }
        public void CreateNotificationChannelGroup(NotificationChannelGroup group) { lock (HostDevice.ChannelGroups) HostDevice.ChannelGroups[group.Id] = group; }
        public void DeleteNotificationChannel(string channelId) { lock (HostDevice.Channels) HostDevice.Channels.Remove(channelId); }
        public void DeleteNotificationChannelGroup(string groupId)
        {
            lock (HostDevice.ChannelGroups) HostDevice.ChannelGroups.Remove(groupId);
            lock (HostDevice.Channels) foreach (var c in HostDevice.Channels.Values.Where(c => c.Group == groupId).ToList()) HostDevice.Channels.Remove(c.Id);
        }
        public NotificationChannel GetNotificationChannel(string channelId) { lock (HostDevice.Channels) return channelId != null && HostDevice.Channels.TryGetValue(channelId, out var c) ? c : null; }
        public NotificationChannelGroup GetNotificationChannelGroup(string groupId) { lock (HostDevice.ChannelGroups) return groupId != null && HostDevice.ChannelGroups.TryGetValue(groupId, out var g) ? g : null; }
        public IList<NotificationChannel> NotificationChannels { get { lock (HostDevice.Channels) return HostDevice.Channels.Values.ToList(); } }
        public IList<NotificationChannelGroup> NotificationChannelGroups { get { lock (HostDevice.ChannelGroups) return HostDevice.ChannelGroups.Values.ToList(); } }
    }
}
