// Stand-in for Android.Content.Res (Mono.Android) and _Microsoft.Android.Resource.Designer: resources read from the app's Resources folder (values XML, layouts, menus, drawables) by the ids of its generated Resource class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources System = new Resources();

        public Configuration Configuration { get; } = new Configuration();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public string GetString(int id)
        {
            return ResourceTable.Text(ResourceTable.Value(id));
        }

        public bool GetBoolean(int id)
        {
            return ResourceTable.Resolve(ResourceTable.Value(id)) == "true";
        }

        public int GetColor(int id)
        {
            return ResourceTable.Color(ResourceTable.Value(id));
        }

        public int GetDimensionPixelSize(int id)
        {
            // Math.Round rounds halves to even and can turn a small non-zero size into 0. Android
            // rounds halves up and keeps any non-zero size at least one pixel, so 2.5 gives 2 here
            // but 3 on Android, and 0.3 gives 0 here but 1 on Android.
            return (int)Math.Round(ResourceTable.Dimension(ResourceTable.Value(id)));
        }

        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
        {
            // Only the locale is applied, and it becomes the process-wide default. The metrics are
            // ignored and this object's Configuration stays as it was, whereas Android updates
            // both from the arguments.
            if (config.Locale != null)
                Java.Util.Locale.Default = config.Locale;
        }

        public class Theme : Java.Lang.Object
        {
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
    }

    public class TypedArray : Java.Lang.Object
    {
        readonly string[] values;

        internal TypedArray(string[] values)
        {
            this.values = values;
        }

        public int GetDimensionPixelSize(int index, int defValue)
        {
            // This rounds the same way as Resources.GetDimensionPixelSize above, not the way
            // Android does.
            return values[index] == null ? defValue : (int)Math.Round(ResourceTable.Dimension(values[index]));
        }

        /// <summary>
        /// This does nothing, so recycling the same array twice passes here, whereas Android
        /// throws.
        /// </summary>
        public void Recycle()
        {
        }
    }

    // The app's resources: ids and names from its generated Resource class (and the framework's Android.Resource),
    // values from values/*.xml, files from the other folders, as the app's build copied them (lower-cased names).
    internal static class ResourceTable
    {
        internal struct Name
        {
            public string Type;
            public string Entry;

            public override string ToString()
            {
                return Type + "/" + Entry;
            }
        }

        // Names are exact ("YES" and "Yes" are two strings); a name the code spells in another case is found ignoring case.
        static readonly Dictionary<int, List<Name>> byId = new Dictionary<int, List<Name>>();
        static readonly Dictionary<string, int> byName = new Dictionary<string, int>();
        static readonly Dictionary<string, int> byNameIgnoringCase = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, XElement> values = new Dictionary<string, XElement>();
        static readonly Dictionary<string, XElement> valuesIgnoringCase = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
        static string folder;

        static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            { "Attribute", "attr" }, { "Boolean", "bool" }, { "Color", "color" }, { "Dimension", "dimen" }, { "Drawable", "drawable" },
            { "Id", "id" }, { "Layout", "layout" }, { "Menu", "menu" }, { "Mipmap", "mipmap" }, { "String", "string" },
            { "Style", "style" }, { "Array", "array" }, { "Integer", "integer" }, { "Xml", "xml" }
        };

        internal static void Load(Type resourceClass, string resourcesFolder)
        {
            folder = resourcesFolder;
            AddIds(typeof(global::Android.Resource), "android:");
            if (resourceClass != null)
                AddIds(resourceClass, "");
            string valuesFolder = Path.Combine(folder, "values");
            if (!Directory.Exists(valuesFolder))
                return;
            foreach (string file in Directory.GetFiles(valuesFolder, "*.xml"))
            {
                foreach (XElement e in XDocument.Load(file).Root.Elements())
                {
                    string type = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                    if (type == "string-array" || type == "integer-array")
                        type = "array";
                    values[type + "/" + (string)e.Attribute("name")] = e;
                    valuesIgnoringCase[type + "/" + (string)e.Attribute("name")] = e;
                }
            }
        }

        static void AddIds(Type resourceClass, string prefix)
        {
            foreach (Type nested in resourceClass.GetNestedTypes())
            {
                string type;
                if (!types.TryGetValue(nested.Name, out type))
                    continue;
                foreach (FieldInfo field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType != typeof(int))
                        continue;
                    int id = (int)field.GetValue(null);
                    var name = new Name { Type = prefix + type, Entry = field.Name };
                    List<Name> names;
                    if (!byId.TryGetValue(id, out names))
                        byId[id] = names = new List<Name>();
                    names.Add(name);
                    byName[name.ToString()] = id;
                    byNameIgnoringCase[name.ToString()] = id;
                }
            }
        }

        internal static Name Entry(int id)
        {
            List<Name> names;
            if (!byId.TryGetValue(id, out names))
                throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            return names.FirstOrDefault(n => n.Entry.ToLowerInvariant() != n.Entry, names[0]);
        }

        // "@+id/name", "@string/name", "@android:id/text1" to an id; 0 when none.
        internal static int Id(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@')
                return 0;
            string name = reference.Substring(1).TrimStart('+');
            int id;
            return byName.TryGetValue(name, out id) || byNameIgnoringCase.TryGetValue(name, out id) ? id : 0;
        }

        internal static XElement Value(int id)
        {
            Entry(id);
            XElement value = null;
            if (byId[id].Any(n => values.TryGetValue(n.ToString(), out value)) || byId[id].Any(n => valuesIgnoringCase.TryGetValue(n.ToString(), out value)))
                return value;
            throw new Resources.NotFoundException(Entry(id).ToString());
        }

        // A value's text, following references to other values.
        internal static string Resolve(string text)
        {
            for (int depth = 0; text != null && text.StartsWith("@") && !text.StartsWith("@null") && depth < 10; depth++)
            {
                XElement value;
                if (!values.TryGetValue(text.Substring(1), out value) && !valuesIgnoringCase.TryGetValue(text.Substring(1), out value))
                    break;
                text = value.Value.Trim();
            }
            return text;
        }

        internal static string Resolve(XElement value)
        {
            return Resolve(value.Value.Trim());
        }

        internal static string Text(XElement value)
        {
            return Text(Resolve(value.Value));
        }

        // A string resource's text as aapt gives it: outer quotes dropped, escapes read.
        internal static string Text(string raw)
        {
            raw = Resolve(raw.Trim());
            if (raw.Length >= 2 && raw[0] == '"' && raw[raw.Length - 1] == '"')
                raw = raw.Substring(1, raw.Length - 2);
            var text = new System.Text.StringBuilder();
            for (int i = 0; i < raw.Length; i++)
            {
                if (raw[i] != '\\' || i + 1 == raw.Length)
                {
                    text.Append(raw[i]);
                    continue;
                }
                char c = raw[++i];
                if (c == 'n')
                    text.Append('\n');
                else if (c == 't')
                    text.Append('\t');
                else if (c == 'u' && i + 4 < raw.Length)
                {
                    text.Append((char)Convert.ToInt32(raw.Substring(i + 1, 4), 16));
                    i += 4;
                }
                else
                    text.Append(c);
            }
            return text.ToString();
        }

        internal static int Color(XElement value)
        {
            return Color(Resolve(value));
        }

        internal static int Color(string text)
        {
            text = Resolve(text);
            if (text == "@android:color/white")
                return -1;
            if (text == "@android:color/black")
                return unchecked((int)0xFF000000);
            // Any other framework color, and any text that is not a hex color, gives 0 here,
            // whereas Android gives the framework's color or throws NotFoundException.
            if (text == null || !text.StartsWith("#"))
                return 0;
            string hex = text.Substring(1);
            if (hex.Length <= 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            uint argb = uint.Parse(hex, NumberStyles.HexNumber);
            if (hex.Length == 6)
                argb |= 0xFF000000;
            return unchecked((int)argb);
        }

        internal static float Dimension(XElement value)
        {
            return Dimension(Resolve(value));
        }

        internal static float Dimension(string text)
        {
            text = Resolve(text);
            string unit = new string(text.SkipWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            float number = float.Parse(text.Substring(0, text.Length - unit.Length), CultureInfo.InvariantCulture);
            float density = Resources.System.DisplayMetrics.Density;
            switch (unit)
            {
                case "dp":
                case "dip":
                // Here sp is scaled by density alone, without the user's font scale that Android
                // applies to sp.
                case "sp":
                    return number * density;
                case "pt":
                    return number * DisplayMetrics.DensityDpi / 72f;
                case "in":
                    return number * DisplayMetrics.DensityDpi;
                case "mm":
                    return number * DisplayMetrics.DensityDpi / 25.4f;
                default:
                    return number;
            }
        }

        // The theme item of a style, looked up through the style's app parents.
        internal static string StyleItem(string style, string item)
        {
            for (int depth = 0; style != null && depth < 10; depth++)
            {
                XElement value;
                if (!values.TryGetValue("style/" + style.Replace("@style/", ""), out value) && !valuesIgnoringCase.TryGetValue("style/" + style.Replace("@style/", ""), out value))
                    return null;
                XElement found = value.Elements("item").FirstOrDefault(i => (string)i.Attribute("name") == item || (string)i.Attribute("name") == "android:" + item);
                if (found != null)
                    return found.Value.Trim();
                style = (string)value.Attribute("parent");
            }
            return null;
        }

        // The file of a layout, menu, drawable or mipmap resource.
        internal static string File(int id)
        {
            Name name = Entry(id);
            string type = name.Type.Replace("android:", "");
            if (folder == null || !Directory.Exists(folder))
                return null;
            foreach (string dir in Directory.GetDirectories(folder, type + "*").OrderBy(d => d.Length))
            {
                string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(name.Entry, StringComparison.OrdinalIgnoreCase));
                if (file != null)
                    return file;
            }
            return null;
        }

        internal static XElement Xml(int id)
        {
            string file = File(id);
            if (file == null)
                throw new Resources.NotFoundException(Entry(id).ToString());
            return XDocument.Load(file).Root;
        }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    // The resource designer class that a library's Resource class derives from; the ids live in the app's own Resource class.
    public class Resource
    {
    }
}
