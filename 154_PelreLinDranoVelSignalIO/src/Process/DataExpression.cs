/*
 * DataExpression implements IOperator with two ExpressionOperant inputs, one ExpressionResult
 * output and an OperatorType that only this class can set. As shown, Run has an empty body and
 * changes no state.
 */
using PelreLin.DranoVel.SignalIO.Sequence;

namespace PelreLin.DranoVel.SignalIO.Process
{
    // 概述：提供兩個輸入ExpressionOperant之間的運算，運算方式由operatorType決定
    public class DataExpression : IOperator
    {
        // Operator: data input
        protected ExpressionOperant Input0;
        protected ExpressionOperant Input1;

        // Operator: data output
        protected ExpressionResult result;

        // 提供兩個輸出入之間的算數運算方式
        public OperatorType operatorType { get; private set;}

        public void Run()
        { 
        }
    }
}
