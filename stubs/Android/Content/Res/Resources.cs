// Stand-in for Mono.Android (Android.Content.Res.Resources): reads the app's Resource ids by reflection and its XML resources embedded in the app assembly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    // Where resources come from: the assembly carrying [assembly: ResourceDesigner("Ns.Resource", IsApplication = true)];
    // ids by reflection over the nested classes of that Resource class (Layout, Id, String, ...);
    // XML resources embedded in that assembly with logical names "layout/name.xml", "values/strings.xml", "menu/name.xml".
    public partial class Resources : Java.Lang.Object
    {
        private static readonly object sync = new object();
        private static Resources application;
        private static readonly Dictionary<string, string> typeFolders = new Dictionary<string, string>
        {
            { "Animation", "anim" }, { "Animator", "animator" }, { "Array", "array" }, { "Attribute", "attr" },
            { "Boolean", "bool" }, { "Color", "color" }, { "Dimension", "dimen" }, { "Drawable", "drawable" },
            { "Font", "font" }, { "Id", "id" }, { "Integer", "integer" }, { "Interpolator", "interpolator" },
            { "Layout", "layout" }, { "Menu", "menu" }, { "Mipmap", "mipmap" }, { "Plurals", "plurals" },
            { "Raw", "raw" }, { "String", "string" }, { "Style", "style" }, { "Styleable", "styleable" },
            { "Transition", "transition" }, { "Xml", "xml" }
        };

        private readonly Assembly assembly;
        private readonly string package;
        private readonly Dictionary<int, ResourceName> names = new Dictionary<int, ResourceName>();
        private readonly Dictionary<ResourceName, int> ids = new Dictionary<ResourceName, int>();
        private readonly Dictionary<ResourceName, string> values = new Dictionary<ResourceName, string>();
        private readonly Dictionary<string, XDocument> documents = new Dictionary<string, XDocument>();
        private int nextDynamicId = 0x7f300000;

        private Resources(Assembly assembly, Type resourceClass)
        {
            this.assembly = assembly;
            package = resourceClass?.Namespace?.ToLowerInvariant() ?? "app";
            if (resourceClass != null)
            {
                AddIds(resourceClass, package);
            }
            AddIds(typeof(Android.Resource), "android");
            if (assembly != null)
            {
                LoadValues();
            }
        }

        // The assembly of the running app (null until one with an application ResourceDesignerAttribute is loaded).
        public static Assembly ApplicationAssembly => ForApplication().assembly;

        public static Resources ForApplication()
        {
            lock (sync)
            {
                if (application == null || application.assembly == null)
                {
                    var found = FindApplicationAssembly(out var resourceClass);
                    if (application == null || found != null)
                    {
                        application = new Resources(found, resourceClass);
                    }
                }
                return application;
            }
        }

        private static Assembly FindApplicationAssembly(out Type resourceClass)
        {
            foreach (var candidate in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (candidate.IsDynamic)
                {
                    continue;
                }
                var designer = candidate.GetCustomAttributes<Android.Runtime.ResourceDesignerAttribute>().FirstOrDefault(a => a.IsApplication);
                if (designer != null)
                {
                    resourceClass = candidate.GetType(designer.FullName);
                    return candidate;
                }
            }
            resourceClass = null;
            return null;
        }

        public DisplayMetrics DisplayMetrics { get; } = DisplayMetrics.Device;

        public Configuration Configuration { get; } = new Configuration();

        public Theme NewTheme() => new Theme(this, 0);

        internal Theme NewTheme(int styleId) => new Theme(this, styleId);

        public string GetString(int id)
        {
            var text = Value(id, "string");
            return Unescape(Resolve(text, "string"));
        }

        public string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            return FormatJava(GetString(id), formatArgs?.Select(a => (object)a?.ToString()).ToArray() ?? new object[0]);
        }

        /// <summary>
        /// The text comes back as a plain Java string, so styling markup such as bold is lost,
        /// where Android's getText keeps it as styled spans.
        /// </summary>
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));

        public string[] GetStringArray(int id)
        {
            var name = NameOf(id, "array");
            var element = ValueDocuments().SelectMany(d => d.Root.Elements())
                .FirstOrDefault(e => (e.Name.LocalName == "string-array" || e.Name.LocalName == "array") && (string)e.Attribute("name") == name.Name);
            if (element == null)
            {
                throw NotFound(id, "Array");
            }
            return element.Elements("item").Select(i => Unescape(Resolve(i.Value, "string"))).ToArray();
        }

        public Color GetColor(int id) => GetColor(id, null);

        /// <summary>
        /// The theme argument is ignored here, while Android uses it to resolve theme attributes
        /// inside the colour.
        /// </summary>
        public Color GetColor(int id, Theme theme) => new Color(ColorValue(id));

        /// <summary>
        /// This is always a list with one state-free colour, so a selector file loses its per-state
        /// colours, where Android loads every item of the selector.
        /// </summary>
        public ColorStateList GetColorStateList(int id, Theme theme) => ColorStateList.ValueOf(GetColor(id, theme));

        public bool GetBoolean(int id) => ParseBoolean(Resolve(Value(id, "bool"), "bool"));

        public int GetInteger(int id) => int.Parse(Resolve(Value(id, "integer"), "integer"), CultureInfo.InvariantCulture);

        public float GetDimension(int id) => ParseDimension(Resolve(Value(id, "dimen"), "dimen"));

        public int GetDimensionPixelSize(int id)
        {
            var value = GetDimension(id);
            var size = (int)(value + 0.5f);
            return size != 0 ? size : value == 0 ? 0 : value > 0 ? 1 : -1;
        }

        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        public Drawable GetDrawable(int id, Theme theme)
        {
            var name = NameOf(id, null);
            if (name.Type == "color")
            {
                return new ColorDrawable(new Color(ColorValue(id)));
            }
            // Any other type yields only its id and name, where Android decodes the image or
            // inflates the drawable XML.
            return new ResourceDrawable(id, name.Type + "/" + name.Name);
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var package = defPackage;
            var type = defType;
            if (name.Contains(":"))
            {
                package = name.Substring(0, name.IndexOf(':'));
                name = name.Substring(name.IndexOf(':') + 1);
            }
            if (name.Contains("/"))
            {
                type = name.Substring(0, name.IndexOf('/'));
                name = name.Substring(name.IndexOf('/') + 1);
            }
            if (package != null && package != "android" && package != this.package)
            {
                return 0;
            }
            var key = new ResourceName(package == "android" ? "android" : this.package, type, name);
            return ids.TryGetValue(key, out var id) ? id : 0;
        }

        public string GetResourceName(int id)
        {
            var name = NameOf(id, null);
            return name.Package + ":" + name.Type + "/" + name.Name;
        }

        public string GetResourceEntryName(int id) => NameOf(id, null).Name;

        public string GetResourceTypeName(int id) => NameOf(id, null).Type;

        public string GetResourcePackageName(int id) => NameOf(id, null).Package;

        // Stand-in only: the parsed XML file of a layout, menu, xml, anim… resource; NotFoundException when it is not embedded.
        public XDocument GetXml(int id, string expectedType)
        {
            var name = NameOf(id, expectedType);
            var document = Document(name.Type + "/" + name.Name + ".xml");
            if (document == null)
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + name.Type + "/" + name.Name + ".xml) is not in the app's resources");
            }
            return document;
        }

        // Stand-in only: like GetXml, null when the file is not embedded.
        public XDocument TryGetXml(int id)
        {
            return names.TryGetValue(id, out var name) ? Document(name.Type + "/" + name.Name + ".xml") : null;
        }

        // Stand-in only: the id behind a reference such as "@string/title", "@+id/name", "@android:id/content", "?attr/x" (0 when unknown).
        public int ResolveReference(string reference)
        {
            var match = Regex.Match(reference ?? string.Empty, @"^[@?](\+)?(?:([\w.]+):)?(\w+)/([\w.]+)$");
            if (!match.Success)
            {
                return 0;
            }
            var create = match.Groups[1].Success;
            var package = match.Groups[2].Success ? match.Groups[2].Value : this.package;
            var key = new ResourceName(package == "android" ? "android" : this.package, match.Groups[3].Value, match.Groups[4].Value.Replace('.', '_'));
            lock (ids)
            {
                if (ids.TryGetValue(key, out var id))
                {
                    return id;
                }
                if (!create && key.Type != "id")
                {
                    return 0;
                }
                // An id the code never names (not in the Resource class) gets a new, stable value, as aapt would give it.
                while (names.ContainsKey(nextDynamicId))
                {
                    nextDynamicId++;
                }
                id = nextDynamicId++;
                ids[key] = id;
                names[id] = key;
                return id;
            }
        }

        // Stand-in only: a value from values/*.xml by type and name ("string", "app_name"), null when absent.
        public string FindValue(string type, string name)
        {
            return values.TryGetValue(new ResourceName(package, type, name), out var value) ? value : null;
        }

        internal string ResolveString(string value) => value != null && value.StartsWith("@") ? GetString(RequireReference(value)) : Unescape(value);

        internal int RequireReference(string value)
        {
            var id = ResolveReference(value);
            if (id == 0)
            {
                throw new NotFoundException("No resource found that matches the given name: " + value);
            }
            return id;
        }

        internal int ColorValue(int id)
        {
            var name = NameOf(id, "color");
            if (values.TryGetValue(name, out var value))
            {
                return ParseColor(Resolve(value, "color"));
            }
            var selector = Document("color/" + name.Name + ".xml");
            var item = selector?.Root?.Elements().LastOrDefault();
            var color = item?.Attributes().FirstOrDefault(a => a.Name.LocalName == "color")?.Value;
            if (color != null)
            {
                return ParseColor(Resolve(color, "color"));
            }
            throw NotFound(id, "Color");
        }

        internal int ParseColor(string value)
        {
            if (value.StartsWith("@"))
            {
                var id = RequireReference(value);
                return names[id].Package == "android" ? FrameworkColor(names[id].Name) : ColorValue(id);
            }
            return Color.ParseColor(value.Trim()).ToArgb();
        }

        internal float ParseDimension(string value)
        {
            var match = Regex.Match(value.Trim(), @"^(-?[\d.]+)\s*(dp|dip|sp|px|pt|in|mm)?$");
            if (!match.Success)
            {
                throw new NotFoundException("Not a dimension: " + value);
            }
            var number = float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            switch (match.Groups[2].Value)
            {
                case "dp":
                case "dip": return TypedValue.ApplyDimension(ComplexUnitType.Dip, number, DisplayMetrics);
                case "sp": return TypedValue.ApplyDimension(ComplexUnitType.Sp, number, DisplayMetrics);
                case "pt": return TypedValue.ApplyDimension(ComplexUnitType.Pt, number, DisplayMetrics);
                case "in": return TypedValue.ApplyDimension(ComplexUnitType.In, number, DisplayMetrics);
                case "mm": return TypedValue.ApplyDimension(ComplexUnitType.Mm, number, DisplayMetrics);
                default: return number;
            }
        }

        internal static bool ParseBoolean(string value) => string.Equals(value?.Trim(), "true", StringComparison.OrdinalIgnoreCase);

        private static int FrameworkColor(string name)
        {
            // Only white, black and transparent are known among the framework colours, and any
            // other android:color name throws NotFoundException, while Android defines many more.
            switch (name)
            {
                case "white": return unchecked((int)0xFFFFFFFF);
                case "black": return unchecked((int)0xFF000000);
                case "transparent": return 0;
                default: throw new NotFoundException("android:color/" + name);
            }
        }

        private string Value(int id, string expectedType)
        {
            var name = NameOf(id, expectedType);
            if (!values.TryGetValue(name, out var value))
            {
                throw NotFound(id, char.ToUpperInvariant(expectedType[0]) + expectedType.Substring(1));
            }
            return value;
        }

        // Follows "@type/name" references inside values (e.g. a string that points at another string).
        private string Resolve(string value, string expectedType)
        {
            for (var depth = 0; value != null && value.StartsWith("@") && depth < 10; depth++)
            {
                var id = RequireReference(value);
                if (names[id].Package == "android")
                {
                    break;
                }
                value = Value(id, names[id].Type);
            }
            return value;
        }

        private ResourceName NameOf(int id, string expectedType)
        {
            if (!names.TryGetValue(id, out var name))
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return name;
        }

        private NotFoundException NotFound(int id, string kind)
        {
            var name = names.TryGetValue(id, out var n) ? " (" + n.Type + "/" + n.Name + ")" : string.Empty;
            return new NotFoundException(kind + " resource ID #0x" + id.ToString("x") + name);
        }

        private void AddIds(Type resourceClass, string package)
        {
            foreach (var nested in resourceClass.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
            {
                var type = typeFolders.TryGetValue(nested.Name, out var folder) ? folder : nested.Name.ToLowerInvariant();
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType != typeof(int))
                    {
                        continue;
                    }
                    var id = (int)field.GetValue(null);
                    var key = new ResourceName(package, type, field.Name);
                    ids[key] = id;
                    if (!names.ContainsKey(id))
                    {
                        names[id] = key;
                    }
                }
            }
        }

        private XDocument Document(string logicalName)
        {
            lock (documents)
            {
                if (!documents.TryGetValue(logicalName, out var document))
                {
                    using (var stream = assembly?.GetManifestResourceStream(logicalName))
                    {
                        document = stream == null ? null : XDocument.Load(stream, LoadOptions.SetLineInfo);
                    }
                    documents[logicalName] = document;
                }
                return document;
            }
        }

        private IEnumerable<XDocument> ValueDocuments()
        {
            return assembly.GetManifestResourceNames()
                .Where(n => n.StartsWith("values/", StringComparison.Ordinal) && n.EndsWith(".xml", StringComparison.Ordinal))
                .OrderBy(n => n, StringComparer.Ordinal)
                .Select(Document)
                .Where(d => d?.Root != null);
        }

        private void LoadValues()
        {
            foreach (var document in ValueDocuments())
            {
                foreach (var element in document.Root.Elements())
                {
                    var name = (string)element.Attribute("name");
                    if (name == null)
                    {
                        continue;
                    }
                    var type = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
                    if (type == null || type == "style" || type == "declare-styleable" || type == "string-array" || type == "array")
                    {
                        continue;
                    }
                    var key = new ResourceName(package, type, name.Replace('.', '_'));
                    values[key] = type == "string" ? InnerText(element) : element.Value.Trim();
                    if (!ids.ContainsKey(key))
                    {
                        ResolveReference("@+" + type + "/" + key.Name);
                    }
                }
            }
        }

        private static string InnerText(XElement element)
        {
            // Child elements such as <b> stay in the text as their markup, where Android's
            // getString returns the text without the tags.
            var text = string.Concat(element.Nodes().Select(n => n is XText t ? t.Value : n.ToString()));
            return text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
        }

        private static string Unescape(string value)
        {
            if (value == null || value.IndexOf('\\') < 0)
            {
                return value;
            }
            var builder = new StringBuilder();
            for (var i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    i++;
                    builder.Append(value[i] == 'n' ? '\n' : value[i] == 't' ? '\t' : value[i]);
                }
                else
                {
                    builder.Append(value[i]);
                }
            }
            return builder.ToString();
        }

        // Java's %s, %d, %1$s … with the arguments' string forms.
        internal static string FormatJava(string format, object[] args)
        {
            var next = 0;
            // Flags, width and precision are matched but dropped, and each argument is written as
            // its invariant string form, so %.2f or %05d neither round nor pad as Java's formatter
            // does. An index past the arguments leaves the specifier unchanged, where Java throws
            // MissingFormatArgumentException.
            return Regex.Replace(format, @"%(?:(\d+)\$)?[-#+ 0,(]*\d*(?:\.\d+)?([sdfx%n])", m =>
            {
                if (m.Groups[2].Value == "%")
                {
                    return "%";
                }
                if (m.Groups[2].Value == "n")
                {
                    return "\n";
                }
                var index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                return index < args.Length ? Convert.ToString(args[index], CultureInfo.InvariantCulture) : m.Value;
            });
        }

        private readonly struct ResourceName : IEquatable<ResourceName>
        {
            public ResourceName(string package, string type, string name)
            {
                Package = package;
                Type = type;
                Name = name;
            }

            public string Package { get; }

            public string Type { get; }

            public string Name { get; }

            public bool Equals(ResourceName other) => Package == other.Package && Type == other.Type && Name == other.Name;

            public override bool Equals(object obj) => obj is ResourceName other && Equals(other);

            public override int GetHashCode() => (Package + ":" + Type + "/" + Name).GetHashCode();
        }

        public partial class Theme : Java.Lang.Object
        {
            internal Theme(Resources resources, int styleId)
            {
                Resources = resources;
                StyleId = styleId;
            }

            public Resources Resources { get; }

            // Stand-in only: the style the theme was made from (0 for the default theme).
            public int StyleId { get; private set; }

            public void ApplyStyle(int resId, bool force)
            {
                // Only the last style id is kept and force is ignored, where Android merges the
                // style's attributes into the theme.
                StyleId = resId;
            }
        }

        public partial class NotFoundException : AndroidRuntimeException
        {
            public NotFoundException(string name) : base(name)
            {
            }
        }
    }

    public enum UiMode
    {
        TypeUndefined = 0,
        TypeNormal = 1,
        TypeMask = 15,
        NightUndefined = 0,
        NightNo = 16,
        NightYes = 32,
        NightMask = 48
    }

    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2
    }

    public partial class Configuration : Java.Lang.Object
    {
        /// <summary>
        /// These are fixed values (normal, non-night mode, portrait, 360 by 640 dp), while Android
        /// fills Configuration from the device's current state.
        /// </summary>
        public UiMode UiMode { get; set; } = UiMode.TypeNormal | UiMode.NightNo;

        public Orientation Orientation { get; set; } = Orientation.Portrait;

        public int ScreenWidthDp { get; set; } = 360;

        public int ScreenHeightDp { get; set; } = 640;

        public int SmallestScreenWidthDp { get; set; } = 360;
    }

    public partial class ColorStateList : Java.Lang.Object
    {
        private readonly int[][] states;
        private readonly int[] colors;

        public ColorStateList(int[][] states, int[] colors)
        {
            this.states = states;
            this.colors = colors;
        }

        public static ColorStateList ValueOf(Color color) => new ColorStateList(new[] { new int[0] }, new int[] { color });

        public int DefaultColor => colors.Length > 0 ? colors[colors.Length - 1] : 0;

        // The colour for a set of view states: the first entry whose states all hold.
        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (var i = 0; i < states.Length; i++)
            {
                var wanted = states[i];
                if (wanted.All(s => s < 0 ? !stateSet.Contains(-s) : stateSet.Contains(s)))
                {
                    return colors[i];
                }
            }
            return defaultColor;
        }
    }

    // Stand-in only: resolving the references found in layout attributes.
    public static partial class ResourceReferences
    {
        public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
        public const string AppNamespace = "http://schemas.android.com/apk/res-auto";

        public static int ResolveId(Context context, string value)
        {
            if (int.TryParse(value, out var number))
            {
                return number;
            }
            return (context?.Resources ?? Resources.ForApplication()).ResolveReference(value);
        }

        public static string ResolveString(Context context, string value) => (context?.Resources ?? Resources.ForApplication()).ResolveString(value);

        public static bool ResolveBoolean(Context context, string value)
        {
            return value.StartsWith("@") ? (context?.Resources ?? Resources.ForApplication()).GetBoolean(ResolveId(context, value)) : Resources.ParseBoolean(value);
        }

        public static int ResolveColor(Context context, string value) => (context?.Resources ?? Resources.ForApplication()).ParseColor(value);

        public static float ResolveDimension(Context context, string value)
        {
            var resources = context?.Resources ?? Resources.ForApplication();
            return value.StartsWith("@") ? resources.GetDimension(ResolveId(context, value)) : resources.ParseDimension(value);
        }
    }
}
