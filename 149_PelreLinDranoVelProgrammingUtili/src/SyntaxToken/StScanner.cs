/*
 * Runs the same ANTLR pipeline over source text in every method: lexer, buffered token stream and
 * parser, which parses the statements rule into a tree. A listener then walks that tree and turns
 * it into the result list. Each public method differs only in the listener it attaches, and that
 * listener appends into the list the method returns, so entries come in tree-walk order. Null or
 * empty input returns an empty list without parsing. Syntax errors go to a listener that fills a
 * local message list, so the walk still runs over whatever tree the parser recovered.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using PelreLin.DranoVel.Programming.Utility.Error;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PelreLin.DranoVel.Programming.Utility.SyntaxToken
{

    public class StScanner
    {
        public StScanner()
        {

        }

        /// <summary>
        /// Collects StToken entries for variable nodes through StVarTokenScanner; exceptions thrown
        /// while lexing or parsing are not caught here.
        /// </summary>
        public List<StToken> ScanVarToken(string text)
        {
            List<StToken> tokenList = new List<StToken>();

            if (string.IsNullOrEmpty(text))
            {
                return tokenList;
            }

            ICharStream charStream = CharStreams.fromstring(text);
            ITokenSource tokenSource = new StLexer(charStream);
            ITokenStream tokenStream = new CommonTokenStream(tokenSource);
            StParser parser = new StParser(tokenStream);

            // Removing the default listeners first stops ANTLR from printing errors to the
            // console, so only StErrorListener receives them.
            parser.RemoveErrorListeners();
            parser.BuildParseTree = true;
            List<ErrorMessage> messages = new List<ErrorMessage>();
            parser.AddErrorListener(new StErrorListener(messages));

            IParseTree tree = parser.statements();
            int numberOfErrors = parser.NumberOfSyntaxErrors;


            ParseTreeWalker walker = ParseTreeWalker.Default;
            StVarTokenScanner scanner = new StVarTokenScanner(tokenList);
            walker.Walk(scanner, tree);
            
            return tokenList;
        }

        /// <summary>
        /// Uses the same pipeline with StAddVarCandidateScanner, but any exception is swallowed,
        /// and the list comes back with whatever entries were appended before the failure.
        /// </summary>
        public List<StToken> ScanAddVariableCandiate(string text)
        {
            List<StToken> tokenList = new List<StToken>();

            try
            { 
                if (string.IsNullOrEmpty(text))
                {
                    return tokenList;
                }

                ICharStream charStream = CharStreams.fromstring(text);
                ITokenSource tokenSource = new StLexer(charStream);
                ITokenStream tokenStream = new CommonTokenStream(tokenSource);
                StParser parser = new StParser(tokenStream);

                parser.RemoveErrorListeners();
                parser.BuildParseTree = true;
                List<ErrorMessage> messages = new List<ErrorMessage>();
                parser.AddErrorListener(new StErrorListener(messages));


                IParseTree tree = parser.statements();
                int numberOfErrors = parser.NumberOfSyntaxErrors;


                ParseTreeWalker walker = ParseTreeWalker.Default;
                StAddVarCandidateScanner scanner = new StAddVarCandidateScanner(tokenList);
                walker.Walk(scanner, tree);

            }
            catch (Exception)
            {

            }
            return tokenList;
        }

        /// <summary>
        /// Uses the same pipeline with StInstanceScanner collecting its tokens.
        /// </summary>
        public List<StToken> ScanInstanceToken(string text)
        {
            List<StToken> tokenList = new List<StToken>();

            if (string.IsNullOrEmpty(text))
            {
                return tokenList;
            }

            ICharStream charStream = CharStreams.fromstring(text);
            ITokenSource tokenSource = new StLexer(charStream);
            ITokenStream tokenStream = new CommonTokenStream(tokenSource);
            StParser parser = new StParser(tokenStream);

            parser.RemoveErrorListeners();
            parser.BuildParseTree = true;
            List<ErrorMessage> messages = new List<ErrorMessage>();
            parser.AddErrorListener(new StErrorListener(messages));

            IParseTree tree = parser.statements();
            int numberOfErrors = parser.NumberOfSyntaxErrors;

            ParseTreeWalker walker = ParseTreeWalker.Default; 
            StInstanceScanner scanner = new StInstanceScanner(tokenList);
            walker.Walk(scanner, tree);
            return tokenList;
        }
        
        /// <summary>
        /// Uses the same pipeline, but StFuncInfoScanner fills StFuncInfo records instead of
        /// tokens.
        /// </summary>
        public List<StFuncInfo> ScanFuncInfo(string text)
        {
            List<StFuncInfo> funcInfoList = new List<StFuncInfo>();

            if (string.IsNullOrEmpty(text))
            {
                return funcInfoList;
            }

            ICharStream charStream = CharStreams.fromstring(text);
            ITokenSource tokenSource = new StLexer(charStream);
            ITokenStream tokenStream = new CommonTokenStream(tokenSource);
            StParser parser = new StParser(tokenStream);

            parser.RemoveErrorListeners();
            parser.BuildParseTree = true;
            List<ErrorMessage> messages = new List<ErrorMessage>();
            parser.AddErrorListener(new StErrorListener(messages));

            IParseTree tree = parser.statements();
            int numberOfErrors = parser.NumberOfSyntaxErrors;

            ParseTreeWalker walker = ParseTreeWalker.Default; 
            StFuncInfoScanner scanner = new StFuncInfoScanner(funcInfoList);
            walker.Walk(scanner, tree); 
            return funcInfoList;
        }

        /// <summary>
        /// Parses and walks the text, then picks the tokens on channel 2 out of the token stream
        /// and copies their text, column, line and start index into new StToken objects.
        /// </summary>
        public List<StToken> GetCommentHiddenTokens(string text)
        {
            List<StToken> commentList = new List<StToken>();
            List<StToken> TokenList = new List<StToken>();
            if (string.IsNullOrEmpty(text))
            {
                return commentList;
            }
            ICharStream charStream = CharStreams.fromstring(text);
            ITokenSource tokenSource = new StLexer(charStream);
            CommonTokenStream tokenStream = new CommonTokenStream(tokenSource);
            StParser parser = new StParser(tokenStream);

            parser.RemoveErrorListeners();
            parser.BuildParseTree = true;
            List<ErrorMessage> messages = new List<ErrorMessage>();
            parser.AddErrorListener(new StErrorListener(messages));


            // Parsing has to come first, because BufferedTokenStream.GetTokens returns only tokens
            // already fetched into its buffer, so the channel filter sees only what the parser
            // read.
            IParseTree tree = parser.statements();
            int numberOfErrors = parser.NumberOfSyntaxErrors;

            ParseTreeWalker walker = ParseTreeWalker.Default;
            StAddVarCandidateScanner scanner = new StAddVarCandidateScanner(TokenList);
            walker.Walk(scanner, tree);

            // The as-cast and null-conditional calls leave hiddentokens null when no token list is
            // available, and the check below handles that the same way as an empty result.
            var hiddentokens = (tokenStream as BufferedTokenStream)?.GetTokens()?.Where(x => x.Channel == 2);

            if (hiddentokens != null && hiddentokens.Any())
            {
                foreach(var token in hiddentokens)
                {
                    // Column is ANTLR's zero-based character position within the line, and Line is
                    // one-based.
                    StToken stToken = new StToken(token.Text, token.Column, token.Line, token.StartIndex);
                    commentList.Add(stToken);
                }
            }
            return commentList;
        }

    }
}
