// Stand-in for the Android platform: AndroidX.Fragment (fragments run inside their activity's lifecycle; transactions add,
// replace and remove them in containers; a back stack of transactions), AndroidX.AppCompat, AndroidX.Legacy.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager manager;
        public FragmentActivity() { }
        public FragmentManager SupportFragmentManager => manager ??= new FragmentManager(this, null);
        internal override void AfterCreate() => SupportFragmentManager.DispatchActivityCreated();
        internal override void AfterStart() => SupportFragmentManager.Dispatch(LifeState.Started);
        internal override void AfterResume() => SupportFragmentManager.Dispatch(LifeState.Resumed);
        internal override void BeforePause() => SupportFragmentManager.Dispatch(LifeState.Paused);
        internal override void BeforeStop() => SupportFragmentManager.Dispatch(LifeState.Stopped);
        internal override void BeforeDestroy() => SupportFragmentManager.Dispatch(LifeState.Destroyed);
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0) SupportFragmentManager.PopBackStackImmediate();
            else base.OnBackPressed();
        }

        /// <summary>Results of StartActivityForResult called by a fragment go back to that fragment (request code's high bits).</summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            int index = (requestCode >> 16) - 1;
            if (index >= 0 && index < FragmentRequests.Count) FragmentRequests[index]?.OnActivityResult(requestCode & 0xffff, (int)resultCode, data);
        }
        internal readonly List<Fragment> FragmentRequests = new List<Fragment>();

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
    }

    public class Fragment : Java.Lang.Object
    {
        internal LifeState State;
        internal bool ActivityCreatedDone;
        FragmentManager childManager;

        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentActivity Activity { get; internal set; }
        public View View { get; internal set; }
        public Fragment ParentFragment { get; internal set; }
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ParentFragmentManager => FragmentManager;
        public FragmentManager ChildFragmentManager => childManager ??= new FragmentManager(null, this);
        public Bundle Arguments { get; set; }
        public int Id { get; internal set; }
        public string Tag { get; internal set; }
        public bool IsAdded => FragmentManager != null && !IsRemoving;
        public bool IsRemoving { get; internal set; }
        public bool IsDetached { get; internal set; }
        public bool IsHidden { get; internal set; }
        public bool IsResumed => State == LifeState.Resumed;
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsShown;
        public bool IsInLayout { get; internal set; }
        public bool HasOptionsMenu { get; private set; }
        public bool MenuVisibility { get; private set; } = true;
        public bool RetainInstance { get; set; }
        public bool UserVisibleHint { get; set; } = true;
        public Context Context => Activity;
        public Android.Content.Res.Resources Resources => (Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.")).Resources;
        public LayoutInflater LayoutInflater => new LayoutInflater(Activity, ChildFragmentManager);

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");
        public Context RequireContext() => RequireActivity();
        public View RequireView() => View ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " did not return a View from onCreateView() or this was called before onCreateView().");
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public void SetHasOptionsMenu(bool hasMenu) { HasOptionsMenu = hasMenu; Activity?.InvalidateOptionsMenu(); }
        public void SetMenuVisibility(bool menuVisible) { MenuVisibility = menuVisible; Activity?.InvalidateOptionsMenu(); }

        public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            var a = RequireActivity();
            int index = a.FragmentRequests.IndexOf(this);
            if (index < 0) { a.FragmentRequests.Add(this); index = a.FragmentRequests.Count - 1; }
            a.StartActivityForResult(intent, ((index + 1) << 16) | (requestCode & 0xffff));
        }
        public void RequestPermissions(string[] permissions, int requestCode) => HostDevice.RequestPermissions(permissions, (p, g) => OnRequestPermissionsResult(requestCode, p, g));
        /// <summary>
        /// Always false here, unlike AndroidX, which asks the host activity whether a rationale
        /// should be shown.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        // ---- driven by the fragment manager --------------------------------------------------------------------------
        internal virtual void PerformCreateView(ViewGroup container, bool fromLayout)
        {
            var inflater = new LayoutInflater(Activity, ChildFragmentManager);
            var view = OnCreateView(inflater, container, null);
            View = view;
            if (view == null) return;
            if (fromLayout && view.Id == -1) view.Id = Id;
            if (view.ParentGroup == null) container?.AddView(view);
            OnViewCreated(view, null);
        }

        internal void PerformActivityCreated()
        {
            if (ActivityCreatedDone) return;
            ActivityCreatedDone = true;
            OnActivityCreated(null);
            OnViewStateRestored(null);
            childManager?.DispatchActivityCreated();
            AfterActivityCreated();
        }

        internal virtual void AfterActivityCreated() { }
        internal virtual void AfterStart() { }

        internal void MoveTo(LifeState target)
        {
            if (target == LifeState.Started && (State == LifeState.Created || State == LifeState.Stopped)) { OnStart(); State = LifeState.Started; childManager?.Dispatch(LifeState.Started); AfterStart(); }
            if (target == LifeState.Resumed)
            {
                if (State == LifeState.Created || State == LifeState.Stopped) MoveTo(LifeState.Started);
                if (State == LifeState.Started || State == LifeState.Paused) { OnResume(); State = LifeState.Resumed; childManager?.Dispatch(LifeState.Resumed); }
            }
            if ((target == LifeState.Paused || target == LifeState.Stopped || target == LifeState.Destroyed) && State == LifeState.Resumed) { childManager?.Dispatch(LifeState.Paused); OnPause(); State = LifeState.Paused; }
            if ((target == LifeState.Stopped || target == LifeState.Destroyed) && (State == LifeState.Paused || State == LifeState.Started)) { childManager?.Dispatch(LifeState.Stopped); OnStop(); State = LifeState.Stopped; }
        }

        internal void PerformDestroyView()
        {
            MoveTo(LifeState.Stopped);
            childManager?.Dispatch(LifeState.Destroyed);
            childManager = null;
            if (View != null)
            {
                OnDestroyView();
                View.ParentGroup?.RemoveView(View);
                View = null;
            }
            ActivityCreatedDone = false;
            State = LifeState.Created;
        }

        internal void PerformDestroy()
        {
            PerformDestroyView();
            OnDestroy();
            State = LifeState.Destroyed;
            OnDetach();
            Activity = null;
            FragmentManager = null;
            ParentFragment = null;
        }

        public override string ToString() => GetType().Name + "{" + (Id != 0 ? "id=0x" + Id.ToString("x") : "") + (Tag != null ? " tag=" + Tag : "") + "}";
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
        public virtual void Dismiss()
        {
            if (Dialog?.IsShowing == true) Dialog.Dismiss();
            if (IsAdded) FragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
        }
        public void DismissAllowingStateLoss() => Dismiss();
        internal override void PerformCreateView(ViewGroup container, bool fromLayout)
        {
            // Passes a null container even when ShowsDialog is false, so the view never goes into
            // a container, unlike AndroidX, which then adds it like a plain fragment's view.
            base.PerformCreateView(null, fromLayout);
            if (!ShowsDialog) return;
            Dialog = OnCreateDialog(null);
            if (View != null) Dialog.SetContentView(View);
            Dialog.SetCancelable(Cancelable);
            Dialog.DismissEvent += (s, e) => { if (IsAdded) FragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss(); };
        }
        internal override void AfterStart() { if (ShowsDialog) Dialog?.Show(); }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        readonly Fragment parent;
        internal readonly List<Fragment> Added = new List<Fragment>();
        readonly List<List<(char Op, Fragment F)>> backStack = new List<List<(char, Fragment)>>();
        bool hostCreated;

        internal FragmentManager(FragmentActivity activity, Fragment parent) { this.activity = activity; this.parent = parent; }

        FragmentActivity HostActivity => activity ?? parent?.Activity;
        LifeState HostState => parent != null ? parent.State : activity.State;
        View HostView => parent != null ? parent.View : activity.ContentRoot;

        public IList<Fragment> Fragments => Added.ToList();
        public int BackStackEntryCount => backStack.Count;
        public bool IsDestroyed => HostState == LifeState.Destroyed;
        public Fragment FindFragmentById(int id) => Added.LastOrDefault(f => f.Id == id);
        public Fragment FindFragmentByTag(string tag) => Added.LastOrDefault(f => f.Tag == tag);
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        /// <summary>
        /// Returns true without running transactions that Commit has posted, unlike AndroidX, which
        /// runs pending transactions at once and returns whether there were any.
        /// </summary>
        public bool ExecutePendingTransactions() => true;
        public void PopBackStack() => HostDevice.Post(() => PopBackStackImmediate());

        public bool PopBackStackImmediate()
        {
            if (backStack.Count == 0) return false;
            var record = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            for (int i = record.Count - 1; i >= 0; i--)
            {
                var (op, f) = record[i];
                if (op == 'a') Remove(f, false);
                else if (op == 'r') Attach(f, f.Id, f.Tag, null);
            }
            HostActivity?.InvalidateOptionsMenu();
            return true;
        }

        internal void DispatchActivityCreated()
        {
            hostCreated = true;
            foreach (var f in Added.ToList()) if (f.View != null || f.State >= LifeState.Created) f.PerformActivityCreated();
        }

        internal void Dispatch(LifeState state)
        {
            foreach (var f in Added.ToList())
            {
                if (state == LifeState.Destroyed) f.PerformDestroy();
                else f.MoveTo(state);
            }
            if (state == LifeState.Destroyed) Added.Clear();
        }

        /// <summary>Adds a fragment and brings it to its host's state: attach, create, create view in the container, started/resumed.</summary>
        internal void Attach(Fragment f, int containerId, string tag, ViewGroup layoutParent)
        {
            var a = HostActivity;
            f.Activity = a; f.FragmentManager = this; f.ParentFragment = parent; f.Id = containerId; f.Tag = tag; f.IsRemoving = false;
            f.IsInLayout = layoutParent != null;
            if (!Added.Contains(f)) Added.Add(f);
            if (f.State == LifeState.Initial)
            {
                f.OnAttach(a);
                f.OnCreate(null);
                f.State = LifeState.Created;
            }
            ViewGroup container = layoutParent;
            if (container == null && containerId != 0)
            {
                container = HostView?.FindViewById(containerId) as ViewGroup;
                if (container == null) throw new Java.Lang.IllegalStateException("No view found for id 0x" + containerId.ToString("x") + " (" + ResourceTable.NameOf(containerId) + ") for fragment " + f);
            }
            f.PerformCreateView(container, layoutParent != null);
            if (hostCreated) f.PerformActivityCreated();
            var host = HostState;
            if (host == LifeState.Started || host == LifeState.Resumed) f.MoveTo(host);
            if (f.HasOptionsMenu) a?.InvalidateOptionsMenu();
        }

        internal void Remove(Fragment f, bool keepInstance)
        {
            if (!Added.Remove(f)) return;
            f.IsRemoving = true;
            if (keepInstance) f.PerformDestroyView(); else f.PerformDestroy();
            HostActivity?.InvalidateOptionsMenu();
        }

        internal void Execute(List<(char Op, int Container, Fragment F, string Tag)> ops, bool addToBackStack)
        {
            var record = new List<(char, Fragment)>();
            foreach (var (op, container, f, tag) in ops)
            {
                switch (op)
                {
                    case 'a': Attach(f, container, tag, null); record.Add(('a', f)); break;
                    case 'p':
                        foreach (var old in Added.Where(x => x.Id == container && x != f).ToList()) { Remove(old, addToBackStack); record.Add(('r', old)); }
                        Attach(f, container, tag, null); record.Add(('a', f));
                        break;
                    case 'r': Remove(f, addToBackStack); record.Add(('r', f)); break;
                    case 'h': if (!f.IsHidden) { f.IsHidden = true; if (f.View != null) f.View.Visibility = ViewStates.Gone; f.OnHiddenChanged(true); } break;
                    case 's': if (f.IsHidden) { f.IsHidden = false; if (f.View != null) f.View.Visibility = ViewStates.Visible; f.OnHiddenChanged(false); } break;
                }
            }
            if (addToBackStack) backStack.Add(record);
        }

        internal static void InflateFromLayout(LayoutInflater inflater, Type type, int id, string tag, ViewGroup parent)
        {
                if (!typeof(Fragment).IsAssignableFrom(type)) throw new InflateException("Binary XML: " + type.FullName + " is not an AndroidX fragment");
                var fm = inflater.fragmentHost as FragmentManager ?? (inflater.Context as FragmentActivity)?.SupportFragmentManager
                    ?? throw new InflateException("Binary XML: <fragment> needs a FragmentActivity (" + inflater.Context?.GetType().Name + ")");
                var existing = id != 0 ? fm.FindFragmentById(id) : null;
                var f = existing != null && existing.GetType() == type && existing.View == null ? existing : (Fragment)HostDevice.CreateWithDefaults(type);
                fm.Attach(f, id, tag, parent);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<(char, int, Fragment, string)> ops = new List<(char, int, Fragment, string)>();
        bool backStack;
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { ops.Add(('a', containerViewId, fragment, tag)); return this; }
        public FragmentTransaction Add(Fragment fragment, string tag) { ops.Add(('a', 0, fragment, tag)); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { ops.Add(('p', containerViewId, fragment, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { ops.Add(('r', fragment.Id, fragment, null)); return this; }
        public FragmentTransaction Hide(Fragment fragment) { ops.Add(('h', 0, fragment, null)); return this; }
        public FragmentTransaction Show(Fragment fragment) { ops.Add(('s', 0, fragment, null)); return this; }
        /// <summary>
        /// The name is dropped, unlike AndroidX, which keeps it so the back stack can be popped by
        /// name.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) { backStack = true; return this; }
        /// <summary>
        /// These four calls ignore their arguments, so no animation, transition or reordering
        /// applies, unlike AndroidX, which uses them when the transaction runs.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        public FragmentTransaction SetTransition(int transit) => this;
        public FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;
        /// <summary>
        /// Always returns 0, unlike AndroidX, which returns the back stack entry's identifier when
        /// AddToBackStack was called and a negative number otherwise.
        /// </summary>
        public int Commit() { var list = ops.ToList(); var b = backStack; HostDevice.Post(() => manager.Execute(list, b)); return 0; }
        public int CommitAllowingStateLoss() => Commit();
        /// <summary>
        /// Runs the operations with no back stack entry even after AddToBackStack, unlike AndroidX,
        /// which throws IllegalStateException for that call order.
        /// </summary>
        public void CommitNow() => manager.Execute(ops.ToList(), false);
        public void CommitNowAllowingStateLoss() => CommitNow();
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity { }
}

namespace AndroidX.Legacy.App
{
    public static class FragmentCompat
    {
        public static void RequestPermissions(Android.App.Fragment fragment, string[] permissions, int requestCode) => fragment.RequestPermissions(permissions, requestCode);
        /// <summary>
        /// Always false here, unlike the legacy helper, which asks the fragment on API 23 and
        /// later.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Fragment fragment, string permission) => false;
    }
}

namespace AndroidX.ViewPager.Widget
{
    public class ViewPager : Android.Views.ViewGroup
    {
        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Stores any value with no adapter or paging, unlike ViewPager, which clamps the item to
        /// its adapter's range and scrolls to it.
        /// </summary>
        public int CurrentItem { get; set; }
    }
}
