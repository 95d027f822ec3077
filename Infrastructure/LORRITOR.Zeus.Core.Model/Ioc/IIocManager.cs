/*
 * Declares the container's registration and resolution calls, by generic type, Type object or
 * name.
 */
using System;
using System.Collections.Generic;

namespace LORRITOR.Zeus.Core.Model.Ioc
{
    /// <summary>
    /// The IoC container: registration and resolution of types.
    /// </summary>
    public interface IIocManager
    {
        void RegisterType<TFrom, TTo>();
        void RegisterType<TFrom, TTo>(IocRegistrationLifetime iocLifetime);
        /// <summary>
        /// Name null and Transient are this overload's defaults. A call with no arguments still
        /// binds to the parameterless overload, since C# prefers the candidate that needs no
        /// default arguments.
        /// </summary>
        void RegisterType<TFrom, TTo>(string name = null, IocRegistrationLifetime iocRegistrationLifetime = IocRegistrationLifetime.Transient);
        void RegisterType(Type from, Type to, string name = null, IocRegistrationLifetime iocRegistrationLifetime = IocRegistrationLifetime.Transient);
        T Resolve<T>();
        T Resolve<T>(string name);
        object Resolve(Type type);
        IEnumerable<T> ResolveAll<T>();
    }
}
