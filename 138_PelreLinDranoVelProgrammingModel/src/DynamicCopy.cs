/*
 * Copies every readable, writable, non-indexed instance property, public or not, from one object
 * to another of type T, using delegates compiled from expression trees instead of per-call
 * reflection. The nested generic Helper<T> builds one delegate per property the first time T is
 * copied, and CopyProperties runs them in order.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 动态类属性复制，拉姆达计算性能取代反射
    /// </summary>
    public static class DynamicCopy
    {
        public static void CopyProperties<T>(T source, T target)
        {
            Helper<T>.CopyProperties(source, target);
        }

        private static class Helper<T>
        {
            /// <summary>
            /// Built once per T by the static initializer; a T with no matching properties gives an
            /// empty array, so copying does nothing.
            /// </summary>
            static readonly Action<T, T>[] _copyProps = Prepare(); //全部复制

            static Action<T, T>[] Prepare()
            {
                var type = typeof(T); //获取数据
                var source = Expression.Parameter(type, "source");
                var target = Expression.Parameter(type, "target");

                return type
                    .GetProperties(BindingFlags.Public | BindingFlags.NonPublic |BindingFlags.Instance)
                    .Where(prop => prop.CanRead && prop.CanWrite && prop.GetIndexParameters().Length == 0)
                    .Select(prop => new { prop, getExpr = Expression.Property(source, prop) })
                    .Select(b => new { b, setExpr = Expression.Call(target, b.prop.GetSetMethod(true), b.getExpr) })
                    .Select(b => Expression.Lambda<Action<T, T>>(b.setExpr, source, target).Compile())
                    .ToArray();
            }
            
            public static void CopyProperties(T source, T target)
            {
                foreach (var item in _copyProps)
                {
                    item(source, target);
                }
            }
        }
    }

}
