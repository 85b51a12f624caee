// Stand-in for DevExpress Data.Filtering: the criteria language's expression tree and its visitors.
using System.Collections.Generic;

namespace DevExpress.Data.Filtering
{
    public interface ICriteriaVisitor<T>
    {
        T Visit(BetweenOperator theOperator);
        T Visit(BinaryOperator theOperator);
        T Visit(UnaryOperator theOperator);
        T Visit(InOperator theOperator);
        T Visit(GroupOperator theOperator);
        T Visit(OperandValue theOperand);
        T Visit(FunctionOperator theOperator);
    }

    public interface IClientCriteriaVisitor<T> : ICriteriaVisitor<T>
    {
        T Visit(OperandProperty theOperand);
        T Visit(AggregateOperand theOperand);
        T Visit(JoinOperand theOperand);
    }

    public abstract class CriteriaOperator
    {
        /// <summary>Parses criteria text; null for empty text or text that does not parse.</summary>
        public static CriteriaOperator TryParse(string criteria)
        {
            if (string.IsNullOrWhiteSpace(criteria)) return null;
            try
            {
                return new CriteriaParser(criteria).Parse();
            }
            catch (CriteriaParserException)
            {
                return null;
            }
        }

        public abstract T Accept<T>(ICriteriaVisitor<T> visitor);
    }

    public class CriteriaOperatorCollection : List<CriteriaOperator>
    {
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => ((IClientCriteriaVisitor<T>)visitor).Visit(this);
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value) { Value = value; }
        public object Value { get; }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    /// <summary>An aggregate over a collection property; the parser of the stand-in makes none.</summary>
    public class AggregateOperand : CriteriaOperator
    {
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => ((IClientCriteriaVisitor<T>)visitor).Visit(this);
    }

    /// <summary>A join with another data set; the parser of the stand-in makes none.</summary>
    public class JoinOperand : CriteriaOperator
    {
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => ((IClientCriteriaVisitor<T>)visitor).Visit(this);
    }

    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Plus, Minus, Multiply, Divide, Modulo }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type)
        {
            LeftOperand = left;
            RightOperand = right;
            OperatorType = type;
        }

        public CriteriaOperator LeftOperand { get; }
        public CriteriaOperator RightOperand { get; }
        public BinaryOperatorType OperatorType { get; }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    public enum UnaryOperatorType { Not, Minus, IsNull }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator(UnaryOperatorType type, CriteriaOperator operand)
        {
            OperatorType = type;
            Operand = operand;
        }

        public CriteriaOperator Operand { get; }
        public UnaryOperatorType OperatorType { get; }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    public enum GroupOperatorType { And, Or }

    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands)
        {
            OperatorType = type;
            Operands.AddRange(operands);
        }

        public GroupOperatorType OperatorType { get; }
        public CriteriaOperatorCollection Operands { get; } = new CriteriaOperatorCollection();
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    public class InOperator : CriteriaOperator
    {
        public InOperator(CriteriaOperator left, IEnumerable<CriteriaOperator> operands)
        {
            LeftOperand = left;
            Operands.AddRange(operands);
        }

        public CriteriaOperator LeftOperand { get; }
        public CriteriaOperatorCollection Operands { get; } = new CriteriaOperatorCollection();
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    public class BetweenOperator : CriteriaOperator
    {
        public BetweenOperator(CriteriaOperator test, CriteriaOperator begin, CriteriaOperator end)
        {
            TestExpression = test;
            BeginExpression = begin;
            EndExpression = end;
        }

        public CriteriaOperator TestExpression { get; }
        public CriteriaOperator BeginExpression { get; }
        public CriteriaOperator EndExpression { get; }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }

    /// <summary>A call of a named function: Iif, Concat, ToStr, Upper, Lower, Len.</summary>
    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(string name, IEnumerable<CriteriaOperator> operands)
        {
            Name = name;
            Operands.AddRange(operands);
        }

        public string Name { get; }
        public CriteriaOperatorCollection Operands { get; } = new CriteriaOperatorCollection();
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => visitor.Visit(this);
    }
}
