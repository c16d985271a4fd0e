// Stand-in for what the device's user sees: the top activity and the windows over it (dialogs, popups) as a tree of
// views, one line a view (class, id name, text, state), and the views the user's commands name (id name or text).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Stub;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.TextField;

namespace AndroidHost
{
    sealed class Screen
    {
        readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<string, int> ids = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        // Names of view ids and images from the app's Resource class and the framework's.
        public Screen(Assembly app)
        {
            Type resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedTypes().Any(n => n.Name == "Id"));
            foreach (Type nested in new[] { typeof(Android.Resource), resource }.Where(t => t != null).SelectMany(t => t.GetNestedTypes()))
            {
                if (nested.Name != "Id" && nested.Name != "Drawable" && nested.Name != "Mipmap")
                    continue;
                foreach (FieldInfo field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int value = (int)field.GetValue(null);
                    string known;
                    // The name as the code spells it (with capitals) before its lower-cased twin.
                    if (!names.TryGetValue(value, out known) || known.ToLowerInvariant() == known && field.Name.ToLowerInvariant() != field.Name)
                        names[value] = field.Name;
                    if (nested.Name == "Id")
                        ids.TryAdd(field.Name, value);
                }
            }
        }

        public string Render()
        {
            Activity top = Device.TopActivity;
            if (top == null)
                return "== (no activity)" + Environment.NewLine;
            var text = new StringBuilder("== " + top.GetType().Name);
            if (!string.IsNullOrEmpty(top.Title))
                text.Append(" " + Quote(top.Title));
            string menu = string.Join(" | ", MenuItems(top).Select(i => i.TitleFormatted?.ToString()));
            if (menu.Length > 0)
                text.Append("  menu: " + menu);
            text.AppendLine();
            Write(text, top.Window.DecorView, 1);
            foreach (View window in Windows(top))
            {
                text.AppendLine("-- window");
                Write(text, window, 1);
            }
            return text.ToString();
        }

        // The view that a command names: by id name, else by its text, else by its hint, in the open dialog or popup, else
        // in the windows on top first; NAME[N] is the Nth of several.
        public View Find(string target)
        {
            int index = 1;
            Match numbered = Regex.Match(target, @"^(.+)\[(\d+)\]$");
            List<View> found = Matching(target);
            if (found.Count == 0 && numbered.Success)
            {
                found = Matching(numbered.Groups[1].Value);
                index = int.Parse(numbered.Groups[2].Value);
            }
            return index >= 1 && index <= found.Count ? found[index - 1] : null;
        }

        public IMenuItem MenuItem(Activity activity, string target)
        {
            int id;
            List<IMenuItem> items = MenuItems(activity);
            return items.FirstOrDefault(i => ids.TryGetValue(target, out id) && i.ItemId == id)
                ?? items.FirstOrDefault(i => string.Equals(i.TitleFormatted?.ToString(), target, StringComparison.OrdinalIgnoreCase));
        }

        // The lines removed (-) and added (+) from one rendering of the same screen to the next.
        public static string Diff(string before, string after)
        {
            string[] a = before.TrimEnd().Split(Environment.NewLine);
            string[] b = after.TrimEnd().Split(Environment.NewLine);
            var common = new int[a.Length + 1, b.Length + 1];
            for (int i = a.Length - 1; i >= 0; i--)
                for (int j = b.Length - 1; j >= 0; j--)
                    common[i, j] = a[i] == b[j] ? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);
            var text = new StringBuilder(a[0] == b[0] ? "~" + b[0].Substring(2) + Environment.NewLine : "");
            int x = 0, y = 0;
            while (x < a.Length || y < b.Length)
            {
                if (x < a.Length && y < b.Length && a[x] == b[y])
                {
                    x++;
                    y++;
                }
                else if (x < a.Length && (y == b.Length || common[x + 1, y] >= common[x, y + 1]))
                    text.AppendLine("- " + a[x++]);
                else
                    text.AppendLine("+ " + b[y++]);
            }
            return text.ToString();
        }

        // The windows the top activity shows (a covered activity's dialogs are not seen), and those of no activity.
        static List<View> Windows(Activity top)
        {
            return Device.Windows.Where(w => w.Context == top || !(w.Context is Activity)).ToList();
        }

        static List<IMenuItem> MenuItems(Activity activity)
        {
            IMenu menu = activity == null ? null : Device.OptionsMenu(activity);
            var items = new List<IMenuItem>();
            for (int i = 0; menu != null && i < menu.Size(); i++)
            {
                if (menu.GetItem(i).IsVisible)
                    items.Add(menu.GetItem(i));
            }
            return items;
        }

        List<View> Matching(string target)
        {
            List<View> shown = Shown().ToList();
            int id;
            if (ids.TryGetValue(target, out id))
            {
                List<View> byId = shown.Where(v => v.Id == id).ToList();
                if (byId.Count > 0)
                    return byId;
            }
            List<View> byText = shown.Where(v => Text(v)?.Trim() == target).ToList();
            if (byText.Count == 0)
                byText = shown.Where(v => string.Equals(Text(v)?.Trim(), target, StringComparison.OrdinalIgnoreCase)).ToList();
            if (byText.Count == 0)
                byText = shown.Where(v => v is TextView t && string.Equals(t.Hint, target, StringComparison.OrdinalIgnoreCase)).ToList();
            return byText;
        }

        // The views the user can reach: the top activity's open dialog or popup, else the windows over it, topmost first, then the activity's.
        IEnumerable<View> Shown()
        {
            Activity top = Device.TopActivity;
            if (Device.Dialog != null)
                return Visible(Device.Dialog);
            IEnumerable<View> roots = Windows(top).AsEnumerable().Reverse();
            if (top != null)
                roots = roots.Concat(new[] { top.Window.DecorView });
            return roots.SelectMany(Visible);
        }

        /// <summary>
        /// A view counts as reachable when it and its parents are visible, even if it is scrolled
        /// out of sight or covered, whereas a touch on a device reaches only views actually on
        /// screen.
        /// </summary>
        static IEnumerable<View> Visible(View view)
        {
            if (view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                    foreach (View child in Visible(group.GetChildAt(i)))
                        yield return child;
            }
        }

        static string Text(View view)
        {
            return view is SearchView search ? search.Query : (view as TextView)?.Text;
        }

        // A layout without id or state that holds one view is left out: its child stands in its place.
        void Write(StringBuilder text, View view, int depth)
        {
            var group = view as ViewGroup;
            int count = group?.ChildCount ?? 0;
            string line = Describe(view);
            bool shown = view.Visibility == ViewStates.Visible;
            if (line == null && shown && count == 1)
            {
                Write(text, group.GetChildAt(0), depth);
                return;
            }
            text.Append(' ', depth * 2).AppendLine(line ?? view.GetType().Name);
            for (int i = 0; shown && i < count; i++)
                Write(text, group.GetChildAt(i), depth + 1);
        }

        // Class, #id, "text" and state of a view; null when it has nothing but its class.
        string Describe(View view)
        {
            var parts = new List<string>();
            if (view.Id != 0 && view.Id != -1)
                parts.Add("#" + Name(view.Id));
            switch (view)
            {
                case SearchView search:
                    parts.Add(Quote(search.Query));
                    break;
                case CompoundButton button:
                    parts.Add(Quote(button.Text));
                    parts.Add(button.Checked ? "checked" : "unchecked");
                    break;
                case EditText edit:
                    parts.Add(Quote(edit.Text));
                    if (edit.Text.Length == 0 && !string.IsNullOrEmpty(edit.Hint))
                        parts.Add("hint " + Quote(edit.Hint));
                    break;
                case TextView label:
                    if (label.Text.Length > 0)
                        parts.Add(Quote(label.Text));
                    else if (!string.IsNullOrEmpty(label.Hint))
                        parts.Add("hint " + Quote(label.Hint));
                    break;
                case ImageView image:
                    if (image.Drawable != null && image.Drawable.ResourceId != 0)
                        parts.Add("src=" + Name(image.Drawable.ResourceId));
                    break;
                case TextInputLayout input:
                    if (!string.IsNullOrEmpty(input.Hint))
                        parts.Add("hint " + Quote(input.Hint));
                    break;
                case ViewPager pager:
                    parts.Add("page " + (pager.CurrentItem + 1) + "/" + (pager.Adapter?.Count ?? 0));
                    break;
                case WebView web:
                    if (web.Url != null)
                        parts.Add("url " + web.Url);
                    if (!string.IsNullOrEmpty(web.Title))
                        parts.Add("title " + Quote(web.Title));
                    break;
            }
            if (view.Visibility == ViewStates.Gone)
                parts.Add("gone");
            else if (view.Visibility == ViewStates.Invisible)
                parts.Add("invisible");
            if (!view.Enabled)
                parts.Add("disabled");
            if (view.IsFocused)
                parts.Add("focused");
            return parts.Count == 0 ? null : view.GetType().Name + " " + string.Join(" ", parts);
        }

        string Name(int id)
        {
            string name;
            return names.TryGetValue(id, out name) ? name : "0x" + id.ToString("x");
        }

        static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\n", "\\n") + "\"";
        }
    }
}
