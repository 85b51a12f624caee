using System;
using System.Linq.Expressions;

namespace Obledex.CSharp
{
    public static class PropertyHelper
    {
        /// <summary>The name of the property in an expression such as () => this.Name.</summary>
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
