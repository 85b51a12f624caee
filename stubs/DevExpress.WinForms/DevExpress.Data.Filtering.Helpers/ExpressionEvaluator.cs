// Stand-in for DevExpress Data.Filtering.Helpers: computes a criteria expression against an object, reading properties through descriptors.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace DevExpress.Data.Filtering.Helpers
{
    public class ExpressionEvaluator
    {
        readonly PropertyDescriptorCollection properties;
        readonly CriteriaOperator criteria;

        public ExpressionEvaluator(PropertyDescriptorCollection properties, CriteriaOperator criteria)
        {
            this.properties = properties;
            this.criteria = criteria;
        }

        public object Evaluate(object theObject)
        {
            return criteria == null ? null : criteria.Accept(new Visitor(properties, theObject));
        }

        class Visitor : IClientCriteriaVisitor<object>
        {
            readonly PropertyDescriptorCollection properties;
            readonly object theObject;

            public Visitor(PropertyDescriptorCollection properties, object theObject)
            {
                this.properties = properties;
                this.theObject = theObject;
            }

            object Eval(CriteriaOperator op) => op == null ? null : op.Accept(this);

            public object Visit(OperandProperty theOperand)
            {
                PropertyDescriptor property = properties.Find(theOperand.PropertyName, true);
                if (property == null) throw new InvalidOperationException("Unknown property " + theOperand.PropertyName);
                return property.GetValue(theObject);
            }

            public object Visit(OperandValue theOperand) => theOperand.Value;

            public object Visit(AggregateOperand theOperand) => throw new NotSupportedException("Aggregates are not evaluated");

            public object Visit(JoinOperand theOperand) => throw new NotSupportedException("Joins are not evaluated");

            public object Visit(GroupOperator theOperator)
            {
                bool and = theOperator.OperatorType == GroupOperatorType.And;
                foreach (CriteriaOperator operand in theOperator.Operands)
                    if (ToBool(Eval(operand)) != and) return !and;
                return and;
            }

            public object Visit(UnaryOperator theOperator)
            {
                object value = Eval(theOperator.Operand);
                switch (theOperator.OperatorType)
                {
                    case UnaryOperatorType.Not: return !ToBool(value);
                    case UnaryOperatorType.IsNull: return value == null || value == DBNull.Value;
                    default: return value == null ? null : (object)(-ToDouble(value));
                }
            }

            public object Visit(BinaryOperator theOperator)
            {
                object left = Eval(theOperator.LeftOperand), right = Eval(theOperator.RightOperand);
                switch (theOperator.OperatorType)
                {
                    case BinaryOperatorType.Equal: return Compare(left, right) == 0;
                    case BinaryOperatorType.NotEqual: return Compare(left, right) != 0;
                    case BinaryOperatorType.Less: return Compare(left, right) < 0;
                    case BinaryOperatorType.LessOrEqual: return Compare(left, right) <= 0;
                    case BinaryOperatorType.Greater: return Compare(left, right) > 0;
                    case BinaryOperatorType.GreaterOrEqual: return Compare(left, right) >= 0;
                    case BinaryOperatorType.Plus:
                        if (left is string || right is string) return Convert.ToString(left, CultureInfo.InvariantCulture) + Convert.ToString(right, CultureInfo.InvariantCulture);
                        return Arithmetic(left, right, (a, b) => a + b);
                    case BinaryOperatorType.Minus: return Arithmetic(left, right, (a, b) => a - b);
                    case BinaryOperatorType.Multiply: return Arithmetic(left, right, (a, b) => a * b);
                    case BinaryOperatorType.Divide: return left == null || right == null ? null : (object)(ToDouble(left) / ToDouble(right));
                    default: return Arithmetic(left, right, (a, b) => a % b);
                }
            }

            public object Visit(InOperator theOperator)
            {
                object left = Eval(theOperator.LeftOperand);
                return theOperator.Operands.Any(o => Compare(left, Eval(o)) == 0);
            }

            public object Visit(BetweenOperator theOperator)
            {
                object test = Eval(theOperator.TestExpression);
                return Compare(test, Eval(theOperator.BeginExpression)) >= 0 && Compare(test, Eval(theOperator.EndExpression)) <= 0;
            }

            public object Visit(FunctionOperator theOperator)
            {
                var args = theOperator.Operands;
                switch (theOperator.Name.ToLowerInvariant())
                {
                    case "iif":
                        for (int i = 0; i + 1 < args.Count; i += 2)
                            if (ToBool(Eval(args[i]))) return Eval(args[i + 1]);
                        return args.Count % 2 == 1 ? Eval(args[args.Count - 1]) : null;
                    case "concat": return string.Concat(args.Select(a => Convert.ToString(Eval(a), CultureInfo.InvariantCulture)));
                    case "tostr": return Convert.ToString(Eval(args[0]), CultureInfo.InvariantCulture);
                    case "upper": return Convert.ToString(Eval(args[0]))?.ToUpperInvariant();
                    case "lower": return Convert.ToString(Eval(args[0]))?.ToLowerInvariant();
                    case "len": return Convert.ToString(Eval(args[0]))?.Length;
                    default: throw new NotSupportedException("Unknown function " + theOperator.Name);
                }
            }

            static bool ToBool(object value) => value != null && value != DBNull.Value && Convert.ToBoolean(value, CultureInfo.InvariantCulture);

            static double ToDouble(object value) => Convert.ToDouble(value, CultureInfo.InvariantCulture);

            static bool IsInteger(object value) => value is int || value is long || value is short || value is byte || value is uint || value is ushort || value is sbyte;

            static object Arithmetic(object left, object right, Func<double, double, double> op)
            {
                if (left == null || right == null) return null;
                double result = op(ToDouble(left), ToDouble(right));
                return IsInteger(left) && IsInteger(right) ? (object)(long)result : result;
            }

            static int Compare(object left, object right)
            {
                if (left == DBNull.Value) left = null;
                if (right == DBNull.Value) right = null;
                if (left == null || right == null) return left == null && right == null ? 0 : (left == null ? -1 : 1);
                if (left is string || right is string)
                    return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.Ordinal);
                if (left is IConvertible && right is IConvertible && !(left is DateTime) && !(left is bool))
                    return ToDouble(left).CompareTo(ToDouble(right));
                var comparable = left as IComparable;
                return comparable != null ? comparable.CompareTo(right) : (Equals(left, right) ? 0 : 1);
            }
        }
    }
}
