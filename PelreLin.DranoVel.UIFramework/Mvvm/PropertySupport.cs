using System;
using System.Linq.Expressions;

namespace PelreLin.DranoVel.UIFramework.Mvvm
{
    public static class PropertySupport
    {
        /// <summary>
        /// Gives the name of the property that the expression reads, as in () => Manager.StartPattern.
        /// </summary>
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            var memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException("The expression does not read a property.", nameof(propertyExpression));
            }
            return memberExpression.Member.Name;
        }
    }
}
