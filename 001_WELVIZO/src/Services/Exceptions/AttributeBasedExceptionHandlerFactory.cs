/*
 * Scans the given assembly once, when constructed. It makes an instance of every concrete
 * IExceptionHandler type that carries HandlesExceptionAttribute and keeps each one paired with its
 * declared exception type. Each exception is then offered to every handler whose type it is an
 * instance of, base types included. Because this class is itself an IExceptionHandler, it can
 * stand wherever a single handler is expected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WELVIZO.Services.Exceptions
{
    /// <summary>
    /// Hands an exception to the handlers of the assembly that are marked as handling its type.
    /// </summary>
    public class AttributeBasedExceptionHandlerFactory : IExceptionHandler
    {
        private readonly List<(Type ExceptionType, IExceptionHandler Handler)> _handlers;

        public AttributeBasedExceptionHandlerFactory(Assembly assembly)
        {
            // Each handler type is created here through Activator.CreateInstance. A type with no
            // public parameterless constructor makes this constructor throw.
            _handlers = assembly.GetTypes()
                .Where(x => !x.IsAbstract && typeof(IExceptionHandler).IsAssignableFrom(x))
                .Select(x => (Attribute: x.GetCustomAttribute<HandlesExceptionAttribute>(), Type: x))
                .Where(x => x.Attribute != null)
                .Select(x => (x.Attribute.ExceptionType, (IExceptionHandler)Activator.CreateInstance(x.Type)))
                .ToList();
        }

        public bool HandleException(Exception e)
        {
            // The handler call sits on the left of ||, so every matching handler runs even after
            // one has returned true. The result is true if any handler returned true, and false
            // when no handler matches.
            return _handlers.Where(x => x.ExceptionType.IsInstanceOfType(e))
                            .Aggregate(false, (handled, x) => x.Handler.HandleException(e) || handled);
        }
    }
}
