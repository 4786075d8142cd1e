// Stand-in for the Android platform: Android.Widget views (text, buttons, layouts, pickers, toasts, popup menus).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        Java.Lang.ICharSequence formatted;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public string Text
        {
            get => text;
            set { formatted = null; ChangeText(value ?? ""); }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => formatted ?? new Java.Lang.BoxedValue(text);
            set { ChangeText(value?.ToString() ?? ""); formatted = value; }
        }

        void ChangeText(string value)
        {
            var old = text;
            // Setting text equal to the current text fires no events here, whereas Android's
            // TextView still notifies its text watchers.
            if (old == value) { text = value; return; }
            BeforeTextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(old, 0, old.Length, value.Length));
            text = value;
            TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(value, 0, old.Length, value.Length));
            AfterTextChanged?.Invoke(this, new Android.Text.AfterTextChangedEventArgs(new Android.Text.SpannableStringBuilder(value)));
        }

        public void SetText(string value, BufferType type) => Text = value;
        public void SetText(int resid) => Text = Context.GetString(resid);
        public void Append(string value) => Text = text + value;
        public int Length() => text.Length;
        public string Hint { get; set; }
        public void SetHint(int resid) => Hint = Context.GetString(resid);
        public Android.Text.InputTypes InputType { get; set; } = Android.Text.InputTypes.ClassText;
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public Android.Graphics.Color CurrentTextColor { get; private set; } = Android.Graphics.Color.Black;
        public void SetTextColor(Android.Graphics.Color color) => CurrentTextColor = color;
        public float TextSize { get; set; } = 14f;
        /// <summary>
        /// The unit is ignored and the size is stored as given. Android converts it to pixels,
        /// which TextSize then reports.
        /// </summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
        public GravityFlags Gravity { get; set; }
        /// <summary>
        /// Ignored in this stub, whereas Android changes the font.
        /// </summary>
        public void SetTypeface(Android.Graphics.Typeface tf, Android.Graphics.TypefaceStyle style) { }
        /// <summary>
        /// Ignored in this stub, whereas Android limits the view to one line.
        /// </summary>
        public void SetSingleLine(bool singleLine) { }
        public int MaxLines { get; set; }
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public string Error { get; set; }
        public void SetError(string error, Android.Graphics.Drawables.Drawable icon) => Error = error;

        public event EventHandler<Android.Text.TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
        public event EventHandler<Android.Text.AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        IOnEditorActionListener editorListener;
        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorListener = l;

        /// <summary>The keyboard's action key (Go, Done, ...) pressed in this view.</summary>
        public bool OnEditorAction(Android.Views.InputMethods.ImeAction actionCode)
        {
            if (editorListener != null && editorListener.OnEditorAction(this, actionCode, null)) return true;
            var e = new EditorActionEventArgs(false, actionCode, null);
            EditorAction?.Invoke(this, e);
            return e.Handled;
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613 }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        /// <summary>
        /// There is no range check here, whereas Android's EditText throws
        /// IndexOutOfBoundsException for an index beyond the text.
        /// </summary>
        public void SetSelection(int index) { SelectionStart = SelectionEnd = index; }
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
        public void SelectAll() => SetSelection(0, Text.Length);
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
        public Button(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
    }

    public class CompoundButton : Button
    {
        bool isChecked;
        IOnCheckedChangeListener listener;

        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                OnCheckedChanged(value);
                listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        internal virtual void OnCheckedChanged(bool value) { }
        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public interface IOnCheckedChangeListener : IJavaObject
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public override void Toggle() { if (!Checked) Checked = true; }
        internal override void OnCheckedChanged(bool value) { if (value) (ParentGroup as RadioGroup)?.Checked(this); }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public Orientation Orientation { get; set; }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public int CheckedRadioButtonId => Children.OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Id ?? -1;
        public void Check(int id) { if (FindViewById(id) is RadioButton r) r.Checked = true; }
        /// <summary>
        /// Only the buttons' own events fire here. Android's RadioGroup also reports -1 to its
        /// checked-change listeners.
        /// </summary>
        public void ClearCheck() { foreach (var r in Children.OfType<RadioButton>()) r.Checked = false; }
        internal void Checked(RadioButton on)
        {
            foreach (var r in Children.OfType<RadioButton>()) if (r != on) r.Checked = false;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(on.Id));
        }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Does nothing here, whereas Android scrolls the view.
        /// </summary>
        public void ScrollTo(int x, int y) { }
        /// <summary>
        /// Always true and never scrolls here. Android scrolls to the top or bottom and returns
        /// whether it moved.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) => true;
    }

    public enum FocusSearchDirection { Up = 33, Down = 130 }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; } = true;
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>What the view shows, for the host: a bitmap's source or a resource name.</summary>
        public string ImageDescription { get; private set; }
        public void SetImageBitmap(Android.Graphics.Bitmap bm) => ImageDescription = bm == null ? null : "bitmap " + bm;
        public void SetImageResource(int resId) => ImageDescription = ResourceTable.NameOf(resId);
        public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable) => ImageDescription = drawable == null ? null : "drawable";
        public void SetImageURI(Android.Net.Uri uri) => ImageDescription = uri?.ToString();
        /// <summary>
        /// Ignored in this stub, whereas Android changes how the image is scaled.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }
        public enum ScaleType { Center, CenterCrop, CenterInside, FitCenter, FitXy, Matrix }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
    }

    public class DatePicker : FrameLayout
    {
        DateTime date = DateTime.Today;
        public DatePicker(Context context) : base(context) { }
        public DatePicker(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// DateChanged fires even when the date stays the same, unlike Android's DatePicker, which
        /// returns early for an unchanged date.
        /// </summary>
        public DateTime DateTime { get => date; set { date = value.Date; DateChanged?.Invoke(this, new DateChangedEventArgs(Year, Month, DayOfMonth)); } }
        public int Year => date.Year;
        public int Month => date.Month - 1;
        public int DayOfMonth => date.Day;
        /// <summary>
        /// Neither limit is applied here, whereas Android keeps the picker's date within them.
        /// </summary>
        public long MinDate { get; set; }
        public long MaxDate { get; set; }
        public void UpdateDate(int year, int month, int dayOfMonth) => DateTime = new DateTime(year, month + 1, dayOfMonth);
        public event EventHandler<DateChangedEventArgs> DateChanged;
        public class DateChangedEventArgs : EventArgs
        {
            public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
        }
    }

    public class SearchView : LinearLayout
    {
        IOnQueryTextListener listener;
        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public string Query { get; private set; } = "";
        public string QueryHint { get; set; }
        public bool Iconified { get; set; }
        public void SetIconifiedByDefault(bool iconified) => Iconified = iconified;
        public void SetOnQueryTextListener(IOnQueryTextListener l) => listener = l;
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public void SetQuery(string query, bool submit)
        {
            query ??= "";
            if (query != Query)
            {
                Query = query;
                listener?.OnQueryTextChange(query);
                QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, query));
            }
            // An empty or blank query is submitted too in this stub, whereas Android's SearchView
            // does not submit it.
            if (submit)
            {
                listener?.OnQueryTextSubmit(query);
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, query));
            }
        }

        public interface IOnQueryTextListener : IJavaObject
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A toast: shown by the host on the next screen print.</summary>
    public class Toast : Java.Lang.Object
    {
        string text;
        Toast(string text, ToastLength duration) { this.text = text; Duration = duration; }
        public ToastLength Duration { get; set; }
        public static Toast MakeText(Context context, string text, [GeneratedEnum] ToastLength duration) => new Toast(text, duration);
        public static Toast MakeText(Context context, int resId, [GeneratedEnum] ToastLength duration) => new Toast(context.GetString(resId), duration);
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, [GeneratedEnum] ToastLength duration) => new Toast(text?.ToString(), duration);
        public void SetText(string s) => text = s;
        public void SetText(int resId) => text = Android.App.Application.Context.GetString(resId);
        public void Show()
        {
            // The looper check runs at Show here. Android makes it when the toast is created, so
            // MakeText itself throws.
            if (Android.OS.Looper.MyLooper() == null) throw new Java.Lang.RuntimeException("Can't toast on a thread that has not called Looper.prepare()");
            HostDevice.ShowToast(text);
        }
        /// <summary>
        /// Does nothing here, whereas Android hides the toast.
        /// </summary>
        public void Cancel() { }
    }

    /// <summary>A popup menu: while shown, the host's "menu ID" picks one of its items.</summary>
    public class PopupMenu : Java.Lang.Object
    {
        readonly Menu menu;
        IOnMenuItemClickListener listener;
        public PopupMenu(Context context, View anchor) { Context = context; Anchor = anchor; menu = new Menu(context); }
        public Context Context { get; }
        public View Anchor { get; }
        public IMenu Menu => menu;
        public MenuInflater MenuInflater => new MenuInflater(Context);
        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, menu);
        public void Show() => HostDevice.OpenPopupMenu = this;
        public void Dismiss()
        {
            if (HostDevice.OpenPopupMenu != this) return;
            HostDevice.OpenPopupMenu = null;
            DismissEvent?.Invoke(this, new DismissEventArgs());
        }
        public void SetOnMenuItemClickListener(IOnMenuItemClickListener l) => listener = l;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;
        internal IEnumerable<IMenuItem> VisibleItems => menu.AllItems().Where(i => i.IsVisible);

        internal void Choose(IMenuItem item)
        {
            Dismiss();
            if (listener != null && listener.OnMenuItemClick(item)) return;
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(false, item));
        }

        public interface IOnMenuItemClickListener : IJavaObject { bool OnMenuItemClick(IMenuItem item); }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public class DismissEventArgs : EventArgs { }
    }
}
