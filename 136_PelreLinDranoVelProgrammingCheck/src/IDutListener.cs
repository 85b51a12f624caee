// Generated from Dut.g4 by ANTLR 4.7.2

using Antlr4.Runtime.Misc;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
using IToken = Antlr4.Runtime.IToken;

/// <summary>
/// This interface defines a complete listener for a parse tree produced by
/// <see cref="DutParser"/>.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.7.2")]
[System.CLSCompliant(false)]
public interface IDutListener : IParseTreeListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.typeStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTypeStatement([NotNull] DutParser.TypeStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.typeStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTypeStatement([NotNull] DutParser.TypeStatementContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.structStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterStructStatement([NotNull] DutParser.StructStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.structStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitStructStatement([NotNull] DutParser.StructStatementContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.structMemberStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterStructMemberStatement([NotNull] DutParser.StructMemberStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.structMemberStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitStructMemberStatement([NotNull] DutParser.StructMemberStatementContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.enumStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEnumStatement([NotNull] DutParser.EnumStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.enumStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEnumStatement([NotNull] DutParser.EnumStatementContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.enumMemberStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEnumMemberStatement([NotNull] DutParser.EnumMemberStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.enumMemberStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEnumMemberStatement([NotNull] DutParser.EnumMemberStatementContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.unionStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUnionStatement([NotNull] DutParser.UnionStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.unionStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUnionStatement([NotNull] DutParser.UnionStatementContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.unionMemberStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUnionMemberStatement([NotNull] DutParser.UnionMemberStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.unionMemberStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUnionMemberStatement([NotNull] DutParser.UnionMemberStatementContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.identifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifier([NotNull] DutParser.IdentifierContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.identifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifier([NotNull] DutParser.IdentifierContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.initValue"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterInitValue([NotNull] DutParser.InitValueContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.initValue"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitInitValue([NotNull] DutParser.InitValueContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.structInitValue"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterStructInitValue([NotNull] DutParser.StructInitValueContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.structInitValue"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitStructInitValue([NotNull] DutParser.StructInitValueContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.structInitValueMember"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterStructInitValueMember([NotNull] DutParser.StructInitValueMemberContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.structInitValueMember"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitStructInitValueMember([NotNull] DutParser.StructInitValueMemberContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.constant"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterConstant([NotNull] DutParser.ConstantContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.constant"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitConstant([NotNull] DutParser.ConstantContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.unsignedNumber"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUnsignedNumber([NotNull] DutParser.UnsignedNumberContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.unsignedNumber"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUnsignedNumber([NotNull] DutParser.UnsignedNumberContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.unsignedInteger"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUnsignedInteger([NotNull] DutParser.UnsignedIntegerContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.unsignedInteger"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUnsignedInteger([NotNull] DutParser.UnsignedIntegerContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.signedInteger"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSignedInteger([NotNull] DutParser.SignedIntegerContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.signedInteger"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSignedInteger([NotNull] DutParser.SignedIntegerContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.unsignedReal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUnsignedReal([NotNull] DutParser.UnsignedRealContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.unsignedReal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUnsignedReal([NotNull] DutParser.UnsignedRealContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.sign"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSign([NotNull] DutParser.SignContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.sign"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSign([NotNull] DutParser.SignContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.bool"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBool([NotNull] DutParser.BoolContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.bool"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBool([NotNull] DutParser.BoolContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.string"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterString([NotNull] DutParser.StringContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.string"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitString([NotNull] DutParser.StringContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.type"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterType([NotNull] DutParser.TypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.type"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitType([NotNull] DutParser.TypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.typeIdentifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTypeIdentifier([NotNull] DutParser.TypeIdentifierContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.typeIdentifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTypeIdentifier([NotNull] DutParser.TypeIdentifierContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.enumSupportType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEnumSupportType([NotNull] DutParser.EnumSupportTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.enumSupportType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEnumSupportType([NotNull] DutParser.EnumSupportTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>subrangeType</c>
	/// labeled alternative in <see cref="DutParser.simpleType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSubrangeType([NotNull] DutParser.SubrangeTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>subrangeType</c>
	/// labeled alternative in <see cref="DutParser.simpleType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSubrangeType([NotNull] DutParser.SubrangeTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>arrayType</c>
	/// labeled alternative in <see cref="DutParser.complexType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterArrayType([NotNull] DutParser.ArrayTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>arrayType</c>
	/// labeled alternative in <see cref="DutParser.complexType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitArrayType([NotNull] DutParser.ArrayTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>stringType</c>
	/// labeled alternative in <see cref="DutParser.complexType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterStringType([NotNull] DutParser.StringTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>stringType</c>
	/// labeled alternative in <see cref="DutParser.complexType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitStringType([NotNull] DutParser.StringTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.binary"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBinary([NotNull] DutParser.BinaryContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.binary"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBinary([NotNull] DutParser.BinaryContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.hex"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterHex([NotNull] DutParser.HexContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.hex"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitHex([NotNull] DutParser.HexContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.octal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterOctal([NotNull] DutParser.OctalContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.octal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitOctal([NotNull] DutParser.OctalContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="DutParser.codepoint"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterCodepoint([NotNull] DutParser.CodepointContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="DutParser.codepoint"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitCodepoint([NotNull] DutParser.CodepointContext context);
}
