using System.CodeDom.Compiler;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

/// <summary>
/// This class provides an empty implementation of <see cref="IDutListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[GeneratedCode("ANTLR", "4.7.2")]
[System.CLSCompliant(false)]
public class DutBaseListener : IDutListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.typeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTypeStatement([NotNull] DutParser.TypeStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.typeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTypeStatement([NotNull] DutParser.TypeStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.structStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStructStatement([NotNull] DutParser.StructStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.structStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStructStatement([NotNull] DutParser.StructStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.structMemberStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStructMemberStatement([NotNull] DutParser.StructMemberStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.structMemberStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStructMemberStatement([NotNull] DutParser.StructMemberStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.enumStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEnumStatement([NotNull] DutParser.EnumStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.enumStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEnumStatement([NotNull] DutParser.EnumStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.enumMemberStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEnumMemberStatement([NotNull] DutParser.EnumMemberStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.enumMemberStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEnumMemberStatement([NotNull] DutParser.EnumMemberStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.unionStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnionStatement([NotNull] DutParser.UnionStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.unionStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnionStatement([NotNull] DutParser.UnionStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.unionMemberStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnionMemberStatement([NotNull] DutParser.UnionMemberStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.unionMemberStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnionMemberStatement([NotNull] DutParser.UnionMemberStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.identifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier([NotNull] DutParser.IdentifierContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.identifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier([NotNull] DutParser.IdentifierContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.initValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInitValue([NotNull] DutParser.InitValueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.initValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInitValue([NotNull] DutParser.InitValueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.structInitValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStructInitValue([NotNull] DutParser.StructInitValueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.structInitValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStructInitValue([NotNull] DutParser.StructInitValueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.structInitValueMember"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStructInitValueMember([NotNull] DutParser.StructInitValueMemberContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.structInitValueMember"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStructInitValueMember([NotNull] DutParser.StructInitValueMemberContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.constant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConstant([NotNull] DutParser.ConstantContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.constant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConstant([NotNull] DutParser.ConstantContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.unsignedNumber"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnsignedNumber([NotNull] DutParser.UnsignedNumberContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.unsignedNumber"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnsignedNumber([NotNull] DutParser.UnsignedNumberContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.unsignedInteger"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnsignedInteger([NotNull] DutParser.UnsignedIntegerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.unsignedInteger"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnsignedInteger([NotNull] DutParser.UnsignedIntegerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.signedInteger"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSignedInteger([NotNull] DutParser.SignedIntegerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.signedInteger"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSignedInteger([NotNull] DutParser.SignedIntegerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.unsignedReal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnsignedReal([NotNull] DutParser.UnsignedRealContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.unsignedReal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnsignedReal([NotNull] DutParser.UnsignedRealContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.sign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSign([NotNull] DutParser.SignContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.sign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSign([NotNull] DutParser.SignContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.bool"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBool([NotNull] DutParser.BoolContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.bool"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBool([NotNull] DutParser.BoolContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.string"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterString([NotNull] DutParser.StringContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.string"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitString([NotNull] DutParser.StringContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.type"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterType([NotNull] DutParser.TypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.type"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitType([NotNull] DutParser.TypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.typeIdentifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTypeIdentifier([NotNull] DutParser.TypeIdentifierContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.typeIdentifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTypeIdentifier([NotNull] DutParser.TypeIdentifierContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.enumSupportType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEnumSupportType([NotNull] DutParser.EnumSupportTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.enumSupportType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEnumSupportType([NotNull] DutParser.EnumSupportTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.subrangeType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSubrangeType([NotNull] DutParser.SubrangeTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.subrangeType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSubrangeType([NotNull] DutParser.SubrangeTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.arrayType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrayType([NotNull] DutParser.ArrayTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.arrayType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrayType([NotNull] DutParser.ArrayTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.stringType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStringType([NotNull] DutParser.StringTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.stringType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStringType([NotNull] DutParser.StringTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.binary"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBinary([NotNull] DutParser.BinaryContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.binary"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBinary([NotNull] DutParser.BinaryContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.hex"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterHex([NotNull] DutParser.HexContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.hex"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitHex([NotNull] DutParser.HexContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.octal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOctal([NotNull] DutParser.OctalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.octal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOctal([NotNull] DutParser.OctalContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.codepoint"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCodepoint([NotNull] DutParser.CodepointContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.codepoint"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCodepoint([NotNull] DutParser.CodepointContext context) { }

	/// <inheritdoc/>
	/// <para>The default implementation does nothing.</para>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <para>The default implementation does nothing.</para>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <para>The default implementation does nothing.</para>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <para>The default implementation does nothing.</para>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
