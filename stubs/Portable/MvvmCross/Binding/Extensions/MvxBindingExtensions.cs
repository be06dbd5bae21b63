// Stand-in for MvvmCross (MvvmCross.Binding.Extensions): only the members WELVIZO calls.
using System;
using System.Globalization;
using System.Reflection;

namespace MvvmCross.Binding.Extensions
{
    public static class MvxBindingExtensions
    {
        // Fits a value to a target type: null/unset gives the default, strings come from
        // ToString, enums from names or numbers, the rest through Convert.ChangeType.
        public static object MakeSafeValue(this Type targetType, object value)
        {
            if (value == null || value == MvxBindingConstant.UnsetValue)
            {
                return targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null ? Activator.CreateInstance(targetType) : null;
            }

            if (targetType.IsInstanceOfType(value))
            {
                return value;
            }

            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type == typeof(string))
            {
                return value.ToString();
            }

            if (type.IsEnum)
            {
                return value is string name ? Enum.Parse(type, name, true) : Enum.ToObject(type, value);
            }

            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            return value;
        }

        // Public instance property by name, the most derived declaration winning (no ambiguity
        // with properties hidden by "new").
        public static PropertyInfo FindPropertyInfo(this Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var property = current.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }

            if (type.IsInterface)
            {
                foreach (var parent in type.GetInterfaces())
                {
                    var property = parent.GetProperty(name);
                    if (property != null)
                    {
                        return property;
                    }
                }
            }

            return null;
        }

        public static EventInfo FindEventInfo(this Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var eventInfo = current.GetEvent(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (eventInfo != null)
                {
                    return eventInfo;
                }
            }

            return null;
        }
    }
}
