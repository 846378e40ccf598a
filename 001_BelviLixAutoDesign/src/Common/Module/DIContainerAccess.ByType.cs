/*
 * Lets callers resolve a service from a runtime Type by finding the matching generic Resolve
 * method through reflection and invoking it closed over that type. Type-keyed arguments become
 * name-keyed ones through each key's simple type name, so both argument forms end in the same
 * generic call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelviLix.AutoDesign.Common.Interfaces.Services;

namespace BelviLix.AutoDesign.Common.Module
{
    /// <summary>
    /// The Resolve forms taking a runtime Type or type-keyed arguments; each hands over to the
    /// generic name-based forms.
    /// </summary>
    internal partial class DIContainerAccess : IDIContainer
    {
        /// <summary>
        /// Type-keyed arguments are, like name-keyed ones, read by position.
        /// </summary>
        public T Resolve<T>(IEnumerable<KeyValuePair<Type, object>> args) => Resolve<T>(ByName(args));

        public object Resolve(Type type) => Invoke(type, Type.EmptyTypes);

        public object Resolve(Type type, IEnumerable<KeyValuePair<string, object>> args) =>
            Invoke(type, new[] { typeof(IEnumerable<KeyValuePair<string, object>>) }, args);

        public object Resolve(Type type, IEnumerable<KeyValuePair<Type, object>> args) => Resolve(type, ByName(args));

        private static IEnumerable<KeyValuePair<string, object>> ByName(IEnumerable<KeyValuePair<Type, object>> args) =>
            args.Select(a => new KeyValuePair<string, object>(a.Key.Name, a.Value)).ToList();

        private object Invoke(Type type, Type[] parameterTypes, params object[] args)
        {
            // Picks the one generic Resolve whose parameter types equal parameterTypes exactly; an
            // empty array selects Resolve<T>(), and Single throws if none or several match.
            var generic = typeof(DIContainerAccess).GetMethods()
                .Single(m => m.Name == nameof(Resolve) && m.IsGenericMethodDefinition
                             && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(parameterTypes));
            // DoNotWrapExceptions lets a failure inside Resolve surface as itself, not inside a
            // TargetInvocationException.
            return generic.MakeGenericMethod(type).Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
