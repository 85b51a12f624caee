/*
 * Adds iteration helpers that treat a null or empty source as nothing to do, or as false for
 * AnyTrue, instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.UI.Utility.Extension
{
    /// <summary>
    /// foreach 的相關擴充方法
    /// </summary>
    public static class ForEachExtension
    {
        /// <summary>
        /// IEnumerable's foreach extension
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action action)
        {
            // A null source is skipped rather than throwing; otherwise the action runs once per
            // element, so three items mean three calls.
            if (source != null && source.Any())
            {
                foreach (var item in source)
                {
                    //item 有使用到的要加入到 action 內
                    action.Invoke();
                }
            }
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source != null && source.Any())
            {
                foreach (var item in source)
                {
                    action.Invoke(item);
                }
            }
        }

        public static bool AnyTrue<T>(this IEnumerable<T> source, Predicate<T> predicate)
        {
            if (source != null && source.Any())
            {
                foreach (var item in source)
                {
                    // Returns at the first item the predicate accepts, so the predicate is never
                    // called on later items.
                    if (predicate.Invoke(item))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
