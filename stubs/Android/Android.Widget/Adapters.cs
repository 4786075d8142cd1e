// Stand-in for the Android platform: Android.Widget adapters and adapter views (lists, spinners), filters; Android.Database observers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }

    public interface ICursor : IJavaObject
    {
        int Count { get; }
        bool MoveToNext();
        void Close();
    }
}

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int GetItemViewType(int position);
        int ViewTypeCount { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        void RegisterDataSetObserver(Android.Database.DataSetObserver observer);
        void UnregisterDataSetObserver(Android.Database.DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver>();
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        /// <summary>
        /// A second registration of the same observer is silently ignored in this stub, unlike
        /// Android, whose BaseAdapter throws IllegalStateException for an observer that is already
        /// registered.
        /// </summary>
        public virtual void RegisterDataSetObserver(Android.Database.DataSetObserver observer) { if (!observers.Contains(observer)) observers.Add(observer); }
        /// <summary>
        /// Removing an observer that was never registered does nothing here, whereas Android throws
        /// IllegalStateException.
        /// </summary>
        public virtual void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in observers.ToList()) o.OnInvalidated(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.FromNet(this[position]);
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        internal readonly List<object> items = new List<object>();
        readonly int resource, textViewId;
        int dropDownResource;
        public ArrayAdapter(Context context, int resource) : this(context, resource, 0) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) { Context = context; this.resource = resource; dropDownResource = resource; textViewId = textViewResourceId; }
        public Context Context { get; }
        public bool NotifyOnChange { get; set; } = true;
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.FromNet(items[position]);
        public override long GetItemId(int position) => position;
        public void SetDropDownViewResource(int resource) => dropDownResource = resource;
        public void Clear() { items.Clear(); Changed(); }
        /// <summary>
        /// Gives null in this stub, unlike Android's ArrayAdapter, which always returns a filter
        /// that matches items by their text.
        /// </summary>
        public Filter Filter => null;
        protected void Changed() { if (NotifyOnChange) NotifyDataSetChanged(); }
        public override View GetView(int position, View convertView, ViewGroup parent) => Row(position, convertView, parent, resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Row(position, convertView, parent, dropDownResource);

        View Row(int position, View convertView, ViewGroup parent, int layout)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(layout, parent, false);
            var text = textViewId != 0 ? view.FindViewById<TextView>(textViewId) : view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (text == null) throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = items[position] is Java.Lang.ICharSequence cs ? cs.ToString() : Convert.ToString(items[position]);
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource) { foreach (var o in objects) items.Add(o); }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource) { foreach (var o in objects) items.Add(o); }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId) { foreach (var o in objects) items.Add(o); }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId) { foreach (var o in objects) items.Add(o); }
        public new T GetItem(int position) => (T)items[position];
        public void Add(T item) { items.Add(item); Changed(); }
        public void AddAll(ICollection<T> collection) { foreach (var o in collection) items.Add(o); Changed(); }
        public void Insert(T item, int index) { items.Insert(index, item); Changed(); }
        public void Remove(T item) { items.Remove(item); Changed(); }
        public int GetPosition(T item) => items.IndexOf(item);
    }

    public class SimpleAdapter : BaseAdapter, IFilterable
    {
        readonly Context context;
        readonly IList<IDictionary<string, object>> data;
        readonly int resource;
        readonly string[] from;
        readonly int[] to;
        public SimpleAdapter(Context context, IList<IDictionary<string, object>> data, int resource, string[] from, int[] to)
        { this.context = context; this.data = data; this.resource = resource; this.from = from; this.to = to; }
        public override int Count => data?.Count ?? 0;
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.FromNet(data[position]);
        public override long GetItemId(int position) => position;
        /// <summary>
        /// Gives null in this stub, unlike Android's SimpleAdapter, which returns a filter over its
        /// rows.
        /// </summary>
        public Filter Filter => null;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            var row = data[position];
            for (int i = 0; i < Math.Min(from.Length, to.Length); i++)
            {
                row.TryGetValue(from[i], out var value);
                var v = view.FindViewById(to[i]);
                // A checkable view given a value that is not a boolean is unchecked here, where
                // Android's SimpleAdapter sets its text instead. Views of any other kind are
                // skipped here, where Android throws IllegalStateException.
                if (v is CompoundButton cb) cb.Checked = value is bool b && b;
                else if (v is TextView tv) tv.Text = value?.ToString() ?? "";
                else if (v is ImageView iv && value is int res) iv.SetImageResource(res);
            }
            return view;
        }
    }

    public interface IFilterable : IJavaObject
    {
        Filter Filter { get; }
    }

    /// <summary>Filters on a worker thread and publishes the results on the main thread, as Android does.</summary>
    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);
        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : new Java.Lang.BoxedValue(constraint));
        public void InvokeFilter(Java.Lang.ICharSequence constraint)
        {
            // Each call runs its own task, so earlier requests are not cancelled and results may
            // be published out of order. Android's Filter drops pending requests when a new one
            // arrives.
            System.Threading.Tasks.Task.Run(() =>
            {
                // An exception from PerformFiltering goes to the host as a crash and nothing is
                // published, whereas Android logs it and still publishes empty results.
                try
                {
                    var results = PerformFiltering(constraint);
                    HostDevice.Post(() => PublishResults(constraint, results));
                }
                catch (Exception e) { HostDevice.ReportCrash(e); }
            });
        }

        public class FilterResults : Java.Lang.Object
        {
            public Java.Lang.Object Values { get; set; }
            public int Count { get; set; }
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        IAdapter adapter;
        readonly Observer observer;
        internal readonly List<View> Rows = new List<View>();
        View emptyView;
        protected int selection = -1;

        protected AdapterView(Context context) : base(context) { observer = new Observer(this); }
        protected AdapterView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }

        public virtual IAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                Rows.Clear();
                DataChanged();
            }
        }

        public int Count => adapter?.Count ?? 0;
        public View EmptyView { get => emptyView; set { emptyView = value; UpdateEmptyStatus(); } }
        public int SelectedItemPosition => selection;
        public long SelectedItemId => selection >= 0 && adapter != null ? adapter.GetItemId(selection) : long.MinValue;
        public Java.Lang.Object SelectedItem => selection >= 0 && adapter != null && selection < adapter.Count ? adapter.GetItem(selection) : null;
        public View SelectedView => selection >= 0 && selection < Rows.Count ? Rows[selection] : null;
        public Java.Lang.Object GetItemAtPosition(int position) => adapter?.GetItem(position);
        public long GetItemIdAtPosition(int position) => adapter?.GetItemId(position) ?? long.MinValue;

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        public IOnItemClickListener OnItemClickListener { get; set; }
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }

        public virtual void SetSelection(int position) => selection = position;

        public bool PerformItemClick(View view, int position, long id)
        {
            if (OnItemClickListener == null && ItemClick == null) return false;
            OnItemClickListener?.OnItemClick(this, view, position, id);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        internal void FireItemSelected()
        {
            if (selection < 0 || adapter == null || selection >= adapter.Count)
            {
                OnItemSelectedListener?.OnNothingSelected(this);
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
                return;
            }
            var view = RowView(selection);
            OnItemSelectedListener?.OnItemSelected(this, view, selection, adapter.GetItemId(selection));
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, selection, adapter.GetItemId(selection)));
        }

        /// <summary>The view of one row, made by the adapter's GetView (its previous view handed back for reuse).</summary>
        internal View RowView(int position)
        {
            while (Rows.Count <= position) Rows.Add(null);
            Rows[position] = adapter.GetView(position, Rows[position], this);
            return Rows[position];
        }

        protected virtual void DataChanged() => UpdateEmptyStatus();

        void UpdateEmptyStatus()
        {
            if (emptyView == null) return;
            bool empty = adapter == null || adapter.IsEmpty;
            emptyView.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
            base.Visibility = empty ? ViewStates.Gone : ViewStates.Visible;
        }

        sealed class Observer : Android.Database.DataSetObserver
        {
            readonly AdapterView owner;
            public Observer(AdapterView owner) { this.owner = owner; }
            public override void OnChanged() => owner.DataChanged();
            public override void OnInvalidated() { owner.Rows.Clear(); owner.DataChanged(); }
        }

        public interface IOnItemClickListener : IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemSelectedListener : IJavaObject { void OnItemSelected(AdapterView parent, View view, int position, long id); void OnNothingSelected(AdapterView parent); }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public ChoiceMode ChoiceMode { get; set; }
        readonly HashSet<int> checkedItems = new HashSet<int>();
        /// <summary>
        /// Checks are recorded even when ChoiceMode is None, and in Single mode unchecking any
        /// position clears the checked one. Android's AbsListView ignores the call in None mode,
        /// and in Single mode it clears only when checking or when unchecking the checked position.
        /// </summary>
        public void SetItemChecked(int position, bool value) { if (ChoiceMode == ChoiceMode.Single) checkedItems.Clear(); if (value) checkedItems.Add(position); else checkedItems.Remove(position); }
        public bool IsItemChecked(int position) => checkedItems.Contains(position);
        public int CheckedItemPosition => ChoiceMode == ChoiceMode.Single && checkedItems.Count == 1 ? checkedItems.First() : -1;
        public int CheckedItemCount => checkedItems.Count;
        /// <summary>
        /// Does nothing in this stub, whereas Android scrolls the list.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }
        /// <summary>
        /// Always 0 here, whereas Android gives the adapter position of the first row on screen.
        /// </summary>
        public int FirstVisiblePosition => 0;
        public bool TextFilterEnabled { get; set; }
        public bool FastScrollEnabled { get; set; }
        public override void SetSelection(int position) => selection = position;
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public void SetAdapter(IListAdapter adapter) => Adapter = adapter;
        public int DividerHeight { get; set; }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public int NumColumns { get; set; } = 1;
    }

    /// <summary>A spinner: the first row is selected (and ItemSelected fired) once it has an adapter with rows, as at layout on Android;
    /// a new adapter starts again at its first row.</summary>
    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public override IAdapter Adapter { get => base.Adapter; set { selection = -1; base.Adapter = value; } }
        public string Prompt { get; set; }
        public void SetPromptId(int promptId) => Prompt = Context.GetString(promptId);

        public override void SetSelection(int position) => Select(position);
        public void SetSelection(int position, bool animate) => Select(position);

        void Select(int position)
        {
            if (position == selection) return;
            selection = position;
            HostDevice.Post(FireItemSelected);
        }

        protected override void DataChanged()
        {
            base.DataChanged();
            if (Count > 0 && (selection < 0 || selection >= Count)) Select(0);
            else if (Count == 0 && selection >= 0) { selection = -1; HostDevice.Post(FireItemSelected); }
        }
    }
}
