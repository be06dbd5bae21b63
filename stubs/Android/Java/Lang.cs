// Stand-in for Mono.Android (Java.Lang): only the members WELVIZO calls.
using System;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Imitates the Java.Lang and Java.Lang.Reflect types: objects, boxed booleans, integers and
    /// strings, Class lookup, reflection and the exception tree. They are backed by .NET types and
    /// System.Reflection, not a Java VM. JavaConvert wraps and unwraps values on reflective gets
    /// and calls.
    /// </summary>
    public interface ICharSequence : IJavaObject
    {
    }

    public partial class Object : IJavaObject, IDisposable
    {
        private static long lastHandle;

        /// <summary>
        /// Handles here come from a process-wide counter, not from a Java peer. A new object never
        /// has a zero handle until it is disposed.
        /// </summary>
        public Object()
        {
            Handle = new IntPtr(Interlocked.Increment(ref lastHandle));
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle != IntPtr.Zero ? handle : new IntPtr(Interlocked.Increment(ref lastHandle));
        }

        public IntPtr Handle { get; private set; }

        public Class Class => Class.FromType(GetType());

        public void Dispose()
        {
            Dispose(true);
            Handle = IntPtr.Zero;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Gives the .NET type name, while Android's Object.ToString returns the Java object's
        /// toString result.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }

        public static implicit operator Object(bool value) => new Boolean(value);

        public static implicit operator Object(int value) => new Integer(value);

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static explicit operator bool(Object value) => ((Boolean)value).BooleanValue();

        public static explicit operator int(Object value) => ((Integer)value).IntValue();

        public static explicit operator string(Object value) => value?.ToString();
    }

    public partial class Class : Object
    {
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, Class> classes =
            new System.Collections.Concurrent.ConcurrentDictionary<Type, Class>();

        private Class(Type type)
        {
            Type = type;
        }

        // Stand-in only: the .NET type this class stands for.
        public Type Type { get; }

        /// <summary>
        /// Gives the .NET full type name, such as System.Int32 for Integer.Type, where Android's
        /// Class.Name would give int.
        /// </summary>
        public string Name => Type.FullName;

        public static Class FromType(Type type) => classes.GetOrAdd(type, t => new Class(t));

        public Reflect.Field GetDeclaredField(string name)
        {
            var field = Type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static
                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (field == null)
            {
                throw new NoSuchFieldException(name);
            }
            return new Reflect.Field(field);
        }

        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes)
        {
            var types = Array.ConvertAll(parameterTypes ?? new Class[0], c => c.Type);
            var method = Type.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static
                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly,
                null, types, null);
            if (method == null)
            {
                throw new NoSuchMethodException(name);
            }
            return new Reflect.Method(method);
        }

        public override string ToString() => "class " + Name;
    }

    public sealed partial class Boolean : Object
    {
        private readonly bool value;

        public Boolean(bool value)
        {
            this.value = value;
        }

        public static Class Type => Class.FromType(typeof(bool));

        public bool BooleanValue() => value;

        public override bool Equals(object obj) => obj is Boolean other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value ? "true" : "false";
    }

    public sealed partial class Integer : Object
    {
        private readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        public static Class Type => Class.FromType(typeof(int));

        public int IntValue() => value;

        public override bool Equals(object obj) => obj is Integer other && other.value == value;

        public override int GetHashCode() => value;

        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public sealed partial class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public int Length() => value.Length;

        public override bool Equals(object obj) => obj is String other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value;
    }

    public partial class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }
    }

    public partial class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public partial class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException(string message) : base(message)
        {
        }
    }

    public partial class NoSuchFieldException : ReflectiveOperationException
    {
        public NoSuchFieldException(string message) : base(message)
        {
        }
    }

    public partial class NoSuchMethodException : ReflectiveOperationException
    {
        public NoSuchMethodException(string message) : base(message)
        {
        }
    }

    public partial class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public partial class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public partial class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public partial class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    public partial class Field : Java.Lang.Object
    {
        private readonly System.Reflection.FieldInfo field;

        internal Field(System.Reflection.FieldInfo field)
        {
            this.field = field;
        }

        /// <summary>
        /// Ignored in this stub: private fields are read whether or not this is set. Java throws
        /// IllegalAccessException for a field that is not accessible.
        /// </summary>
        public bool Accessible { get; set; }

        public Java.Lang.Object Get(Java.Lang.Object obj) => JavaConvert.ToJava(field.GetValue(obj));
    }

    public partial class Method : Java.Lang.Object
    {
        private readonly System.Reflection.MethodInfo method;

        internal Method(System.Reflection.MethodInfo method)
        {
            this.method = method;
        }

        /// <summary>
        /// Ignored here as well: private methods are invoked whether or not this is set, unlike
        /// Java.
        /// </summary>
        public bool Accessible { get; set; }

        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (var i = 0; i < values.Length; i++)
            {
                values[i] = JavaConvert.FromJava(args[i], parameters[i].ParameterType);
            }
            return JavaConvert.ToJava(method.Invoke(obj, values));
        }
    }

    internal static class JavaConvert
    {
        public static Java.Lang.Object ToJava(object value)
        {
            switch (value)
            {
                case null: return null;
                case Java.Lang.Object o: return o;
                case bool b: return b;
                case int i: return i;
                case string s: return s;
                default: return new Android.Runtime.JavaObject(value);
            }
        }

        public static object FromJava(Java.Lang.Object value, Type type)
        {
            switch (value)
            {
                case Boolean b when type == typeof(bool): return b.BooleanValue();
                case Integer i when type == typeof(int): return i.IntValue();
                case String s when type == typeof(string): return s.ToString();
                case Android.Runtime.JavaObject w: return w.Instance;
                default: return value;
            }
        }
    }
}
