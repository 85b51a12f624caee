/*
 * Keeps variable references in code in step with renames by listening to the project notify
 * center's VarModified event. A local change rewrites only the owning POU. A global change
 * rewrites every program and function block POU whose interface does not declare the old name
 * itself. ReplaceInCode dispatches by language: ST text is reparsed and its matching tokens
 * rewritten, while LD worksheets either refresh their graphic canvas usage or rewrite the ST
 * inside inline blocks. The subscription starts in the constructor and ends only in Dispose, so
 * each instance must be disposed to stop it editing code.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Checker.Usage
{
	public class VarModifiedUpateCenter : IDisposable
	{
		private ProjectNotifyCenter projectNotifyCenter;
		private ProgrammingProject project;
		/// <summary>
		/// Receives a code object's GlobalId. Returning true makes ReplaceInCode skip that object
		/// entirely, and a null delegate means every object is processed.
		/// </summary>
		private Func<Guid, bool> shouldUpdate;
		public VarModifiedUpateCenter(ProgrammingProject project, ProjectNotifyCenter projectNotifyCenter, Func<Guid, bool> shouldUpdate)
		{
			this.project = project;
			this.projectNotifyCenter = projectNotifyCenter;
			// Subscribes immediately, so renames are applied from construction until Dispose
			// removes the handler.
			this.projectNotifyCenter.VarModified += VarModifiedEventHandler;
			this.shouldUpdate = shouldUpdate;
		}

		private PouManager PouManger 
		{
			get
			{
				return project.PouManager;
			}
		}

		/// <summary>
		/// Leaves unchanged any code object whose language is not ST or LD. For SFC POUs,
		/// ReplaceInPou passes the actions and transitions in as separate code objects.
		/// </summary>
		public void ReplaceInCode(ICodeObject codeObject, VarModifiedEventArgs e)
		{
			if(shouldUpdate != null)
			{
				if (shouldUpdate(codeObject.GlobalId))
				{
					return;
				}
			}
			var language = codeObject.CodeLanguage;
			switch (language)
			{
				case ProgrammingLanguage.ST:
					{
						// The worksheet is written back only when at least one token changed, so
						// unaffected code keeps its text.
						string origStCode = (codeObject.CodeWorkSheet as STWorkSheet)?.Text;
						if (TryReplaceVariableInStCode(origStCode, e.OldVarName, e.NewVarName, out string modifiedStCode))
						{
							(codeObject.CodeWorkSheet as STWorkSheet).Text = modifiedStCode;
						}
					}
					break;
				case ProgrammingLanguage.LD:
					{
						// A worksheet that is not LD, or that has no data loader, is skipped.
						var programmingDataLoader = (codeObject.CodeWorkSheet as LDWorkSheet)?.ProgrammingDataLoader;
						if (programmingDataLoader == null)
						{
							break;
						}
						// IsConvertData chooses between two updates. Either the graphic canvas
						// refreshes its usage of the changed variable by its Name property, or
						// each inline block's ST code gets the same token replacement used for ST
						// worksheets.
						if (programmingDataLoader.IsConvertData)
						{
							((codeObject.CodeWorkSheet as LDWorkSheet)?.GraphicCanvasData).RefreshVariableUsage(e.Variable, "Name");
						}
						else
						{
							var usedInlineStCodes = (codeObject.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.GetConvertDataList().OfType<InlineBlockData>();
							foreach (var inlineStCode in usedInlineStCodes)
							{
								if (TryReplaceVariableInStCode(inlineStCode.STCode, e.OldVarName, e.NewVarName, out string modifiedLadderInlineStCode))
								{
									inlineStCode.STCode = modifiedLadderInlineStCode;
								}
							}

						}
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 取代在ST碼中的變數
		/// </summary>
		public bool TryReplaceVariableInStCode(string origStCode, string oldVar, string newVar, out string modifiedStCode)
		{
			// Returns true with the rewritten text only if some token matched. Otherwise it
			// returns false and modifiedStCode stays empty, which also covers null or empty input.
			bool isModified = false;
			modifiedStCode = string.Empty;
			var scanner = new StScanner();
			if (!string.IsNullOrEmpty(origStCode))
			{
				var cs = new Antlr4.Runtime.CommonTokenStream(new StLexer(Antlr4.Runtime.CharStreams.fromstring(origStCode)));
				var pr = new StParser(cs);
				// Removing the listeners stops syntax errors from being reported to the console.
				// The parse still recovers from errors, so partly invalid code can still be
				// rewritten.
				pr.RemoveErrorListeners();
				pr.BuildParseTree = true;
				var statements = pr.statements();
				List<Antlr4.Runtime.IToken> varList = new List<Antlr4.Runtime.IToken>();
				// The walk fills varList with the tokens that StVarReplaceScanner treats as
				// variable references.
				var varScanner = new StVarReplaceScanner(varList);
				Antlr4.Runtime.Tree.ParseTreeWalker.Default.Walk(varScanner, statements);
				// The rewriter works on the same token stream, so every other token and its
				// spacing comes out as it was in the source.
				var rewriter = new Antlr4.Runtime.TokenStreamRewriter(cs);
				foreach (var variable in varList)
				{
					// Matching ignores case. For example, with oldVar "cnt" and newVar "count",
					// collected tokens "cnt" and "CNT" both become "count", and other tokens are
					// left alone.
					if (variable.Text.EqualsIgnoreCase(oldVar))
					{
						rewriter.Replace(variable, newVar);
						isModified = true;
					}
				}
				if (isModified)
				{
					modifiedStCode = rewriter.GetText();
				}
			}
			return isModified;
		}

		/// <summary>
		/// The POU's own code is rewritten first. For SFC POUs, each action and transition is then
		/// rewritten as well.
		/// </summary>
		private void ReplaceInPou(POU pou, VarModifiedEventArgs e)
		{
			ReplaceInCode(pou, e);
			if (pou.CodeLanguage == ProgrammingLanguage.SFC)
			{
				foreach (var action in pou.ActionManager.ActionList)
				{
					ReplaceInCode(action, e);
				}
				foreach (var transition in pou.TransitionManager.TransitionList)
				{
					ReplaceInCode(transition, e);
				}
			}
		}

		/// <summary>
		/// For local scope, e.Owner is used to find one POU by name, and nothing happens if no POU
		/// matches.
		/// </summary>
		private void VarModifiedEventHandler(object sender, VarModifiedEventArgs e)
		{
			if (e.Scope == Project.Function.Notify.Scope.Local)
			{
				POU pou;
				if(PouManger.TryGetPouByName(e.Owner, out pou))
				{
					ReplaceInPou(pou, e);
				}
			}
			else if(e.Scope == Scope.Global)
			{
				// Global renames visit program and function block POUs, skipping any POU whose
				// interface already declares the old name, so its references stay with that local
				// declaration.
				foreach(var program in PouManger.GetProgramPouList())
				{
					if (!HasDuplicatedVarNameInLocalPou(program, e.OldVarName))
					{
						ReplaceInPou(program, e);
					}
				}
				foreach(var fb in PouManger.GetFbPouList())
				{
					if (!HasDuplicatedVarNameInLocalPou(fb, e.OldVarName))
					{
						ReplaceInPou(fb, e);
					}
				}
			}
		}

		/// <summary>
		/// Returns false when the POU or its interface is null, so such POUs are still rewritten.
		/// </summary>
		private bool HasDuplicatedVarNameInLocalPou(POU pou, string varName)
		{
			var pouItf = pou?.PouInterface;
			if(pouItf != null)
			{
				// 當Locak Pou之Interface有相同Global Pou之舊名時，直接跳過取代
				if (pouItf.CheckNameDuplicated(varName))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Detaches the handler, so later renames no longer reach the project's code.
		/// </summary>
		public void Dispose()
		{
			this.projectNotifyCenter.VarModified -= VarModifiedEventHandler;
		}
	}
}
