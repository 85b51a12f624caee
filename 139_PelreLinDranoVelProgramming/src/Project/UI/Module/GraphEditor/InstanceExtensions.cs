using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    internal static class InstanceExtensions
    {
        /// <summary>
        /// Runs the action on the object when it is a T; true when it ran.
        /// </summary>
        public static bool IsInstanceOf<T>(this object obj, Action<T> action) where T : class
        {
            T instance = obj as T;
            if (instance == null)
                return false;
            action(instance);
            return true;
        }
    }
}
