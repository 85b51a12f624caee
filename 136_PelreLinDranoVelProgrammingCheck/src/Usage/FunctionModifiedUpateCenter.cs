/*
 * Keeps Structured Text code in step with renamed function blocks. The constructor subscribes to
 * the notify center's TypeObjectModified event, and Dispose removes that handler. When a
 * function-block-scope object is renamed, the handler goes through every program, function block
 * and function POU, and also through each SFC action and transition. ST text is parsed with the
 * ANTLR lexer and parser, and two tree listeners collect candidate name tokens into one list.
 * Tokens equal to the old name, ignoring case, are then rewritten to the new name; every other
 * language is left as it is.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Checker.Usage
{

    /// <summary>
    /// FB或是方法名稱有變動時更新程式碼的Center
    /// </summary>
    public class FunctionModifiedUpateCenter : IDisposable
    {
        private ProjectNotifyCenter projectNotifyCenter;
        private ProgrammingProject project;
        /// <summary>
        /// Predicate keyed by a code object's GlobalId. When it is set and returns true,
        /// ReplaceInCode leaves that object unchanged; when it is null, every object is rewritten.
        /// </summary>
        Func<Guid, bool> shouldUpdate;
        public FunctionModifiedUpateCenter(ProgrammingProject project, ProjectNotifyCenter projectNotifyCenter,Func<Guid, bool> shouldUpdate)
        {
            this.project = project;
            this.projectNotifyCenter = projectNotifyCenter;
            projectNotifyCenter.TypeObjectModified += TypeObjecModifiedEventHandler;
            this.shouldUpdate = shouldUpdate;
        }

        private PouManager PouManger => project.PouManager;
        /// <summary>
        /// 變數替換
        /// </summary>
        /// <param name="codeObject"></param>
        /// <param name="oldVar"></param>
        /// <param name="newVar"></param>
        public void ReplaceInCode(ICodeObject codeObject, string oldVar, string newVar)
        {
            if(shouldUpdate != null && shouldUpdate(codeObject.GlobalId))
            {
                return;
            }
            // Only ST is rewritten. STL, FBD and SFC break out explicitly, and a language not
            // listed, such as LD, also falls through unchanged. SFC actions and transitions reach
            // this method one at a time through ReplaceInPou, and each is judged by its own
            // CodeLanguage.
            switch (codeObject.CodeLanguage)
            {
                case ProgrammingLanguage.STL:
                case ProgrammingLanguage.FBD:
                case ProgrammingLanguage.SFC:
                    break;
                case ProgrammingLanguage.ST:
                    var t = new StScanner();
                    var st = (codeObject.CodeWorkSheet as STWorkSheet).Text;
                    if (string.IsNullOrEmpty(st)) break;
                    var inputStream = CharStreams.fromstring(st);
                    StLexer lexer = new StLexer(inputStream);
                    CommonTokenStream tokenStream = new CommonTokenStream(lexer);
                    var parser = new StParser(tokenStream);
                    // With no error listeners, syntax errors in half-edited text are not reported,
                    // and tokens in the tree the parser recovers are still rewritten.
                    parser.RemoveErrorListeners();
                    parser.BuildParseTree = true;
                    IParseTree tree = parser.statements();
                    // Both listeners append to this shared list, and the function-name pass runs
                    // first; only the tokens they collect are compared with oldVar.
                    var localTokenList = new List<IToken>();
                    ParseTreeWalker.Default.Walk(new StFunctionNameReplaceScanner(localTokenList), tree);
                    ParseTreeWalker.Default.Walk(new StVarReplaceScanner(localTokenList), tree);
                    // The rewriter records replacements against the original token stream, so
                    // several matches can be replaced before GetText renders the edited text once.
                    var rewriter = new TokenStreamRewriter(tokenStream);
                    bool replaced = false;
                    foreach (var item in localTokenList)
                    {
                        if (item.Text.EqualsIgnoreCase(oldVar))
                        {
                            rewriter.Replace(item, newVar);
                            replaced = true;
                        }
                    }
                    // Text is written back only when a token matched, so an unchanged worksheet is
                    // not touched.
                    if (replaced)
                    { 
                        (codeObject.CodeWorkSheet as STWorkSheet).Text = rewriter.GetText();
                    }
                    break;
            }
        }

        private void ReplaceInPou(POU pou, string oldVar, string newVar)
        {
      
            // The POU body is handled first; for SFC, each action and transition is a separate
            // code object with its own text.
            ReplaceInCode(pou, oldVar, newVar);
            if (pou.CodeLanguage == ProgrammingLanguage.SFC)
            {
                foreach (var item in pou.ActionManager.ActionList)
                {
                    ReplaceInCode(item, oldVar, newVar);
                }
                foreach (var item in pou.TransitionManager.TransitionList)
                {
                    ReplaceInCode(item, oldVar, newVar);
                }
            }          
        }

        /// <summary>
        /// Acts only on FunctionBlock-scope changes and applies the event's old and new names to
        /// program, function block and function POUs, in that order.
        /// </summary>
        private void TypeObjecModifiedEventHandler(object sender, TypeObjectModifiedEventArgs e)
        {
            // 若TypeObject是FB，則找出Code中所有與oldName一樣的方法，並且把它改為newName
            if (e.Scope == TypeObjectScope.FunctionBlock)
            {                                            
                foreach (var pou in PouManger.GetProgramPouList())
                {
                    var oldVar = e.OldObjectName;
                    var newVar = e.NewObjectName;
                    ReplaceInPou(pou, oldVar, newVar);
                }
                foreach (var pou in PouManger.GetFbPouList())
                {
                    var oldVar = e.OldObjectName;
                    var newVar = e.NewObjectName;
                    ReplaceInPou(pou, oldVar, newVar);
                }
                foreach (var pou in PouManger.GetFunctionPouList())
                {
                    var oldVar = e.OldObjectName;
                    var newVar = e.NewObjectName;
                    ReplaceInPou(pou, oldVar, newVar);
                }
            }
        }

        /// <summary>
        /// 判断POU是否存在相同的变量名
        /// </summary>
        /// <param name="pou">POU</param>
        /// <param name="varName">变量名</param>
        /// <returns>存在相同的变量名返回true，否则返回false</returns>
        private bool HasDuplicatedVarNameInLocalPou(POU pou, string varName)
        {
            // A null POU or interface yields false; otherwise the interface's own duplicate check
            // decides.
            PouInterface pouInterface = pou?.PouInterface;
            if (pouInterface != null && pouInterface.CheckNameDuplicated(varName))
            {
                return true;
            }
            return false;
        }
        public void Dispose()
        {
            // Unsubscribing here stops the notify center from calling this instance after
            // disposal.
            projectNotifyCenter.TypeObjectModified -= TypeObjecModifiedEventHandler;
        }
    }
}
