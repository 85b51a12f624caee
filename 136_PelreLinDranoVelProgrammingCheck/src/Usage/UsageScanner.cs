/*
 * Collects the identifier texts that a code object refers to, choosing the extraction method by
 * its programming language. ST text goes through an StScanner, SFC charts contribute step names
 * and transition condition references, and LD worksheets report their own usage variables. Results
 * are plain lists, so duplicates are kept and order follows the source.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Checker.Usage
{
	public class UsageScanner
	{
		private StScanner scanner = new StScanner();

		public UsageScanner() { }


		/// <summary>
		/// Returns the text of each variable token in one string. Null or empty input yields an
		/// empty list without invoking the scanner.
		/// </summary>
		public IEnumerable<string> ScanSingleToken(string tokenInput)
		{
			var resultTokens = new List<string>();
			if (!string.IsNullOrEmpty(tokenInput))
			{
				var scanResult = scanner.ScanVarToken(tokenInput);
				foreach(var stToken in scanResult)
				{
					resultTokens.Add(stToken.Text);
				}
			}
			return resultTokens;
		}

		public IEnumerable<string> ScanInCode(ICodeObject codeObject)
		{
			var resultTokens = new List<string>();

			var language = codeObject.CodeLanguage;

			switch (language)
			{
				case ProgrammingLanguage.ST:
					{
						var stCode = (codeObject.CodeWorkSheet as STWorkSheet).Text;
						if (!string.IsNullOrEmpty(stCode))
						{
							// Uses the variable-candidate scan over the whole ST body rather than
							// the single-token scan used by ScanSingleToken.
							var scanResult = scanner.ScanAddVariableCandiate(stCode);
							foreach (var stToken in scanResult)
							{
								resultTokens.Add(stToken.Text);
							}
						}
					}
					break;
				case ProgrammingLanguage.SFC:
					{
						var sfcWorksheet = codeObject.CodeWorkSheet as SFCWorkSheet;
						foreach(var codeBody in sfcWorksheet.CodeBody)
						{
							// Other SFC graph objects are ignored, so only steps and transitions
							// add entries.
							if(codeBody is Project.GraphObject.SFC.Step)
							{
								resultTokens.Add((codeBody as Project.GraphObject.SFC.Step).Name);
							}
							else if(codeBody is Project.GraphObject.SFC.TransitionGraphObject)
							{
								resultTokens.Add((codeBody as Project.GraphObject.SFC.TransitionGraphObject).Condition.Reference);
							}
						}
					}
					break;
				case ProgrammingLanguage.LD:
					{
						var ldWorksheet = codeObject.CodeWorkSheet as LDWorkSheet;
						resultTokens.AddRange(ldWorksheet.GetUsageVariables());
					}
					break;
				// Any other language yields an empty list.
				default:
					break;
			}
			return resultTokens;
		}

	}
}
