/*
 * Exposes the service locator as an ordinary class: every Resolve overload forwards straight to
 * DIContainerAccess.Instance, so all lookups and cached instances live there.
 */
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Module;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelviLix.AutoDesign.Common.Services
{
    [ComVisible(false)]
    internal class DIContainer : IDIContainer
    {
        private static IDIContainer Access => DIContainerAccess.Instance;

        /// <summary>
        /// Asks the locator for IDIContainer, which returns its cached DIContainer, so this static
        /// instance is the same object handed to AppServices as Container.
        /// </summary>
        public static IDIContainer Instance { get; } = Access.Resolve<IDIContainer>();

        public T      Resolve<T>()                                             => Access.Resolve<T>();
        public T      Resolve<T>(IEnumerable<KeyValuePair<string, object>> args) => Access.Resolve<T>(args);
        public T      Resolve<T>(IEnumerable<KeyValuePair<Type, object>> args)   => Access.Resolve<T>(args);
        public object Resolve(Type type)                                       => Access.Resolve(type);
        public object Resolve(Type type, IEnumerable<KeyValuePair<string, object>> args) => Access.Resolve(type, args);
        public object Resolve(Type type, IEnumerable<KeyValuePair<Type, object>> args)   => Access.Resolve(type, args);
    }
}
