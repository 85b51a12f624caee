/*
 * Finds extension methods declared in ILDObjectExtensions by the type of their first parameter and
 * by method name. It caches one name-to-method dictionary per type. GetExtensionMethod fills the
 * cache on first request and returns null for unknown names, while UpdateExtensionMethod only
 * fills the cache ahead of time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PelreLin.DranoVel.Programming.Project.Translation.LD
{
    internal static class TypeExtensions
    {
        private static readonly ConcurrentDictionary<System.Type, IDictionary<string, MethodInfo>> methodsMap = new ConcurrentDictionary<System.Type, IDictionary<string, MethodInfo>>();

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static MethodInfo GetExtensionMethod(this System.Type type, string methodName)
        {
            var extensionMethods = methodsMap.GetOrAdd(type, GetExtensionMethodsForType);

            if (!extensionMethods.ContainsKey(methodName))
            {
                return null;
            }

            return extensionMethods[methodName];
        }

        /// <summary>
        /// Adds an entry only when none is cached for the type; an existing dictionary is kept as
        /// is.
        /// </summary>
        public static void UpdateExtensionMethod(this System.Type type)
        {
            methodsMap.GetOrAdd(type, GetExtensionMethodsForType);
        }

        private static IDictionary<string, MethodInfo> GetExtensionMethodsForType(System.Type extendedType)
        {
            // Keys are method names, so two extension methods with the same name for the same type
            // would make ToDictionary throw.
            return GetExtensionMethods(extendedType).ToDictionary(mi => mi.Name, mi => mi);
        }

        private static IEnumerable<MethodInfo> GetExtensionMethods(System.Type extendedType)
        {
            // The first parameter type must equal extendedType exactly, so a method declared for a
            // base class or interface is not found for a derived type.
            return
                from type in typeof(ILDObjectExtensions).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                where type.IsDefined(typeof(ExtensionAttribute), false)
                where type.GetParameters()[0].ParameterType == extendedType
                select type;
        }
    }
}
