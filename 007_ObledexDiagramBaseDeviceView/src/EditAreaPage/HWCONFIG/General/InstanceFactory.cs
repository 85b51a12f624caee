/*
 * Creates objects of a runtime Type through compiled constructor delegates, so reflection and
 * expression compilation run once per combination of target type and argument types.
 * InstanceFactoryGeneric compiles and caches, for each target type, a call to the constructor
 * whose parameters match its type arguments, with TypeToIgnore marking unused slots. The typed
 * overloads of InstanceFactory forward straight to it. The object[] overload first builds and
 * caches a delegate that casts the boxed arguments to their runtime types and calls the typed
 * three-argument overload. Both caches are ConcurrentDictionary instances.
 */
using System.Linq.Expressions;
using System.Collections.Concurrent;
using System.Reflection;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General
{
    static class InstanceFactory
    {
        public static object CreateInstance(Type type)
        {
            return InstanceFactoryGeneric<TypeToIgnore, TypeToIgnore, TypeToIgnore>.CreateInstance(type, null, null, null);
        }

        public static object CreateInstance<TArg1>(Type type, TArg1 arg1)
        {
            return InstanceFactoryGeneric<TArg1, TypeToIgnore, TypeToIgnore>.CreateInstance(type, arg1, null, null);
        }

        public static object CreateInstance<TArg1, TArg2>(Type type, TArg1 arg1, TArg2 arg2)
        {
            return InstanceFactoryGeneric<TArg1, TArg2, TypeToIgnore>.CreateInstance(type, arg1, arg2, null);
        }

        public static object CreateInstance<TArg1, TArg2, TArg3>(Type type, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            return InstanceFactoryGeneric<TArg1, TArg2, TArg3>.CreateInstance(type, arg1, arg2, arg3);
        }

        public static object CreateInstance(Type type, params object[] args)
        {
            if (args == null)
                return CreateInstance(type);

            // A null argument has no runtime type to pick a constructor with, and only three typed
            // slots exist, so these cases fall back to Activator, which resolves the constructor
            // by reflection on every call.
            if (args.Length > 3 || args.Length != 0 && args[0] == null || args.Length > 1 && args[1] == null || args.Length > 2 && args[2] == null)
                return Activator.CreateInstance(type, args);

            var arg1 = args.Length > 0 ? args[0] : null;
            var arg2 = args.Length > 1 ? args[1] : null;
            var arg3 = args.Length > 2 ? args[2] : null;

            // For args ("abc", 5) the key is (type, string, int, TypeToIgnore), so each distinct
            // mix of runtime argument types gets its own compiled delegate.
            var key = Tuple.Create(type, arg1?.GetType() ?? typeof(TypeToIgnore), arg2?.GetType() ?? typeof(TypeToIgnore), arg3?.GetType() ?? typeof(TypeToIgnore));

            if (cachedFuncs.TryGetValue(key, out var func))
                return func(type, arg1, arg2, arg3);
            else
                return CacheFunc(key)(type, arg1, arg2, arg3);
        }

        delegate object CreateDelegate(Type type, object arg1, object arg2, object arg3);

        private static CreateDelegate CacheFunc(Tuple<Type, Type, Type, Type> key)
        {
            var typeArgs = new[] { key.Item1, key.Item2, key.Item3, key.Item4 };
            // The only public CreateInstance with four parameters is the three-argument generic
            // overload; it is closed over the runtime argument types so the generic factory sees
            // exact types.
            var method = typeof(InstanceFactory).GetMethods().Where(m => m.Name == "CreateInstance").Where(m => m.GetParameters().Count() == 4).Single().MakeGenericMethod(key.Item2, key.Item3, key.Item4);
            var parameters = new List<ParameterExpression>();
            parameters.Add(Expression.Parameter(typeof(Type)));
            for (int i = 0; i < 3; i++)
                parameters.Add(Expression.Parameter(typeof(object)));

            var callParameters = new List<Expression>();
            callParameters.Add(parameters[0]);
            for (int i = 1; i < 4; i++)
                callParameters.Add(Expression.Convert(parameters[i], typeArgs[i]));

            var func = Expression.Lambda<CreateDelegate>(Expression.Call(method, callParameters), parameters).Compile();

            cachedFuncs.TryAdd(key, func);
            return func;
        }

        static ConcurrentDictionary<Tuple<Type, Type, Type, Type>, CreateDelegate> cachedFuncs = new ConcurrentDictionary<Tuple<Type, Type, Type, Type>, CreateDelegate>();
    }

    /// <summary>
    /// Each closed generic type has its own static cache, so the key only needs the target type;
    /// the constructor is chosen by the compile-time type arguments, e.g.
    /// CreateInstance&lt;object&gt;(t, s) looks for a constructor taking object.
    /// </summary>
    static class InstanceFactoryGeneric<TArg1, TArg2, TArg3>
    {
        static ConcurrentDictionary<Type, Func<TArg1, TArg2, TArg3, object>> cachedFuncs = new ConcurrentDictionary<Type, Func<TArg1, TArg2, TArg3, object>>();

        public static object CreateInstance(Type type, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            if (cachedFuncs.TryGetValue(type, out var func))
                return func(arg1, arg2, arg3);
            else
                return CacheFunc(type, arg1, arg2, arg3)(arg1, arg2, arg3);
        }

        private static Func<TArg1, TArg2, TArg3, object> CacheFunc(Type type, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            var argTypes = new List<Type>();
            // Only slots not marked TypeToIgnore form the constructor signature; the overloads
            // above put ignored slots last, which keeps this list aligned with the leading
            // parameters taken below.
            if (typeof(TArg1) != typeof(TypeToIgnore))
                argTypes.Add(typeof(TArg1));
            if (typeof(TArg2) != typeof(TypeToIgnore))
                argTypes.Add(typeof(TArg2));
            if (typeof(TArg3) != typeof(TypeToIgnore))
                argTypes.Add(typeof(TArg3));

            var parameters = new List<ParameterExpression> { Expression.Parameter(typeof(TArg1)), Expression.Parameter(typeof(TArg2)), Expression.Parameter(typeof(TArg3)) };

            var ctor = type.GetConstructor(argTypes.ToArray());
            var effectiveParameters = parameters.Take(argTypes.Count).ToList();

            // The lambda accepts all three parameters but hands only the first argTypes.Count to
            // the constructor, so one delegate shape serves zero to three arguments.
            var func = Expression.Lambda<Func<TArg1, TArg2, TArg3, object>>(
                            Expression.New(ctor, effectiveParameters),
                            parameters).Compile();

            cachedFuncs.TryAdd(type, func);
            return func;
        }
    }

    internal class TypeToIgnore { }
}
