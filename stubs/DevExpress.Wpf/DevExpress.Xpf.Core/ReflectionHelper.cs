// Stand-in for DevExpress Xpf.Core (internal helpers): a setter for a field found by reflection.
using System;
using System.Reflection;

namespace DevExpress.Xpf.Core.Internal
{
    public static class ReflectionHelper
    {
        /// <summary>A setter of the named field of type; it sets nothing when the type has no such field.</summary>
        public static Action<TElement, TValue> CreateFieldSetter<TElement, TValue>(Type type, string fieldName, BindingFlags flags)
        {
            FieldInfo field = type.GetField(fieldName, flags);
            return (element, value) => field?.SetValue(element, value);
        }
    }
}
