#pragma warning disable 1591

using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

/// <summary>
/// This class provides an empty implementation of <see cref="IStListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.7.2")]
[System.CLSCompliant(false)]
public class StBaseListener : IStListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.identifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier([NotNull] StParser.IdentifierContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.identifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier([NotNull] StParser.IdentifierContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.constant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConstant([NotNull] StParser.ConstantContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.constant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConstant([NotNull] StParser.ConstantContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.unsignedNumber"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnsignedNumber([NotNull] StParser.UnsignedNumberContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.unsignedNumber"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnsignedNumber([NotNull] StParser.UnsignedNumberContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.unsignedInteger"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnsignedInteger([NotNull] StParser.UnsignedIntegerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.unsignedInteger"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnsignedInteger([NotNull] StParser.UnsignedIntegerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.unsignedReal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnsignedReal([NotNull] StParser.UnsignedRealContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.unsignedReal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnsignedReal([NotNull] StParser.UnsignedRealContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.sign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSign([NotNull] StParser.SignContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.sign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSign([NotNull] StParser.SignContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.bool"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBool([NotNull] StParser.BoolContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.bool"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBool([NotNull] StParser.BoolContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.string"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterString([NotNull] StParser.StringContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.string"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitString([NotNull] StParser.StringContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.binary"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBinary([NotNull] StParser.BinaryContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.binary"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBinary([NotNull] StParser.BinaryContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.hex"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterHex([NotNull] StParser.HexContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.hex"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitHex([NotNull] StParser.HexContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.octal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOctal([NotNull] StParser.OctalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.octal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOctal([NotNull] StParser.OctalContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.constList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConstList([NotNull] StParser.ConstListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.constList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConstList([NotNull] StParser.ConstListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStatement([NotNull] StParser.StatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStatement([NotNull] StParser.StatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.simpleStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSimpleStatement([NotNull] StParser.SimpleStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.simpleStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSimpleStatement([NotNull] StParser.SimpleStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.assignmentStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAssignmentStatement([NotNull] StParser.AssignmentStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.assignmentStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAssignmentStatement([NotNull] StParser.AssignmentStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVariable([NotNull] StParser.VariableContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVariable([NotNull] StParser.VariableContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression([NotNull] StParser.ExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression([NotNull] StParser.ExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.relationaloperator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRelationaloperator([NotNull] StParser.RelationaloperatorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.relationaloperator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRelationaloperator([NotNull] StParser.RelationaloperatorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.simpleExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSimpleExpression([NotNull] StParser.SimpleExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.simpleExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSimpleExpression([NotNull] StParser.SimpleExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.additiveoperator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAdditiveoperator([NotNull] StParser.AdditiveoperatorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.additiveoperator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAdditiveoperator([NotNull] StParser.AdditiveoperatorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.term"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTerm([NotNull] StParser.TermContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.term"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTerm([NotNull] StParser.TermContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.multiplicativeoperator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMultiplicativeoperator([NotNull] StParser.MultiplicativeoperatorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.multiplicativeoperator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMultiplicativeoperator([NotNull] StParser.MultiplicativeoperatorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.signedFactor"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSignedFactor([NotNull] StParser.SignedFactorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.signedFactor"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSignedFactor([NotNull] StParser.SignedFactorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.factor"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFactor([NotNull] StParser.FactorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.factor"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFactor([NotNull] StParser.FactorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.unsignedConstant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnsignedConstant([NotNull] StParser.UnsignedConstantContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.unsignedConstant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnsignedConstant([NotNull] StParser.UnsignedConstantContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.functionDesignator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionDesignator([NotNull] StParser.FunctionDesignatorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.functionDesignator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionDesignator([NotNull] StParser.FunctionDesignatorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.funcBlockStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFuncBlockStatement([NotNull] StParser.FuncBlockStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.funcBlockStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFuncBlockStatement([NotNull] StParser.FuncBlockStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.parameterList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParameterList([NotNull] StParser.ParameterListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.parameterList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParameterList([NotNull] StParser.ParameterListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.procedureStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterProcedureStatement([NotNull] StParser.ProcedureStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.procedureStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitProcedureStatement([NotNull] StParser.ProcedureStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.actualParameter"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterActualParameter([NotNull] StParser.ActualParameterContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.actualParameter"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitActualParameter([NotNull] StParser.ActualParameterContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.emptyStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEmptyStatement([NotNull] StParser.EmptyStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.emptyStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEmptyStatement([NotNull] StParser.EmptyStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.empty"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEmpty([NotNull] StParser.EmptyContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.empty"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEmpty([NotNull] StParser.EmptyContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.structuredStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStructuredStatement([NotNull] StParser.StructuredStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.structuredStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStructuredStatement([NotNull] StParser.StructuredStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.statements"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStatements([NotNull] StParser.StatementsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.statements"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStatements([NotNull] StParser.StatementsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.conditionalStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConditionalStatement([NotNull] StParser.ConditionalStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.conditionalStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConditionalStatement([NotNull] StParser.ConditionalStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.ifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIfStatement([NotNull] StParser.IfStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.ifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIfStatement([NotNull] StParser.IfStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.caseStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCaseStatement([NotNull] StParser.CaseStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.caseStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCaseStatement([NotNull] StParser.CaseStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.caseListElement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCaseListElement([NotNull] StParser.CaseListElementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.caseListElement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCaseListElement([NotNull] StParser.CaseListElementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.repetetiveStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRepetetiveStatement([NotNull] StParser.RepetetiveStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.repetetiveStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRepetetiveStatement([NotNull] StParser.RepetetiveStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.whileStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhileStatement([NotNull] StParser.WhileStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.whileStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhileStatement([NotNull] StParser.WhileStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.repeatStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRepeatStatement([NotNull] StParser.RepeatStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.repeatStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRepeatStatement([NotNull] StParser.RepeatStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.forStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForStatement([NotNull] StParser.ForStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.forStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForStatement([NotNull] StParser.ForStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.forList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForList([NotNull] StParser.ForListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.forList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForList([NotNull] StParser.ForListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.exitStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExitStatement([NotNull] StParser.ExitStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.exitStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExitStatement([NotNull] StParser.ExitStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.returnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReturnStatement([NotNull] StParser.ReturnStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.returnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReturnStatement([NotNull] StParser.ReturnStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.continueStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterContinueStatement([NotNull] StParser.ContinueStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.continueStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitContinueStatement([NotNull] StParser.ContinueStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.initialValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInitialValue([NotNull] StParser.InitialValueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.initialValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInitialValue([NotNull] StParser.InitialValueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.finalValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFinalValue([NotNull] StParser.FinalValueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.finalValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFinalValue([NotNull] StParser.FinalValueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="StParser.codepoint"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCodepoint([NotNull] StParser.CodepointContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="StParser.codepoint"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCodepoint([NotNull] StParser.CodepointContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
