/*
 * Implements interface T through DispatchProxy, so every call goes to Invoke. Invoke finds the
 * method's name in the dictionary and calls that function anew each time; lookup is by name alone,
 * so all overloads of a name share one answer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Adl.Tests.Infrastructure
{
    /// <summary>An interface whose named methods return what the test gives; other members return their default.</summary>
    public class Fake<T> : DispatchProxy
    {
        Dictionary<string, Func<object>> _returns;

        public static T Create(Dictionary<string, Func<object>> returns)
        {
            var fake = DispatchProxy.Create<T, Fake<T>>();
            ((Fake<T>)(object)fake)._returns = returns;
            return fake;
        }

        /// <summary>
        /// An unlisted method returning a value type gets its default instance, for example 0 for
        /// int; void and reference types get null.
        /// </summary>
        protected override object Invoke(MethodInfo targetMethod, object[] args) =>
            _returns.TryGetValue(targetMethod.Name, out var value) ? value()
            : targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
    }
}
