// Stand-in for Mono.Android (Android.Views.LayoutInflater): builds view trees from the app's embedded layout XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    public partial class LayoutInflater : Java.Lang.Object
    {
        private static readonly string[] shortNamePrefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit." };
        private static readonly object typeSync = new object();
        private static Dictionary<string, Type> typesByName;
        private static int knownAssemblyCount;

        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var document = Context.Resources.GetXml(resource, "layout");
            return Inflate(document.Root, root, attachToRoot);
        }

        private View Inflate(XElement element, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                InflateChildren(element, root);
                return root;
            }
            var attrs = AttributesOf(element);
            var view = CreateViewFromTag(element, attrs);
            ViewGroup.LayoutParams @params = null;
            if (root != null)
            {
                @params = root.GenerateLayoutParams(attrs);
                if (!attachToRoot)
                {
                    view.LayoutParameters = @params;
                }
            }
            InflateChildren(element, view);
            if (root != null && attachToRoot)
            {
                root.AddView(view, @params);
                return root;
            }
            return view;
        }

        private void InflateChildren(XElement element, View parent)
        {
            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName;
                // The element is dropped with no effect here, whereas Android gives the parent
                // view focus for <requestFocus> and sets a keyed tag on the parent for <tag>.
                if (name == "requestFocus" || name == "tag")
                {
                    continue;
                }
                if (!(parent is ViewGroup group))
                {
                    throw new InflateException(Position(child) + ": <" + name + "> inside " + parent.GetType().Name + ", which is not a ViewGroup");
                }
                if (name == "include")
                {
                    Include(child, group);
                    continue;
                }
                if (name == "merge")
                {
                    throw new InflateException("<merge /> must be the root element");
                }
                var attrs = AttributesOf(child);
                var view = CreateViewFromTag(child, attrs);
                var @params = group.GenerateLayoutParams(attrs);
                InflateChildren(child, view);
                group.AddView(view, @params);
            }
        }

        private void Include(XElement include, ViewGroup parent)
        {
            var layout = (string)include.Attribute("layout");
            if (layout == null)
            {
                throw new InflateException(Position(include) + ": You must specify a layout in the include tag: <include layout=\"@layout/layoutID\" />");
            }
            var document = Context.Resources.GetXml(Context.Resources.RequireReference(layout), "layout");
            var element = document.Root;
            if (element.Name.LocalName == "merge")
            {
                InflateChildren(element, parent);
                return;
            }
            var includeAttrs = AttributesOf(include);
            var attrs = AttributesOf(element);
            var view = CreateViewFromTag(element, attrs);
            var hasSize = includeAttrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "layout_width") != null
                && includeAttrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "layout_height") != null;
            var @params = parent.GenerateLayoutParams(hasSize ? includeAttrs : attrs);
            InflateChildren(element, view);
            var id = includeAttrs.IdAttribute;
            if (id != null)
            {
                view.Id = ResourceReferences.ResolveId(Context, id);
            }
            var visibility = includeAttrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "visibility");
            if (visibility != null)
            {
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            }
            parent.AddView(view, @params);
        }

        private View CreateViewFromTag(XElement element, IAttributeSet attrs)
        {
            var name = element.Name.LocalName;
            if (name == "view")
            {
                name = (string)element.Attribute("class") ?? name;
            }
            // No LayoutInflater factory is asked first: the class comes from reflection alone, so
            // no element is swapped for another class as an AppCompat factory would do.
            var type = FindViewType(name);
            if (type == null)
            {
                throw new InflateException(Position(element) + ": Error inflating class " + name);
            }
            try
            {
                var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (withAttrs != null)
                {
                    var inflated = (View)withAttrs.Invoke(new object[] { Context, attrs });
                    if (inflated.InflatedAttributes == null)
                    {
                        inflated.ApplyInflatedAttributes(attrs);
                    }
                    return inflated;
                }
                // Falling back to a (Context) constructor and applying the attributes afterwards
                // goes beyond Android, which requires the (Context, AttributeSet) constructor and
                // fails inflation without it.
                var plain = type.GetConstructor(new[] { typeof(Context) });
                if (plain == null)
                {
                    throw new InflateException(Position(element) + ": " + type.FullName + " has no (Context, IAttributeSet) or (Context) constructor");
                }
                var view = (View)plain.Invoke(new object[] { Context });
                view.ApplyInflatedAttributes(attrs);
                return view;
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException(Position(element) + ": Error inflating class " + name, e.InnerException);
            }
        }

        // Finds the view class for an element name: short names in Android.Widget, Android.Views, Android.Webkit;
        // dotted names against .NET full names (case-insensitive) or [Register("java/name")] of loaded view types.
        public static Type FindViewType(string name)
        {
            lock (typeSync)
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (typesByName == null || assemblies.Length != knownAssemblyCount)
                {
                    typesByName = IndexViewTypes(assemblies);
                    knownAssemblyCount = assemblies.Length;
                }
                if (!name.Contains("."))
                {
                    foreach (var prefix in shortNamePrefixes)
                    {
                        if (typesByName.TryGetValue((prefix + name).ToLowerInvariant(), out var shortType) && shortType.FullName == prefix + name)
                        {
                            return shortType;
                        }
                    }
                    return null;
                }
                return typesByName.TryGetValue(name.Replace('/', '.').Replace('$', '.').ToLowerInvariant(), out var type) ? type : null;
            }
        }

        private static Dictionary<string, Type> IndexViewTypes(Assembly[] assemblies)
        {
            var index = new Dictionary<string, Type>();
            foreach (var assembly in assemblies)
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(View).IsAssignableFrom(type))
                    {
                        continue;
                    }
                    index[type.FullName.Replace('+', '.').ToLowerInvariant()] = type;
                    var register = type.GetCustomAttribute<Android.Runtime.RegisterAttribute>(false);
                    if (register != null)
                    {
                        index[register.Name.Replace('/', '.').Replace('$', '.').ToLowerInvariant()] = type;
                    }
                }
            }
            return index;
        }

        internal static XmlAttributeSet AttributesOf(XElement element)
        {
            var attributes = element.Attributes()
                .Where(a => !a.IsNamespaceDeclaration)
                .Select(a => new Android.Util.XmlAttribute(element.GetPrefixOfNamespace(a.Name.Namespace), a.Name.LocalName, a.Name.NamespaceName, a.Value));
            return new XmlAttributeSet(attributes, Position(element));
        }

        private static string Position(XObject node)
        {
            var info = (IXmlLineInfo)node;
            var file = node.Document?.BaseUri;
            return "Binary XML file line #" + (info.HasLineInfo() ? info.LineNumber : 0) + (string.IsNullOrEmpty(file) ? string.Empty : " in " + file);
        }
    }

    public partial class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }

        /// <summary>
        /// The inner exception's message is appended to this one and the exception is kept in
        /// Inner, not handed to the base as its cause; Android's InflateException(String,
        /// Throwable) keeps the message as given and sets the cause.
        /// </summary>
        public InflateException(string message, System.Exception inner) : base(message + ": " + inner?.Message)
        {
            Inner = inner;
        }

        public System.Exception Inner { get; }
    }

    public partial class View
    {
        // Used by the inflater for views that only have a (Context) constructor.
        internal void ApplyInflatedAttributes(IAttributeSet attrs)
        {
            InflatedAttributes = attrs;
            ApplyXmlAttributes(attrs);
        }
    }

    public partial class ViewGroup
    {
        // Layout params from layout_width / layout_height / layout_margin*; subclasses add their own.
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            // A missing layout_width or layout_height becomes wrap_content, and margins are always
            // read into MarginLayoutParams; Android's ViewGroup throws on a missing layout_width
            // or layout_height and reads no margins into its plain LayoutParams.
            var @params = new MarginLayoutParams(LayoutDimension(attrs, "layout_width"), LayoutDimension(attrs, "layout_height"));
            ReadMargins(attrs, @params);
            return @params;
        }

        internal int LayoutDimension(IAttributeSet attrs, string name)
        {
            var value = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, name);
            switch (value)
            {
                case null:
                case "wrap_content": return LayoutParams.WrapContent;
                case "match_parent":
                case "fill_parent": return LayoutParams.MatchParent;
                default: return (int)ResourceReferences.ResolveDimension(Context, value);
            }
        }

        internal void ReadMargins(IAttributeSet attrs, MarginLayoutParams @params)
        {
            int Margin(string name, int fallback)
            {
                var value = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, name);
                return value == null ? fallback : (int)ResourceReferences.ResolveDimension(Context, value);
            }
            // Each side prefers its own attribute, then layout_margin: layout_margin 8dp with
            // layout_marginTop 2dp gives a top margin of 2dp here, whereas Android, once
            // layout_margin is set, uses it for all four sides.
            var all = Margin("layout_margin", 0);
            @params.SetMargins(Margin("layout_marginLeft", Margin("layout_marginStart", all)), Margin("layout_marginTop", all),
                Margin("layout_marginRight", Margin("layout_marginEnd", all)), Margin("layout_marginBottom", all));
        }
    }
}
