using System;
using System.Linq.Expressions;

namespace SolsaVel.Common.Utility
{
    public static class Lambda
    {
        /// <summary>
        /// The name of the member that the expression reads, e.g. Name(() => Value) gives "Value".
        /// </summary>
        public static string Name<T>(Expression<Func<T>> expression)
        {
            Expression body = expression.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
