// Stand-in for the Android platform: Android.Views (views, view groups, menus, the window) and Android.Views.InputMethods.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android views, view groups, menus, the window and the soft keyboard as plain
    /// objects that draw nothing. LayoutInflater walks layout XML, creating views by reflection,
    /// applying attributes through XmlAttributeSet.Apply and adding children to ViewGroup lists;
    /// MenuInflater fills Menu items in the same way. Focus is the owning Activity's CurrentFocus.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192, ShowWhenLocked = 524288, TurnScreenOn = 2097152, DismissKeyguard = 4194304 }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        /// <summary>
        /// The theme id is ignored and SetTheme does nothing, unlike Android, which applies the
        /// theme.
        /// </summary>
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { }
        public virtual void SetTheme(int resid) { }
    }

    public class Window : Java.Lang.Object
    {
        public SoftInput SoftInputMode { get; private set; }
        public WindowManagerFlags Flags { get; private set; }
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
    }

    public interface IViewParent : IJavaObject { }

    public class View : Java.Lang.Object
    {
        static readonly Android.OS.Binder windowToken = new Android.OS.Binder();
        IOnClickListener clickListener;
        IOnLongClickListener longClickListener;
        ViewStates visibility;

        public View(Context context) { Context = context; }
        /// <summary>
        /// The attributes are ignored here; the inflater applies them after construction through
        /// XmlAttributeSet.Apply.
        /// </summary>
        public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        /// <summary>
        /// OnVisibilityChanged runs on every set, even an unchanged one, and for this view only;
        /// Android calls it only on a change and passes it to descendants.
        /// </summary>
        public virtual ViewStates Visibility { get => visibility; set { visibility = value; OnVisibilityChanged(this, value); } }
        public virtual bool Enabled { get; set; } = true;
        public bool Focusable { get; set; } = true;
        public bool FocusableInTouchMode { get; set; } = true;
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public float Alpha { get; set; } = 1f;
        public string ContentDescription { get; set; }
        public IViewParent Parent => ParentGroup;
        internal ViewGroup ParentGroup;
        public View RootView { get { View v = this; while (v.ParentGroup != null) v = v.ParentGroup; return v; } }
        public bool IsShown { get { for (View v = this; v != null; v = v.ParentGroup) if (v.Visibility != ViewStates.Visible) return false; return true; } }
        public bool IsFocused => OwnerActivity?.CurrentFocus == this;
        /// <summary>
        /// Android's HasFocus is also true when a descendant holds focus; here it equals IsFocused.
        /// </summary>
        public bool HasFocus => IsFocused;
        /// <summary>
        /// Every view shares one token, even when detached; Android returns null for a view not
        /// attached to a window.
        /// </summary>
        public Android.OS.IBinder WindowToken => windowToken;
        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.System;
        public int Width { get; set; }
        public int Height { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Android.Graphics.Color BackgroundColor { get; private set; }
        public int BackgroundResource { get; private set; }
        internal Android.App.Activity OwnerActivity => Context as Android.App.Activity;

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;

        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }
        public void SetOnLongClickListener(IOnLongClickListener l) { longClickListener = l; LongClickable = true; }

        /// <summary>A tap: what the host's "tap ID" does.</summary>
        public virtual bool PerformClick()
        {
            // Both the listener and the Click handlers run; in Xamarin.Android the Click event is
            // itself the click listener, so the two replace each other.
            bool handled = false;
            if (clickListener != null) { clickListener.OnClick(this); handled = true; }
            if (Click != null) { Click(this, EventArgs.Empty); handled = true; }
            return handled;
        }

        public bool CallOnClick() => PerformClick();

        public bool PerformLongClick()
        {
            if (longClickListener != null) return longClickListener.OnLongClick(this);
            var e = new LongClickEventArgs(true);
            LongClick?.Invoke(this, e);
            return LongClick != null && e.Handled;
        }

        public bool RequestFocus()
        {
            // Only this view's Focusable and Visibility are checked; Android also refuses disabled
            // views, views under a hidden ancestor and, in touch mode, views that are not
            // FocusableInTouchMode.
            if (!Focusable || Visibility != ViewStates.Visible) return false;
            var a = OwnerActivity;
            var old = a?.CurrentFocus;
            if (a != null) a.CurrentFocus = this;
            if (old != null && old != this) old.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void ClearFocus()
        {
            var a = OwnerActivity;
            // Focus becomes null here; Android then hands focus to the first focusable view.
            if (a?.CurrentFocus == this) { a.CurrentFocus = null; FocusChange?.Invoke(this, new FocusChangeEventArgs(false)); }
        }

        internal bool DispatchKey(KeyEvent e)
        {
            var args = new KeyEventArgs(true, e.KeyCode, e);
            KeyPress?.Invoke(this, args);
            return KeyPress != null && args.Handled;
        }

        public virtual View FindViewById(int id) => id == Id && id != -1 ? this : null;
        public T FindViewById<T>(int id) where T : View => FindViewById(id) is T t ? t : (FindViewById(id) == null ? null : throw new InvalidCastException($"View {ResourceTable.NameOf(id)} is a {FindViewById(id).GetType().Name}, not a {typeof(T).Name}"));
        public View FindViewWithTag(Java.Lang.Object tag) => AllViews().FirstOrDefault(v => Equals(v.Tag, tag));
        internal virtual IEnumerable<View> AllViews() { yield return this; }

        public void SetBackgroundColor(Android.Graphics.Color color) => BackgroundColor = color;
        public void SetBackgroundResource(int resid) => BackgroundResource = resid;
        /// <summary>
        /// Does nothing, so Background is unchanged, unlike Android; padding, animation, the touch
        /// listener and the invalidate and layout calls below are ignored too.
        /// </summary>
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void JumpDrawablesToCurrentState() { }
        public void Invalidate() { }
        public void RequestLayout() { }
        public bool Post(Action action) { Android.Runtime.HostDevice.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(action, delayMillis); return true; }
        public void StartAnimation(Android.Views.Animations.Animation animation) { }
        public void ClearAnimation() { }
        public void SetOnTouchListener(IOnTouchListener l) { }

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }
    }

    public class MotionEvent : Java.Lang.Object { }

    public enum Keycode { Back = 4, Enter = 66, Menu = 82, Search = 84 }
    public enum KeyEventActions { Down = 0, Up = 1 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            if (child.ParentGroup != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.ParentGroup = this;
            // An index past the end appends here; Android throws for an index above ChildCount.
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
        }
        public void AddView(View child, LayoutParams p) { child.LayoutParameters = p; AddView(child); }
        /// <summary>
        /// Width and height are dropped and LayoutParameters is left as it was; Android gives the
        /// child layout params of that size.
        /// </summary>
        public void AddView(View child, int width, int height) => AddView(child);
        public virtual void RemoveView(View view) { if (children.Remove(view)) view.ParentGroup = null; }
        public void RemoveViewAt(int index) => RemoveView(children[index]);
        public virtual void RemoveAllViews() { foreach (var c in children) c.ParentGroup = null; children.Clear(); }
        internal IReadOnlyList<View> Children => children;

        public override View FindViewById(int id)
        {
            if (id == Id && id != -1) return this;
            foreach (var c in children)
            {
                var v = c.FindViewById(id);
                if (v != null) return v;
            }
            return null;
        }

        internal override IEnumerable<View> AllViews()
        {
            yield return this;
            foreach (var c in children) foreach (var v in c.AllViews()) yield return v;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    /// <summary>Builds views from layout XML: element name -> view class, android:id, text and other common attributes,
    /// &lt;include&gt;, &lt;merge&gt;, and &lt;fragment android:name&gt; (the fragment created by reflection).</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        internal readonly Context context;
        internal readonly object fragmentHost;

        internal LayoutInflater(Context context, object fragmentHost) { this.context = context; this.fragmentHost = fragmentHost; }

        public Context Context => context;
        public static LayoutInflater From(Context context) => context is Android.App.Activity a ? a.LayoutInflater : new LayoutInflater(context, null);
        public LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext, fragmentHost);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var doc = ResourceTable.LoadXml(resource, "layout");
            return Inflate(doc.Root, root, attachToRoot);
        }

        internal View Inflate(System.Xml.Linq.XElement element, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new Android.Views.InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                foreach (var child in element.Elements()) AddInflated(child, root);
                return root;
            }
            // Layout attributes are never read, so LayoutParameters stays unset; Android also
            // builds them from root when attachToRoot is false.
            var view = Create(element);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        void AddInflated(System.Xml.Linq.XElement e, ViewGroup parent)
        {
            switch (e.Name.LocalName)
            {
                case "include":
                    var layout = ResourceTable.ResolveId((string)e.Attribute("layout"));
                    var doc = ResourceTable.LoadXml(layout, "layout");
                    if (doc.Root.Name.LocalName == "merge") { foreach (var c in doc.Root.Elements()) AddInflated(c, parent); return; }
                    var included = Create(doc.Root);
                    // Only the id and visibility on the include tag override the included root;
                    // Android also applies layout_ sizes and margins given there.
                    var id = (string)e.Attribute(ResourceTable.AndroidNs + "id");
                    if (id != null) included.Id = ResourceTable.ResolveId(id);
                    var vis = (string)e.Attribute(ResourceTable.AndroidNs + "visibility");
                    if (vis != null) included.Visibility = ParseVisibility(vis);
                    parent.AddView(included);
                    return;
                case "fragment":
                case "androidx.fragment.app.FragmentContainerView":
                case "FragmentContainerView":
                    var name = (string)e.Attribute(ResourceTable.AndroidNs + "name") ?? (string)e.Attribute("class");
                    var fid = ResourceTable.ResolveId((string)e.Attribute(ResourceTable.AndroidNs + "id"));
                    var tag = (string)e.Attribute(ResourceTable.AndroidNs + "tag");
                    // No class gives an empty FrameLayout, with a fid of 0 becoming -1; Android's
                    // FragmentContainerView is a FrameLayout too, but a fragment tag without a
                    // class fails there.
                    if (name == null) { var holder = new Android.Widget.FrameLayout(context) { Id = fid == 0 ? -1 : fid }; parent.AddView(holder); return; }
                    var type = FindType(name) ?? throw new InflateException("Binary XML: Error inflating class fragment: " + name + " not found");
                    FragmentInflation.Inflate(this, type, fid, tag, parent);
                    return;
                case "requestFocus":
                    return;
                default:
                    parent.AddView(Create(e));
                    return;
            }
        }

        View Create(System.Xml.Linq.XElement e)
        {
            var attrs = new Android.Util.XmlAttributeSet(e);
            var view = CreateView(e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName, attrs);
            Android.Util.XmlAttributeSet.Apply(view, attrs);
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) AddInflated(child, group);
            else if (e.HasElements && !(view is ViewGroup))
                Android.Runtime.HostDevice.Record("layout: <" + e.Name.LocalName + "> has children but is not a ViewGroup");
            return view;
        }

        static readonly Dictionary<string, Type> known = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            ["HorizontalScrollView"] = typeof(Android.Widget.ScrollView), ["NestedScrollView"] = typeof(Android.Widget.ScrollView),
            ["AutoCompleteTextView"] = typeof(Android.Widget.EditText), ["MultiAutoCompleteTextView"] = typeof(Android.Widget.EditText),
            ["TextInputEditText"] = typeof(Android.Widget.EditText), ["TextInputLayout"] = typeof(Android.Widget.LinearLayout),
            ["ToggleButton"] = typeof(Android.Widget.Switch), ["SwitchCompat"] = typeof(Android.Widget.Switch), ["SwitchMaterial"] = typeof(Android.Widget.Switch),
            ["TableLayout"] = typeof(Android.Widget.LinearLayout), ["TableRow"] = typeof(Android.Widget.LinearLayout), ["GridLayout"] = typeof(Android.Widget.LinearLayout),
            ["ConstraintLayout"] = typeof(Android.Widget.RelativeLayout), ["CoordinatorLayout"] = typeof(Android.Widget.FrameLayout),
            ["CardView"] = typeof(Android.Widget.FrameLayout), ["MaterialCardView"] = typeof(Android.Widget.FrameLayout), ["AppBarLayout"] = typeof(Android.Widget.LinearLayout),
            ["Toolbar"] = typeof(Android.Widget.FrameLayout), ["SwipeRefreshLayout"] = typeof(Android.Widget.FrameLayout), ["ViewPager"] = typeof(AndroidX.ViewPager.Widget.ViewPager),
            ["MaterialButton"] = typeof(Android.Widget.Button), ["AppCompatButton"] = typeof(Android.Widget.Button), ["AppCompatTextView"] = typeof(Android.Widget.TextView),
            ["AppCompatEditText"] = typeof(Android.Widget.EditText), ["AppCompatImageView"] = typeof(Android.Widget.ImageView), ["FloatingActionButton"] = typeof(Android.Widget.ImageButton),
            ["AppCompatSpinner"] = typeof(Android.Widget.Spinner), ["AppCompatCheckBox"] = typeof(Android.Widget.CheckBox), ["RatingBar"] = typeof(Android.Widget.ProgressBar),
            ["SeekBar"] = typeof(Android.Widget.ProgressBar), ["SurfaceView"] = typeof(View), ["Space"] = typeof(View), ["MapView"] = typeof(Android.Gms.Maps.MapView),
            ["WebView"] = typeof(View), ["VideoView"] = typeof(View), ["CheckedTextView"] = typeof(Android.Widget.TextView), ["TwoLineListItem"] = typeof(Android.Widget.LinearLayout),
        };

        View CreateView(string name, Android.Util.XmlAttributeSet attrs)
        {
            Type type = null;
            if (name.Contains('.')) type = FindType(name);
            var shortName = name.Substring(name.LastIndexOf('.') + 1);
            // A short name in the known table is built as its mapped class, ahead of any
            // same-named class, so a SeekBar tag gives a ProgressBar; Android creates the named
            // class itself.
            if (type == null && !known.TryGetValue(shortName, out type))
                type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == shortName && typeof(View).IsAssignableFrom(t) && t.IsPublic && !t.IsAbstract
                    && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views" || t.Namespace.StartsWith("AndroidX") || t.Namespace.StartsWith("Android.Gms")));
            if (type == null)
            {
                // Android throws InflateException for a class it cannot find; here the view is
                // recorded and replaced.
                Android.Runtime.HostDevice.Record("layout: unknown view <" + name + ">, shown as a " + (attrs.Element.HasElements ? "FrameLayout" : "View"));
                type = attrs.Element.HasElements ? typeof(Android.Widget.FrameLayout) : typeof(View);
            }
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
            if (withAttrs != null) return (View)withAttrs.Invoke(new object[] { context, attrs });
            return (View)Activator.CreateInstance(type, context);
        }

        /// <summary>A class named in XML; Android lower-cases the namespace part, so the match ignores case.</summary>
        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                var t = types.FirstOrDefault(x => string.Equals(x.FullName?.Replace('+', '.'), name, StringComparison.OrdinalIgnoreCase));
                if (t != null) return t;
            }
            // The Java name of a Google Play services class (com.google.android.gms.maps.SupportMapFragment) is its binding's Android.Gms name.
            return name.StartsWith("com.google.android.gms.", StringComparison.Ordinal) ? FindType("Android.Gms." + name.Substring("com.google.android.gms.".Length)) : null;
        }

        internal static ViewStates ParseVisibility(string v) => v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
    }

    internal static class FragmentInflation
    {
        internal static void Inflate(LayoutInflater inflater, Type type, int id, string tag, ViewGroup parent) =>
            AndroidX.Fragment.App.FragmentManager.InflateFromLayout(inflater, type, id, tag, parent);
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }
    }

    public interface IMenu : IJavaObject
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        void RemoveItem(int id);
        void Clear();
        bool HasVisibleItems { get; }
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        bool IsCheckable { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum);
        void SetShowAsAction(ShowAsAction actionEnum);
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
    }

    public interface ISubMenu : IMenu { IMenuItem Item { get; } }

    [Flags]
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    public static class MenuItemExtensions
    {
        public static string Title(this IMenuItem item) => item?.TitleFormatted?.ToString();
    }

    internal class Menu : Java.Lang.Object, ISubMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        internal readonly Context Context;
        public Menu(Context context, IMenuItem item = null) { Context = context; Item = item; }
        public IMenuItem Item { get; }
        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id) ?? Items.Where(i => i.SubMenu != null).Select(i => i.SubMenu.FindItem(id)).FirstOrDefault(i => i != null);
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        /// <summary>
        /// The order argument is ignored and items stay in insertion order; Android sorts them by
        /// it.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var i = new MenuItem(this, groupId, itemId, title); Items.Add(i); return i; }
        public void RemoveItem(int id) => Items.RemoveAll(i => i.ItemId == id);
        public void Clear() => Items.Clear();
        public bool HasVisibleItems => Items.Any(i => i.IsVisible);
        internal IEnumerable<MenuItem> AllItems() => Items.SelectMany(i => new[] { i }.Concat(i.SubMenuImpl?.AllItems() ?? Enumerable.Empty<MenuItem>()));
    }

    internal class MenuItem : Java.Lang.Object, IMenuItem
    {
        readonly Menu owner;
        string title;
        public MenuItem(Menu owner, int groupId, int itemId, string title) { this.owner = owner; GroupId = groupId; ItemId = itemId; this.title = title; }
        public int ItemId { get; }
        public int GroupId { get; }
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.BoxedValue(title ?? "");
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetChecked(bool isChecked) { IsChecked = isChecked; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetTitle(string title) { this.title = title; return this; }
        public IMenuItem SetTitle(int title) { this.title = owner.Context.GetString(title); return this; }
        public IMenuItem SetIcon(int iconRes) => this;
        public IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum) => this;
        public void SetShowAsAction(ShowAsAction actionEnum) { }
        internal Menu SubMenuImpl;
        public bool HasSubMenu => SubMenuImpl != null;
        public ISubMenu SubMenu => SubMenuImpl;
        public override string ToString() => title;
    }

    /// <summary>Reads res/menu XML into a menu: item (id, title, visible, enabled, checkable, checked), group, nested menu.</summary>
    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        public MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var doc = ResourceTable.LoadXml(menuRes, "menu");
            Fill(doc.Root, (Menu)menu, 0);
        }

        void Fill(System.Xml.Linq.XElement parent, Menu menu, int groupId)
        {
            var a = ResourceTable.AndroidNs;
            foreach (var e in parent.Elements())
            {
                // Only the group's id is read; Android also applies the group's visible, enabled
                // and checkableBehavior to its items.
                if (e.Name.LocalName == "group") { Fill(e, menu, ResourceTable.ResolveId((string)e.Attribute(a + "id"))); continue; }
                if (e.Name.LocalName != "item") continue;
                var id = ResourceTable.ResolveId((string)e.Attribute(a + "id"));
                var item = (MenuItem)menu.Add(groupId, id, 0, ResourceTable.ResolveText((string)e.Attribute(a + "title")));
                if ((string)e.Attribute(a + "visible") == "false") item.SetVisible(false);
                if ((string)e.Attribute(a + "enabled") == "false") item.SetEnabled(false);
                if ((string)e.Attribute(a + "checkable") == "true") item.SetCheckable(true);
                if ((string)e.Attribute(a + "checked") == "true") item.SetChecked(true);
                var sub = e.Element("menu");
                if (sub != null) { item.SubMenuImpl = new Menu(context, item); Fill(sub, item.SubMenuImpl, 0); }
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, Unspecified = 0 }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }
        /// <summary>Whether the soft keyboard is up (no keyboard is drawn here; only its state is kept).</summary>
        public bool IsAcceptingText { get; private set; }
        /// <summary>
        /// Token and flags are ignored; ShowSoftInput succeeds for any view, whereas Android
        /// returns false when the view is not the one being served.
        /// </summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) { var was = IsAcceptingText; IsAcceptingText = false; return was; }
        public bool ShowSoftInput(View view, ShowFlags flags) { IsAcceptingText = true; return true; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsAcceptingText = !IsAcceptingText;
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
    }
}
