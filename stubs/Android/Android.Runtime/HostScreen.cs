// Stand-in for the Android platform: what the device's screen shows, as text, and the user's touches on it
// (the host's actions). Both run on the main thread, as a phone's input and drawing do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
    public static class HostScreen
    {
        const int MaxRows = 60;

        /// <summary>The screen as text: top activity's title and visible views, open dialog/popup, the options menu,
        /// then toasts, notifications, wake locks and device events since the last look (toasts and events are taken).</summary>
        public static string Render() => HostDevice.MainLooper.Invoke(RenderOnMain);

        static string RenderOnMain()
        {
            var sb = new StringBuilder();
            var a = HostDevice.TopActivity;
            if (a == null) sb.AppendLine("== (no activity) ==");
            else
            {
                var title = a.ActionBar?.Title ?? a.Title;
                sb.AppendLine("== " + title + " (" + a.GetType().Name + ") ==");
                if (a is Android.Preferences.PreferenceActivity pa && pa.PreferenceScreen != null) Preferences(sb, pa.PreferenceScreen);
                Views(sb, a.ContentRoot, 0);
                var menu = OptionsMenu(a);
                var items = menu?.AllItems().Where(i => i.IsVisible).ToList();
                if (items != null && items.Count > 0) sb.AppendLine("menu: " + string.Join("  ", items.Select(MenuLabel)));
            }
            foreach (var d in HostDevice.Dialogs)
            {
                sb.AppendLine("dialog: " + Quote(d.Title) + (d.Message != null ? " " + Quote(d.Message) : ""));
                if (d.ContentView != null) Views(sb, d.ContentView, 1);
                var list = d.ItemList;
                for (int i = 0; i < list.Count; i++) sb.AppendLine("  (" + i + ") " + list[i]);
                if (d.ButtonList.Count > 0) sb.AppendLine("  " + string.Join(" ", d.ButtonList.Select(b => "[" + b.Text + "]")));
            }
            if (HostDevice.OpenPopupMenu != null) sb.AppendLine("popup menu: " + string.Join("  ", HostDevice.OpenPopupMenu.VisibleItems.Select(MenuLabel)));
            foreach (var t in HostDevice.TakeToasts()) sb.AppendLine("toast: " + t);
            foreach (var n in HostDevice.Notifications) sb.AppendLine("notification: " + n);
            foreach (var w in HostDevice.HeldWakeLocks) sb.AppendLine("wake lock held: " + w);
            foreach (var e in HostDevice.TakeEvents()) sb.AppendLine("event: " + e);
            return sb.ToString();
        }

        static string MenuLabel(IMenuItem i) => "[" + (ResourceTable.NameOf(i.ItemId) ?? "-") + " \"" + i.TitleFormatted + "\"" + (i.IsEnabled ? "" : " disabled") + (i.IsCheckable ? (i.IsChecked ? " x" : " o") : "") + "]";
        static string Quote(string s) => s == null ? "" : "\"" + s.Replace("\n", "\\n") + "\"";
        static string Id(View v) => v.Id == -1 || v.Id == 0 ? "-" : ResourceTable.NameOf(v.Id);

        static void Preferences(StringBuilder sb, Android.Preferences.PreferenceGroup g)
        {
            foreach (var p in g.All())
            {
                if (p is Android.Preferences.PreferenceCategory) { sb.AppendLine("  " + (p.Title ?? p.Key) + ":"); continue; }
                sb.AppendLine("  " + (p.Key ?? "-") + " " + p.GetType().Name + " " + Quote(p.Title) + (p.ValueText != null ? " = " + Quote(p.ValueText) : "") + (p.Summary != null ? " (" + p.Summary + ")" : "") + (p.Enabled ? "" : " (disabled)"));
            }
        }

        static void Views(StringBuilder sb, View v, int depth)
        {
            if (v.Visibility != ViewStates.Visible) return;
            string line = Describe(v);
            bool printed = line != null;
            if (printed) sb.Append(new string(' ', depth * 2)).AppendLine(line);
            int inner = printed ? depth + 1 : depth;
            switch (v)
            {
                case Android.Gms.Maps.MapView map: Map(sb, map.Map, inner); return;
                case Spinner sp: return;
                case AdapterView av:
                    // Every row up to MaxRows is described, whether or not it would fit on a
                    // phone's screen, where only visible rows are laid out.
                    for (int i = 0; i < Math.Min(av.Count, MaxRows); i++) sb.Append(new string(' ', inner * 2)).AppendLine("[" + i + "] " + RowText(av.RowView(i)));
                    if (av.Count > MaxRows) sb.Append(new string(' ', inner * 2)).AppendLine("... " + (av.Count - MaxRows) + " more");
                    return;
                case AndroidX.RecyclerView.Widget.RecyclerView rv:
                    var adapter = rv.GetAdapter();
                    // RecyclerView rows are also capped at MaxRows. Unlike the AdapterView case,
                    // no "... more" line is written for the rows past that cap.
                    for (int i = 0; adapter != null && i < Math.Min(adapter.ItemCount, MaxRows); i++) sb.Append(new string(' ', inner * 2)).AppendLine("[" + i + "] " + RowText(rv.RowView(i)));
                    return;
                case ViewGroup g:
                    foreach (var c in g.Children.ToList()) Views(sb, c, inner);
                    return;
            }
        }

        static string Describe(View v)
        {
            var id = Id(v);
            var kind = v.GetType().Name;
            var flags = v.Enabled ? "" : " (disabled)";
            switch (v)
            {
                case Spinner sp:
                    var options = new List<string>();
                    for (int i = 0; i < Math.Min(sp.Count, MaxRows); i++) options.Add(RowText(sp.RowView(i)));
                    var selected = sp.SelectedItemPosition >= 0 && sp.SelectedItemPosition < options.Count ? options[sp.SelectedItemPosition] : "";
                    return id + " " + kind + " = " + Quote(selected) + " (" + sp.SelectedItemPosition + " of " + sp.Count + ": " + string.Join(" | ", options) + ")" + flags;
                case CompoundButton cb: return id + " " + kind + " " + (cb.Checked ? "[x]" : "[ ]") + " " + Quote(cb.Text) + flags;
                case SearchView s: return id + " " + kind + " " + Quote(s.Query) + (s.QueryHint != null && s.Query.Length == 0 ? " (hint: " + s.QueryHint + ")" : "") + flags;
                case DatePicker dp: return id + " " + kind + " " + dp.DateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + flags;
                case TextView tv:
                    if (id == "-" && tv.Text.Length == 0) return null;
                    var err = tv.Error != null ? " (error: " + tv.Error + ")" : "";
                    var hint = tv.Text.Length == 0 && tv.Hint != null ? " (hint: " + tv.Hint + ")" : "";
                    var text = (tv.InputType & Android.Text.InputTypes.MaskVariation) == Android.Text.InputTypes.TextVariationPassword ? new string('*', tv.Text.Length) : tv.Text;
                    return id + " " + kind + " " + Quote(text) + hint + err + flags;
                case ImageView iv: return id == "-" ? null : id + " " + kind + (iv.ImageDescription != null ? " (" + iv.ImageDescription + ")" : "") + flags;
                case Android.Gms.Maps.MapView: return id + " Map";
                case AdapterView av: return id + " " + kind + " (" + av.Count + " rows)" + flags;
                case AndroidX.RecyclerView.Widget.RecyclerView rv: return id + " " + kind + " (" + (rv.GetAdapter()?.ItemCount ?? 0) + " rows)";
                default: return id == "-" || id == "android:content" ? null : id + " " + kind + flags;
            }
        }

        internal static string RowText(View row)
        {
            if (row == null) return "(no view)";
            var parts = new List<string>();
            Collect(row, parts);
            return string.Join(" | ", parts);
        }

        static void Collect(View v, List<string> parts)
        {
            if (v.Visibility != ViewStates.Visible) return;
            if (v is CompoundButton cb) parts.Add((cb.Checked ? "[x] " : "[ ] ") + cb.Text);
            else if (v is TextView tv) { if (tv.Text.Length > 0) parts.Add(tv.Text); }
            if (v is ViewGroup g) foreach (var c in g.Children) Collect(c, parts);
        }

        static void Map(StringBuilder sb, Android.Gms.Maps.GoogleMap map, int depth)
        {
            var pad = new string(' ', depth * 2);
            var c = map.CameraPosition;
            sb.Append(pad).AppendLine(FormattableString.Invariant($"camera: {c.Target.Latitude:0.######},{c.Target.Longitude:0.######} zoom {c.Zoom}"));
            for (int i = 0; i < Math.Min(map.Markers.Count, MaxRows); i++)
            {
                var m = map.Markers[i];
                sb.Append(pad).AppendLine(FormattableString.Invariant($"[{i}] marker {Quote(m.Title)}{(m.Snippet != null ? " " + Quote(m.Snippet) : "")} at {m.Position?.Latitude:0.######},{m.Position?.Longitude:0.######}{(m.Icon != null ? " (" + m.Icon + ")" : "")}"));
            }
            if (map.OpenInfoWindow != null)
                sb.Append(pad).AppendLine("info window on " + Quote(map.OpenInfoWindow.Title) + ": " + (map.OpenInfoWindowView != null ? RowText(map.OpenInfoWindowView) : Quote(map.OpenInfoWindow.Snippet)));
        }

        internal static Menu OptionsMenu(Activity a)
        {
            if (a.State != LifeState.Resumed && a.OptionsMenu != null) return a.OptionsMenu;
            if (!a.MenuInvalid && a.OptionsMenu != null) return a.OptionsMenu;
            var menu = new Menu(a);
            a.MenuInvalid = false;
            bool show = a.OnCreateOptionsMenu(menu);
            var fragments = MenuFragments(a).ToList();
            foreach (var f in fragments) f.OnCreateOptionsMenu(menu, a.MenuInflater);
            show &= a.OnPrepareOptionsMenu(menu);
            foreach (var f in fragments) f.OnPrepareOptionsMenu(menu);
            a.OptionsMenu = show ? menu : new Menu(a);
            return a.OptionsMenu;
        }

        internal static IEnumerable<AndroidX.Fragment.App.Fragment> MenuFragments(Activity a)
        {
            if (!(a is AndroidX.Fragment.App.FragmentActivity fa)) yield break;
            foreach (var f in Walk(fa.SupportFragmentManager)) yield return f;
        }

        static IEnumerable<AndroidX.Fragment.App.Fragment> Walk(AndroidX.Fragment.App.FragmentManager fm)
        {
            foreach (var f in fm.Added.ToList())
            {
                if (f.IsHidden) continue;
                if (f.HasOptionsMenu && f.MenuVisibility) yield return f;
                foreach (var c in Walk(f.ChildFragmentManager)) yield return c;
            }
        }
    }

    /// <summary>The user's actions on the device, as the host types them.</summary>
    public static class HostInput
    {
        /// <summary>Finds the view or preference named ID on the screen (open dialog first) and acts on it on the main thread.</summary>
        public static void Tap(string id) => OnMain(() =>
        {
            var v = Find(id);
            if (v is Android.Gms.Maps.MapView map) { map.Map.TapInfoWindow(); return; }
            // A tap on a disabled view throws here, while on a phone a touch on a disabled view
            // just does nothing.
            if (!v.Enabled) throw new InvalidOperationException(id + " is disabled");
            if (!v.PerformClick()) HostDevice.Record("tap on " + id + ": nothing listens");
        }, () => { var p = Pref(id); p.Click(); });

        public static void Type(string id, string text) => OnMain(() =>
        {
            var v = Find(id);
            if (!v.Enabled) throw new InvalidOperationException(id + " is disabled");
            switch (v)
            {
                // The query is submitted at once, with submit set to true, as if the user had also
                // pressed the search key. A listener's OnQueryTextSubmit therefore runs on every
                // Type.
                case SearchView s: s.SetQuery(text, true); break;
                case DatePicker dp: dp.DateTime = DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture); break;
                // The whole text is set in one step, so a TextWatcher sees one change instead of
                // the per-character edits that keyboard input makes.
                case TextView tv: tv.RequestFocus(); tv.Text = text; break;
                default: throw new InvalidOperationException(id + " is a " + v.GetType().Name + ", not a text view");
            }
        }, () =>
        {
            var p = Pref(id);
            if (!(p is Android.Preferences.EditTextPreference)) throw new InvalidOperationException(id + " is not a text preference");
            p.Change(text);
        });

        public static void Item(string id, int n) => OnMain(() =>
        {
            var v = Find(id);
            switch (v)
            {
                case Spinner sp:
                    if (n < 0 || n >= sp.Count) throw new ArgumentOutOfRangeException(nameof(n), id + " has " + sp.Count + " choices");
                    sp.SetSelection(n);
                    break;
                case AdapterView av:
                    if (n < 0 || n >= av.Count) throw new ArgumentOutOfRangeException(nameof(n), id + " has " + av.Count + " rows");
                    if (!av.PerformItemClick(av.RowView(n), n, av.Adapter.GetItemId(n))) HostDevice.Record("item on " + id + ": nothing listens");
                    break;
                case AndroidX.RecyclerView.Widget.RecyclerView rv:
                    if (n < 0 || n >= (rv.GetAdapter()?.ItemCount ?? 0)) throw new ArgumentOutOfRangeException(nameof(n), id + " has " + (rv.GetAdapter()?.ItemCount ?? 0) + " rows");
                    rv.RowView(n).PerformClick();
                    break;
                case Android.Gms.Maps.MapView map:
                    if (n < 0 || n >= map.Map.Markers.Count) throw new ArgumentOutOfRangeException(nameof(n), id + " has " + map.Map.Markers.Count + " markers");
                    map.Map.TapMarker(map.Map.Markers[n]);
                    break;
                default: throw new InvalidOperationException(id + " is a " + v.GetType().Name + ", not a list");
            }
        }, () =>
        {
            if (!(Pref(id) is Android.Preferences.ListPreference lp)) throw new InvalidOperationException(id + " is not a list preference");
            lp.Change(lp.EntryValues[n]);
        });

        public static void Check(string id, bool on) => OnMain(() =>
        {
            if (!(Find(id) is CompoundButton cb)) throw new InvalidOperationException(id + " is not a check box or switch");
            if (!cb.Enabled) throw new InvalidOperationException(id + " is disabled");
            // Setting Checked fires the checked-change listener as a touch would. A disabled
            // button throws instead of ignoring the touch.
            cb.Checked = on;
        }, () =>
        {
            if (!(Pref(id) is Android.Preferences.TwoStatePreference tp)) throw new InvalidOperationException(id + " is not a check box preference");
            tp.Change(on);
        });

        /// <summary>Picks an item of the open popup menu, else of the options menu ("home" is the action bar's up button).</summary>
        public static void Menu(string id) => HostDevice.MainLooper.Invoke(() =>
        {
            var popup = HostDevice.OpenPopupMenu;
            if (popup != null)
            {
                var item = popup.VisibleItems.FirstOrDefault(i => Matches(i, id)) ?? throw new InvalidOperationException("the popup menu has no item " + id);
                popup.Choose(item);
                return;
            }
            var a = HostDevice.TopActivity ?? throw new InvalidOperationException("no activity");
            IMenuItem chosen;
            // "home" builds a fresh up item each time, so it is delivered even when the activity
            // shows no up button in its action bar.
            if (id.Equals("home", StringComparison.OrdinalIgnoreCase)) chosen = new Menu(a).Add(0, Android.Resource.Id.Home, 0, "Navigate up");
            else chosen = HostScreen.OptionsMenu(a).AllItems().FirstOrDefault(i => i.IsVisible && Matches(i, id)) ?? throw new InvalidOperationException("the options menu has no item " + id);
            if (!chosen.IsEnabled) throw new InvalidOperationException(id + " is disabled");
            if (a.OnOptionsItemSelected(chosen)) return;
            foreach (var f in HostScreen.MenuFragments(a)) if (f.OnOptionsItemSelected(chosen)) return;
            if (chosen.ItemId == Android.Resource.Id.Home && !a.OnNavigateUp()) HostDevice.Record("menu home: nothing handles it");
        });

        static bool Matches(IMenuItem i, string id) => string.Equals(ResourceTable.NameOf(i.ItemId), id, StringComparison.OrdinalIgnoreCase) || string.Equals(i.TitleFormatted?.ToString(), id, StringComparison.OrdinalIgnoreCase);

        /// <summary>Presses a button of the open dialog (its text, positive/negative/neutral) or chooses an item (number or text).</summary>
        public static void Dialog(string button) => HostDevice.MainLooper.Invoke(() =>
        {
            var d = HostDevice.Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog is open");
            int which = button.ToLowerInvariant() switch { "positive" => -1, "negative" => -2, "neutral" => -3, _ => 0 };
            if (which == 0)
            {
                var b = d.ButtonList.FirstOrDefault(x => string.Equals(x.Text, button, StringComparison.OrdinalIgnoreCase));
                if (b.Text != null) which = b.Which;
            }
            if (which != 0 && d.ButtonList.Any(b => b.Which == which)) { d.Press(which); return; }
            var items = d.ItemList;
            int index = int.TryParse(button, out var n) ? n : items.ToList().FindIndex(i => string.Equals(i, button, StringComparison.OrdinalIgnoreCase));
            if (index >= 0 && index < items.Count) { d.Choose(index); return; }
            throw new InvalidOperationException("the dialog has no button or item " + button);
        });

        static void OnMain(Action onView, Action onPreference)
        {
            HostDevice.MainLooper.Invoke(() =>
            {
                try { onView(); }
                catch (KeyNotFoundException) when (HostDevice.TopActivity is Android.Preferences.PreferenceActivity) { onPreference(); }
            });
        }

        static Android.Preferences.Preference Pref(string key)
        {
            var pa = (Android.Preferences.PreferenceActivity)HostDevice.TopActivity;
            return pa.FindPreference(key) ?? throw new InvalidOperationException("no view or preference " + key + " on the screen");
        }

        /// <summary>The view named ID, or "LIST N ID": the view ID in the view the adapter made for row N of the list LIST.</summary>
        static View Find(string name)
        {
            var path = name.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (path.Length == 3 && int.TryParse(path[1], out var row))
                return Row(path[0], row).FindViewById(IdOf(path[2])) ?? throw new KeyNotFoundException("no view " + path[2] + " in row " + row + " of " + path[0]);
            int id = IdOf(name);
            foreach (var d in HostDevice.Dialogs.Reverse())
            {
                var inDialog = d.ContentView?.FindViewById(id);
                if (inDialog != null) return inDialog;
            }
            var a = HostDevice.TopActivity ?? throw new InvalidOperationException("no activity");
            var v = a.ContentRoot.FindViewById(id) ?? throw new KeyNotFoundException("no view " + name + " on the screen");
            if (!v.IsShown) throw new InvalidOperationException(name + " is not shown");
            return v;
        }

        static int IdOf(string name)
        {
            int id = ResourceTable.GetId("id", name);
            if (id == 0 && int.TryParse(name, out var n)) id = n;
            return id != 0 ? id : throw new KeyNotFoundException("no id named " + name);
        }

        static View Row(string list, int n) => Find(list) switch
        {
            AdapterView av when n >= 0 && n < av.Count => av.RowView(n),
            AndroidX.RecyclerView.Widget.RecyclerView rv when n >= 0 && n < (rv.GetAdapter()?.ItemCount ?? 0) => rv.RowView(n),
            _ => throw new ArgumentOutOfRangeException(nameof(n), list + " has no row " + n)
        };
    }
}
