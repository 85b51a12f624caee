/*
 * Completes step variable names typed after an SFC program name and a dot. The prefix is split on
 * dots into a program name and a partial step name. The first non-hidden SFC program with that
 * name is found, and its non-hidden STEP-typed variables whose names start with the partial name
 * become the entries.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.IntelliSense.Function;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.IntelliSense.Module {
  /// <summary>
  /// 提供 SFC 程式名 + "." 輸入之後所引入的 Step Variable name 搜尋。
  /// </summary>
  public class StepVariableNameSearchLogic : SearchLogicBase {
    private readonly PouManager pouManager;

    public StepVariableNameSearchLogic(IntelliSenseFunction intelliSenseFunction) {
      this.pouManager = intelliSenseFunction?.PouManager;
    }

    public override bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<ICompletionData> matchedItems) {
      bool result = false;

      if(matchedItems != null) {
        matchedItems.Clear();

        // Input with two dots in a row is rejected at once, leaving the cleared list empty.
        Regex regexIncludingDoubleDot = new Regex(@"(\.\.)");
        MatchCollection matched = regexIncludingDoubleDot.Matches(prefix);
        if(matched.Count > 0) {
          return false;
        }

        string[] args = prefix.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        // 如果最後一個字為 "."
        // 當為 Lalala.  被 Split，然後就會變成  ["Lalala"] (只會有第一個字符串)
        // 與一般狀況區分，所以做此判斷
        if(args.Any() && prefix[prefix.Length - 1] == '.' || !args.Any()) {
          Array.Resize(ref args, args.Length + 1);
          args[args.Length - 1] = "";
        }

        // Any other part count, such as "A.B.C" or a lone name, yields no entries.
        if(args.Length == 2) {
          string sfcName = args[0];
          string stepVarPrefix = args[1];

          IEnumerable<Tag.Variable> stepName = (from x in pouManager.GetProgramPouList()
                                            where x.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC
                                            select x)?.FirstOrDefault(x => x.Name.Equals(sfcName, ignoreCase) && !x.IsHidden)?.PouInterface?.GetVarWorkSheet()?.VariableWorkSheet?.Where(x => (x.DataType is DerivedType) && !x.IsHidden && (x.DataType as DerivedType).Name.Equals("STEP", ignoreCase) && x.Name.StartsWith(stepVarPrefix, ignoreCase));


          // Null means the null-conditional chain did not reach a matching program or its variable
          // sheet.
          if(stepName != null) {
            matchedItems.AddRange(GetCompletionData(stepName.Select(x => x.Name), "Step Variable", CompletionDataType.StepName));

            if(matchedItems.Any()) {
              result = true;
            }
          }
        }


      }

      return result;
    }
  }
}
