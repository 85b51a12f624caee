using System;
using System.CodeDom.Compiler;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

[GeneratedCode("ANTLR", "4.7.2")]
[CLSCompliant(false)]
public interface IStListener : IParseTreeListener
{
    void EnterIdentifier([NotNull] StParser.IdentifierContext context);
    void ExitIdentifier([NotNull] StParser.IdentifierContext context);

    void EnterConstant([NotNull] StParser.ConstantContext context);
    void ExitConstant([NotNull] StParser.ConstantContext context);

    void EnterUnsignedNumber([NotNull] StParser.UnsignedNumberContext context);
    void ExitUnsignedNumber([NotNull] StParser.UnsignedNumberContext context);

    void EnterUnsignedInteger([NotNull] StParser.UnsignedIntegerContext context);
    void ExitUnsignedInteger([NotNull] StParser.UnsignedIntegerContext context);

    void EnterUnsignedReal([NotNull] StParser.UnsignedRealContext context);
    void ExitUnsignedReal([NotNull] StParser.UnsignedRealContext context);

    void EnterSign([NotNull] StParser.SignContext context);
    void ExitSign([NotNull] StParser.SignContext context);

    void EnterBool([NotNull] StParser.BoolContext context);
    void ExitBool([NotNull] StParser.BoolContext context);

    void EnterString([NotNull] StParser.StringContext context);
    void ExitString([NotNull] StParser.StringContext context);

    void EnterBinary([NotNull] StParser.BinaryContext context);
    void ExitBinary([NotNull] StParser.BinaryContext context);

    void EnterHex([NotNull] StParser.HexContext context);
    void ExitHex([NotNull] StParser.HexContext context);

    void EnterOctal([NotNull] StParser.OctalContext context);
    void ExitOctal([NotNull] StParser.OctalContext context);

    void EnterConstList([NotNull] StParser.ConstListContext context);
    void ExitConstList([NotNull] StParser.ConstListContext context);

    void EnterStatement([NotNull] StParser.StatementContext context);
    void ExitStatement([NotNull] StParser.StatementContext context);

    void EnterSimpleStatement([NotNull] StParser.SimpleStatementContext context);
    void ExitSimpleStatement([NotNull] StParser.SimpleStatementContext context);

    void EnterAssignmentStatement([NotNull] StParser.AssignmentStatementContext context);
    void ExitAssignmentStatement([NotNull] StParser.AssignmentStatementContext context);

    void EnterVariable([NotNull] StParser.VariableContext context);
    void ExitVariable([NotNull] StParser.VariableContext context);

    void EnterExpression([NotNull] StParser.ExpressionContext context);
    void ExitExpression([NotNull] StParser.ExpressionContext context);

    void EnterRelationaloperator([NotNull] StParser.RelationaloperatorContext context);
    void ExitRelationaloperator([NotNull] StParser.RelationaloperatorContext context);

    void EnterSimpleExpression([NotNull] StParser.SimpleExpressionContext context);
    void ExitSimpleExpression([NotNull] StParser.SimpleExpressionContext context);

    void EnterAdditiveoperator([NotNull] StParser.AdditiveoperatorContext context);
    void ExitAdditiveoperator([NotNull] StParser.AdditiveoperatorContext context);

    void EnterTerm([NotNull] StParser.TermContext context);
    void ExitTerm([NotNull] StParser.TermContext context);

    void EnterMultiplicativeoperator([NotNull] StParser.MultiplicativeoperatorContext context);
    void ExitMultiplicativeoperator([NotNull] StParser.MultiplicativeoperatorContext context);

    void EnterSignedFactor([NotNull] StParser.SignedFactorContext context);
    void ExitSignedFactor([NotNull] StParser.SignedFactorContext context);

    void EnterFactor([NotNull] StParser.FactorContext context);
    void ExitFactor([NotNull] StParser.FactorContext context);

    void EnterUnsignedConstant([NotNull] StParser.UnsignedConstantContext context);
    void ExitUnsignedConstant([NotNull] StParser.UnsignedConstantContext context);

    void EnterFunctionDesignator([NotNull] StParser.FunctionDesignatorContext context);
    void ExitFunctionDesignator([NotNull] StParser.FunctionDesignatorContext context);

    void EnterFuncBlockStatement([NotNull] StParser.FuncBlockStatementContext context);
    void ExitFuncBlockStatement([NotNull] StParser.FuncBlockStatementContext context);

    void EnterParameterList([NotNull] StParser.ParameterListContext context);
    void ExitParameterList([NotNull] StParser.ParameterListContext context);

    void EnterProcedureStatement([NotNull] StParser.ProcedureStatementContext context);
    void ExitProcedureStatement([NotNull] StParser.ProcedureStatementContext context);

    void EnterActualParameter([NotNull] StParser.ActualParameterContext context);
    void ExitActualParameter([NotNull] StParser.ActualParameterContext context);

    void EnterEmptyStatement([NotNull] StParser.EmptyStatementContext context);
    void ExitEmptyStatement([NotNull] StParser.EmptyStatementContext context);

    void EnterEmpty([NotNull] StParser.EmptyContext context);
    void ExitEmpty([NotNull] StParser.EmptyContext context);

    void EnterStructuredStatement([NotNull] StParser.StructuredStatementContext context);
    void ExitStructuredStatement([NotNull] StParser.StructuredStatementContext context);

    void EnterStatements([NotNull] StParser.StatementsContext context);
    void ExitStatements([NotNull] StParser.StatementsContext context);

    void EnterConditionalStatement([NotNull] StParser.ConditionalStatementContext context);
    void ExitConditionalStatement([NotNull] StParser.ConditionalStatementContext context);

    void EnterIfStatement([NotNull] StParser.IfStatementContext context);
    void ExitIfStatement([NotNull] StParser.IfStatementContext context);

    void EnterCaseStatement([NotNull] StParser.CaseStatementContext context);
    void ExitCaseStatement([NotNull] StParser.CaseStatementContext context);

    void EnterCaseListElement([NotNull] StParser.CaseListElementContext context);
    void ExitCaseListElement([NotNull] StParser.CaseListElementContext context);

    void EnterRepetetiveStatement([NotNull] StParser.RepetetiveStatementContext context);
    void ExitRepetetiveStatement([NotNull] StParser.RepetetiveStatementContext context);

    void EnterWhileStatement([NotNull] StParser.WhileStatementContext context);
    void ExitWhileStatement([NotNull] StParser.WhileStatementContext context);

    void EnterRepeatStatement([NotNull] StParser.RepeatStatementContext context);
    void ExitRepeatStatement([NotNull] StParser.RepeatStatementContext context);

    void EnterForStatement([NotNull] StParser.ForStatementContext context);
    void ExitForStatement([NotNull] StParser.ForStatementContext context);

    void EnterForList([NotNull] StParser.ForListContext context);
    void ExitForList([NotNull] StParser.ForListContext context);

    void EnterExitStatement([NotNull] StParser.ExitStatementContext context);
    void ExitExitStatement([NotNull] StParser.ExitStatementContext context);

    void EnterReturnStatement([NotNull] StParser.ReturnStatementContext context);
    void ExitReturnStatement([NotNull] StParser.ReturnStatementContext context);

    void EnterContinueStatement([NotNull] StParser.ContinueStatementContext context);
    void ExitContinueStatement([NotNull] StParser.ContinueStatementContext context);

    void EnterInitialValue([NotNull] StParser.InitialValueContext context);
    void ExitInitialValue([NotNull] StParser.InitialValueContext context);

    void EnterFinalValue([NotNull] StParser.FinalValueContext context);
    void ExitFinalValue([NotNull] StParser.FinalValueContext context);

    void EnterCodepoint([NotNull] StParser.CodepointContext context);
    void ExitCodepoint([NotNull] StParser.CodepointContext context);
}
