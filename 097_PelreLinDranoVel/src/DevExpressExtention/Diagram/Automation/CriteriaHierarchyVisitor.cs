/*
 * Lists the direct child operands of a DevExpress filter criteria node, and is used through the
 * shared Instance. Each Visit returns only one level, so walking a whole tree means visiting every
 * yielded child again. Property, value, aggregate and join operands are treated as leaves and
 * yield nothing. Children are returned as stored, so an empty operand slot comes back as null.
 */
using System.Collections.Generic;
using DevExpress.Data.Filtering;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram.Automation {
    class CriteriaHierarchyVisitor :
        IClientCriteriaVisitor<IEnumerable<CriteriaOperator>>,
        ICriteriaVisitor<IEnumerable<CriteriaOperator>> {
        
        /// <summary>
        /// Private, so the stateless static Instance is the only way to get this visitor.
        /// </summary>
        CriteriaHierarchyVisitor() { }
        

        IEnumerable<CriteriaOperator> IClientCriteriaVisitor<IEnumerable<CriteriaOperator>>.Visit(OperandProperty theOperand) {
            yield break;
        }

        IEnumerable<CriteriaOperator> ICriteriaVisitor<IEnumerable<CriteriaOperator>>.Visit(BinaryOperator theOperator) {
            yield return theOperator.LeftOperand;
            yield return theOperator.RightOperand;
        }

        IEnumerable<CriteriaOperator> ICriteriaVisitor<IEnumerable<CriteriaOperator>>.Visit(InOperator theOperator) {
            yield return theOperator.LeftOperand;
            // The tested expression comes first, then each candidate in list order; for A In (1,
            // 2) the result is A, 1, 2.
            foreach (var operand in theOperator.Operands)
                yield return operand;
        }

        IEnumerable<CriteriaOperator> ICriteriaVisitor<IEnumerable<CriteriaOperator>>.Visit(OperandValue theOperand) {
            yield break;
        }

        IEnumerable<CriteriaOperator> ICriteriaVisitor<IEnumerable<CriteriaOperator>>.Visit(FunctionOperator theOperator) {
            // Unlike the iterator methods, this hands back the operator's own Operands collection
            // reference rather than a new sequence.
            return theOperator.Operands;
        }

        IEnumerable<CriteriaOperator> ICriteriaVisitor<IEnumerable<CriteriaOperator>>.Visit(GroupOperator theOperator) {
            return theOperator.Operands;
        }

        IEnumerable<CriteriaOperator> ICriteriaVisitor<IEnumerable<CriteriaOperator>>.Visit(UnaryOperator theOperator) {
            yield return theOperator.Operand;
        }

        IEnumerable<CriteriaOperator> ICriteriaVisitor<IEnumerable<CriteriaOperator>>.Visit(BetweenOperator theOperator) {
            // Order is the tested value, then the lower bound, then the upper bound.
            yield return theOperator.TestExpression;
            yield return theOperator.BeginExpression;
            yield return theOperator.EndExpression;
        }

        IEnumerable<CriteriaOperator> IClientCriteriaVisitor<IEnumerable<CriteriaOperator>>.Visit(AggregateOperand theOperand) {
            // The aggregate's condition and operands are not yielded, so a walk built on this
            // visitor does not descend into it.
            yield break;
        }

        IEnumerable<CriteriaOperator> IClientCriteriaVisitor<IEnumerable<CriteriaOperator>>.Visit(JoinOperand theOperand) {
            yield break;
        }
        
        public static readonly CriteriaHierarchyVisitor Instance = new CriteriaHierarchyVisitor();
    }
}
