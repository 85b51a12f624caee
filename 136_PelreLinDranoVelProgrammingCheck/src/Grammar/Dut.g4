// Grammar of a DUT's code section (TYPE ... END_TYPE) that DutBuilder, DutGenerator,
// DutSemanticAnalyzerBase and DutNameRewriter walk. DutParser.cs and DutLexer.cs beside it are
// generated from it with the ANTLR tool 4.7.2 (the version that IDutListener.cs names):
//   antlr4 -Dlanguage=CSharp -listener -no-visitor Dut.g4  (keep only DutParser.cs and DutLexer.cs: IDutListener.cs and DutBaseListener.cs stand in src/)
// Comments go to channel 2, where DutGenerator reads a member's comment; whitespace is hidden.
// Keywords are case-insensitive, as in IEC 61131-3.
grammar Dut;

typeStatement : TYPE (structStatement | enumStatement | unionStatement) END_TYPE SEMI? EOF ;

structStatement : identifier COLON STRUCT structMemberStatement* END_STRUCT SEMI? ;

structMemberStatement : identifier COLON type (ASSIGN initValue)? SEMI ;

enumStatement : identifier COLON LPAREN enumMemberStatement (COMMA enumMemberStatement)* RPAREN enumSupportType? SEMI? ;

enumMemberStatement : identifier (ASSIGN constant)? ;

unionStatement : identifier COLON UNION unionMemberStatement* END_UNION SEMI? ;

unionMemberStatement : identifier COLON type (ASSIGN initValue)? SEMI ;

identifier : IDENT ;

initValue : constant | structInitValue ;

structInitValue : LBRACK structInitValueMember (COMMA structInitValueMember)* RBRACK ;

structInitValueMember : unsignedInteger LPAREN constant? RPAREN | constant ;

constant : sign? unsignedNumber | binary | octal | hex | bool | string | TYPED_LITERAL | identifier ;

unsignedNumber : unsignedInteger | unsignedReal ;

unsignedInteger : NUM_INT ;

signedInteger : sign? NUM_INT ;

unsignedReal : NUM_REAL ;

sign : PLUS | MINUS ;

bool : TRUE | FALSE ;

string : STRING_LITERAL | WSTRING_LITERAL ;

type : typeIdentifier | arrayType | stringType ;

typeIdentifier : IDENT (DOT IDENT)* ;

enumSupportType : IDENT ;

subrangeType : signedInteger DOTDOT signedInteger ;

arrayType : ARRAY LBRACK subrangeType (COMMA subrangeType)* RBRACK OF (typeIdentifier | stringType) ;

stringType : (STRING | WSTRING) (LPAREN unsignedInteger RPAREN | LBRACK unsignedInteger RBRACK)? ;

binary : BINARY ;

hex : HEX ;

octal : OCTAL ;

// One character of a string literal written as a $ escape with two hex digits.
codepoint : CODEPOINT ;

TYPE : T Y P E ;
END_TYPE : E N D '_' T Y P E ;
STRUCT : S T R U C T ;
END_STRUCT : E N D '_' S T R U C T ;
UNION : U N I O N ;
END_UNION : E N D '_' U N I O N ;
ARRAY : A R R A Y ;
OF : O F ;
STRING : S T R I N G ;
WSTRING : W S T R I N G ;
TRUE : T R U E ;
FALSE : F A L S E ;

ASSIGN : ':=' ;
COLON : ':' ;
SEMI : ';' ;
COMMA : ',' ;
DOTDOT : '..' ;
DOT : '.' ;
LPAREN : '(' ;
RPAREN : ')' ;
LBRACK : '[' ;
RBRACK : ']' ;
PLUS : '+' ;
MINUS : '-' ;

BINARY : '2#' [01_]+ ;
OCTAL : '8#' [0-7_]+ ;
HEX : '16#' [0-9a-fA-F_]+ ;
TYPED_LITERAL : [a-zA-Z_] [a-zA-Z0-9_]* '#' [a-zA-Z0-9_.:+\-]+ ;
NUM_REAL : [0-9] [0-9_]* '.' [0-9] [0-9_]* ([eE] [+\-]? [0-9]+)? | [0-9] [0-9_]* [eE] [+\-]? [0-9]+ ;
NUM_INT : [0-9] [0-9_]* ;
STRING_LITERAL : '\'' ('$' . | ~['$\r\n])* '\'' ;
WSTRING_LITERAL : '"' ('$' . | ~["$\r\n])* '"' ;
IDENT : [a-zA-Z_] [a-zA-Z0-9_]* ;
CODEPOINT : '$' [0-9a-fA-F] [0-9a-fA-F] ;

BRACES_COMMENT : '(*' .*? '*)' -> channel(2) ;
BLOCK_COMMENT : '/*' .*? '*/' -> channel(2) ;
LINE_COMMENT : '//' ~[\r\n]* -> channel(2) ;
WS : [ \t\r\n]+ -> channel(HIDDEN) ;

fragment A : [aA] ; fragment C : [cC] ; fragment D : [dD] ; fragment E : [eE] ;
fragment F : [fF] ; fragment G : [gG] ; fragment I : [iI] ; fragment L : [lL] ;
fragment N : [nN] ; fragment O : [oO] ; fragment P : [pP] ; fragment R : [rR] ;
fragment S : [sS] ; fragment T : [tT] ; fragment U : [uU] ; fragment W : [wW] ;
fragment Y : [yY] ;
