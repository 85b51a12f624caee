// Grammar of the ST statements that StScanner and the scanners in SyntaxToken walk. StParser.cs and
// StLexer.cs beside it are generated from it with the ANTLR tool 4.7.2 (the version that
// IStListener.cs names):
//   antlr4 -Dlanguage=CSharp -listener -no-visitor St.g4  (keep only StParser.cs and StLexer.cs: IStListener.cs and StBaseListener.cs stand in src/)
// Keywords are case-insensitive, as in IEC 61131-3.
grammar St;

identifier : IDENT ;

constant : sign? unsignedNumber | sign? identifier | string | bool | binary | hex | octal ;

unsignedNumber : unsignedInteger | unsignedReal ;

unsignedInteger : NUM_INT ;

unsignedReal : NUM_REAL ;

sign : PLUS | MINUS ;

bool : TRUE | FALSE ;

string : STRING_LITERAL | WSTRING_LITERAL ;

binary : BIN_LITERAL ;

hex : HEX_LITERAL ;

octal : OCT_LITERAL ;

constList : constant (DOTDOT constant)? (COMMA constant (DOTDOT constant)?)* ;

statement : structuredStatement | simpleStatement ;

simpleStatement
    : assignmentStatement
    | funcBlockStatement
    | procedureStatement
    | exitStatement
    | returnStatement
    | continueStatement
    | emptyStatement
    ;

assignmentStatement : variable ASSIGN expression ;

variable : identifier (LBRACK expression (COMMA expression)* RBRACK | DOT identifier | DOT unsignedInteger | CARET)* ;

expression : simpleExpression (relationaloperator expression)? ;

relationaloperator : EQUAL | NOT_EQUAL | LT | LE | GE | GT ;

simpleExpression : term (additiveoperator simpleExpression)? ;

additiveoperator : PLUS | MINUS | OR | XOR ;

term : signedFactor (multiplicativeoperator term)? ;

multiplicativeoperator : STAR | SLASH | MOD | AND | AMPERSAND | POWER ;

signedFactor : (PLUS | MINUS)? factor ;

factor
    : LPAREN expression RPAREN
    | functionDesignator
    | variable
    | unsignedConstant
    | NOT factor
    ;

unsignedConstant : unsignedNumber | string | bool | binary | hex | octal | TYPED_LITERAL ;

functionDesignator : identifier (DOT identifier)* LPAREN parameterList? RPAREN ;

funcBlockStatement : identifier LPAREN (identifier (ASSIGN | ARROW) expression (COMMA identifier (ASSIGN | ARROW) expression)*)? RPAREN ;

parameterList : actualParameter (COMMA actualParameter)* ;

procedureStatement : identifier (DOT identifier)* LPAREN parameterList? RPAREN ;

actualParameter : expression ;

emptyStatement : empty ;

empty : ;

structuredStatement : conditionalStatement | repetetiveStatement ;

statements : (statement SEMI)* ;

conditionalStatement : ifStatement | caseStatement ;

ifStatement : IF expression THEN statements (ELSIF expression THEN statements)* (ELSE statements)? END_IF ;

caseStatement : CASE expression OF caseListElement+ (ELSE statements)? END_CASE ;

caseListElement : constList COLON statements ;

repetetiveStatement : whileStatement | repeatStatement | forStatement ;

whileStatement : WHILE expression DO statements END_WHILE ;

repeatStatement : REPEAT statements UNTIL expression END_REPEAT ;

forStatement : FOR identifier ASSIGN forList DO statements END_FOR ;

forList : initialValue TO finalValue (BY expression)? ;

exitStatement : EXIT ;

returnStatement : RETURN ;

continueStatement : CONTINUE ;

initialValue : expression ;

finalValue : expression ;

// One character of a string literal, written as itself or as a $ escape.
codepoint : CODEPOINT ;

IF : I F ;
THEN : T H E N ;
ELSIF : E L S I F ;
ELSE : E L S E ;
END_IF : E N D '_' I F ;
CASE : C A S E ;
OF : O F ;
END_CASE : E N D '_' C A S E ;
WHILE : W H I L E ;
DO : D O ;
END_WHILE : E N D '_' W H I L E ;
REPEAT : R E P E A T ;
UNTIL : U N T I L ;
END_REPEAT : E N D '_' R E P E A T ;
FOR : F O R ;
TO : T O ;
BY : B Y ;
END_FOR : E N D '_' F O R ;
EXIT : E X I T ;
RETURN : R E T U R N ;
CONTINUE : C O N T I N U E ;
TRUE : T R U E ;
FALSE : F A L S E ;
NOT : N O T ;
AND : A N D ;
OR : O R ;
XOR : X O R ;
MOD : M O D ;

ASSIGN : ':=' ;
ARROW : '=>' ;
NOT_EQUAL : '<>' ;
LE : '<=' ;
GE : '>=' ;
LT : '<' ;
GT : '>' ;
EQUAL : '=' ;
POWER : '**' ;
STAR : '*' ;
SLASH : '/' ;
PLUS : '+' ;
MINUS : '-' ;
AMPERSAND : '&' ;
LPAREN : '(' ;
RPAREN : ')' ;
LBRACK : '[' ;
RBRACK : ']' ;
DOTDOT : '..' ;
DOT : '.' ;
COMMA : ',' ;
COLON : ':' ;
SEMI : ';' ;
CARET : '^' ;

BIN_LITERAL : '2#' [01_]+ ;
OCT_LITERAL : '8#' [0-7_]+ ;
HEX_LITERAL : '16#' [0-9a-fA-F_]+ ;
TYPED_LITERAL : [a-zA-Z_] [a-zA-Z0-9_]* '#' [a-zA-Z0-9_.:+\-]+ ;
NUM_REAL : [0-9] [0-9_]* '.' [0-9] [0-9_]* ([eE] [+\-]? [0-9]+)? | [0-9] [0-9_]* [eE] [+\-]? [0-9]+ ;
NUM_INT : [0-9] [0-9_]* ;
STRING_LITERAL : '\'' ('$' . | ~['$\r\n])* '\'' ;
WSTRING_LITERAL : '"' ('$' . | ~["$\r\n])* '"' ;
IDENT : [a-zA-Z_%] [a-zA-Z0-9_]* ;
CODEPOINT : '$' [0-9a-fA-F] [0-9a-fA-F] ;

COMMENT : '(*' .*? '*)' -> channel(HIDDEN) ;
LINE_COMMENT : '//' ~[\r\n]* -> channel(HIDDEN) ;
WS : [ \t\r\n]+ -> channel(HIDDEN) ;

fragment A : [aA] ; fragment B : [bB] ; fragment C : [cC] ; fragment D : [dD] ;
fragment E : [eE] ; fragment F : [fF] ; fragment H : [hH] ; fragment I : [iI] ;
fragment L : [lL] ; fragment M : [mM] ; fragment N : [nN] ; fragment O : [oO] ;
fragment P : [pP] ; fragment R : [rR] ; fragment S : [sS] ; fragment T : [tT] ;
fragment U : [uU] ; fragment W : [wW] ; fragment X : [xX] ; fragment Y : [yY] ;
