using System;
using System.Collections.Generic;
using System.Reflection;

namespace Adl.Tests.Parsing
{
    /// <summary>
    /// A stand-in for any interface: each call runs the handler given for the method's name, else returns the
    /// return type's default.
    /// </summary>
    public class Fake<T> : DispatchProxy where T : class
    {
        private Dictionary<string, Func<object[], object>> _handlers;

        public List<string> Calls { get; } = new List<string>();

        public static T Of(Dictionary<string, Func<object[], object>> handlers = null)
        {
            var proxy = Create<T, Fake<T>>();
            ((Fake<T>)(object)proxy)._handlers = handlers ?? new Dictionary<string, Func<object[], object>>();
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            Calls.Add(targetMethod.Name);
            if (_handlers.TryGetValue(targetMethod.Name, out var handler))
            {
                return handler(args);
            }

            var returnType = targetMethod.ReturnType;
            return returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
        }
    }
}
