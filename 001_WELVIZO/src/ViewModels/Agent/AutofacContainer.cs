/*
 * Declares an Inject marker attribute for properties, and a resolver that fills every public
 * property carrying an attribute named Inject with an instance resolved by the property's type
 * from the MvvmCross IoC container.
 */
using System;
using System.Linq;
using MvvmCross;

namespace WELVIZO.ViewModels.Injection
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class Inject : Attribute
    {
        public Inject()
        {
        }
    }

    public class AutofacResolver
    {
        public static void InjectProperties(object obj)
        {
            var injectables = obj.GetType()
                                 .GetProperties()
                                 .Where(x => x.CustomAttributes.Any(
                                                    y => y.AttributeType.Name == nameof(Inject)
                                                ))
                                 .ToList();

            foreach (var prop in injectables)
            {
                var val = Mvx.Resolve(prop.PropertyType);
                // The property needs a setter, since PropertyInfo.SetValue throws on a property
                // without one.
                prop.SetValue(obj, val);
            }
        }
    }
}
