// Stand-in for Mono.Android (Android.Util): only the members WELVIZO calls, plus the attribute set inflated views keep.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Util
{
    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
        int AttributeCount { get; }

        // The attribute's local name, without its prefix (as Android's AttributeSet answers).
        string GetAttributeName(int index);

        string GetAttributeNamespace(int index);

        string GetAttributeValue(int index);

        // Namespace null matches the name under any namespace or prefix.
        string GetAttributeValue(string namespaceURI, string name);

        bool GetAttributeBooleanValue(string namespaceURI, string attribute, bool defaultValue);

        int GetAttributeIntValue(string namespaceURI, string attribute, int defaultValue);

        int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue);

        string IdAttribute { get; }

        string PositionDescription { get; }

        // Stand-in only: the name as written in the layout, with its prefix ("local:MvxBind").
        string GetAttributeQualifiedName(int index);
    }

    // Stand-in only: the attributes of one element of an inflated layout.
    public sealed partial class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        private readonly List<XmlAttribute> attributes;

        public XmlAttributeSet(IEnumerable<XmlAttribute> attributes, string positionDescription)
        {
            this.attributes = attributes.ToList();
            PositionDescription = positionDescription;
        }

        public IReadOnlyList<XmlAttribute> Attributes => attributes;

        public int AttributeCount => attributes.Count;

        public string PositionDescription { get; }

        public string IdAttribute => GetAttributeValue(Android.Content.Res.ResourceReferences.AndroidNamespace, "id");

        public string GetAttributeName(int index) => attributes[index].LocalName;

        public string GetAttributeNamespace(int index) => attributes[index].NamespaceUri;

        public string GetAttributeQualifiedName(int index) => attributes[index].QualifiedName;

        public string GetAttributeValue(int index) => attributes[index].Value;

        public string GetAttributeValue(string namespaceURI, string name)
        {
            foreach (var attribute in attributes)
            {
                if (attribute.LocalName == name && (namespaceURI == null || attribute.NamespaceUri == namespaceURI))
                {
                    return attribute.Value;
                }
            }
            return null;
        }

        public bool GetAttributeBooleanValue(string namespaceURI, string attribute, bool defaultValue)
        {
            var value = GetAttributeValue(namespaceURI, attribute);
            // Only the text true, in any letter case, gives true; the text 1 gives false here,
            // whereas Android's AttributeSet reads 1 as true.
            return value == null ? defaultValue : string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        public int GetAttributeIntValue(string namespaceURI, string attribute, int defaultValue)
        {
            var value = GetAttributeValue(namespaceURI, attribute);
            // Only decimal text parses here: 0x10 or #ff0000 falls back to defaultValue, while
            // Android's AttributeSet also reads hexadecimal and # colour forms.
            return value != null && int.TryParse(value, out var parsed) ? parsed : defaultValue;
        }

        public int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue)
        {
            var value = GetAttributeValue(namespaceURI, attribute);
            if (value == null || !value.StartsWith("@"))
            {
                return defaultValue;
            }
            var id = Android.Content.Res.Resources.ForApplication().ResolveReference(value);
            return id == 0 ? defaultValue : id;
        }

        // Pairs of (name, value): with prefix ("local:MvxBind") or without ("MvxBind").
        public IEnumerable<KeyValuePair<string, string>> Pairs(bool withPrefix)
        {
            return attributes.Select(a => new KeyValuePair<string, string>(withPrefix ? a.QualifiedName : a.LocalName, a.Value));
        }
    }

    public sealed partial class XmlAttribute
    {
        public XmlAttribute(string prefix, string localName, string namespaceUri, string value)
        {
            Prefix = prefix ?? string.Empty;
            LocalName = localName;
            NamespaceUri = namespaceUri ?? string.Empty;
            Value = value;
        }

        public string Prefix { get; }

        public string LocalName { get; }

        public string NamespaceUri { get; }

        public string Value { get; }

        public string QualifiedName => Prefix.Length == 0 ? LocalName : Prefix + ":" + LocalName;
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5
    }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        // The stand-in device: a 1080x1920 xxhdpi phone.
        internal static DisplayMetrics Device { get; } = new DisplayMetrics
        {
            WidthPixels = 1080,
            HeightPixels = 1920,
            Density = 3f,
            ScaledDensity = 3f,
            DensityDpi = 480,
            Xdpi = 480f,
            Ydpi = 480f
        };

        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }

        public float ScaledDensity { get; set; }

        public int DensityDpi { get; set; }

        public float Xdpi { get; set; }

        public float Ydpi { get; set; }

        public void SetTo(DisplayMetrics o)
        {
            WidthPixels = o.WidthPixels;
            HeightPixels = o.HeightPixels;
            Density = o.Density;
            ScaledDensity = o.ScaledDensity;
            DensityDpi = o.DensityDpi;
            Xdpi = o.Xdpi;
            Ydpi = o.Ydpi;
        }
    }

    public partial class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }
    }

    // Writes to standard error, one line per message, as logcat would show it.
    public sealed partial class Log : Java.Lang.Object
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Warn(string tag, string msg) => Write("W", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        public static int Verbose(string tag, string msg) => Write("V", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            var line = level + "/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            // Returns the character length of the formatted line, e.g. Debug("A", "hi") writes
            // D/A: hi and returns 7, rather than the byte count Android's Log returns.
            return line.Length;
        }
    }

    public partial class AndroidRuntimeException : Java.Lang.RuntimeException
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }
}
