/*
 * Resolves an expression text to a Variable of the ProgrammingProject, including elements of
 * arrays. TryGetVarByExpression first rewrites every non-integer array index to 0 so a
 * VarSearchFunction lookup can find the name. When the result is an array and the last dotted
 * segment has brackets, the integer indexes in those brackets are bounds-checked against the
 * declared dimensions, and the caller receives a copy retyped to the element type. Non-integer
 * indexes are left out of the check by rewriting the expression a second time with 1 and blanking
 * the entries that differ. An empty worksheet name is taken from the variable named by the first
 * dotted segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils
{
    /// <summary>
    /// Helper for Variable.
    /// </summary>
    public class VariableHelper
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="programmingProject"></param>
        public VariableHelper(ProgrammingProject programmingProject)
        {
            // This is the only state the helper keeps; each lookup builds its own
            // VarSearchFunction on it.
            this.ProgrammingProject = programmingProject;
        }

        /// <summary>
        /// ProgrammingProject
        /// </summary>
        protected ProgrammingProject ProgrammingProject { get; private set; }

        /// <summary>
        /// 透過 Expression 取得 Variable
        /// </summary>
        /// <param name="expression">Expression</param>
        /// <param name="variable">Variable</param>
        /// <returns>true：成功；false：失敗</returns>
        public bool TryGetVarByExpression(string expression, out Variable variable)
        {
            // The out value starts as null, so it is null whenever the lookup itself fails.
            variable = null;

            try
            {
                // CanSearchFbVariable is set so that names inside function blocks are also
                // searched.
                VarSearchFunction varSearchFunction = new VarSearchFunction(this.ProgrammingProject) { CanSearchFbVariable = true };
                // For example, "arr[i,2]" becomes "arr[0,2]", so the lookup sees only integer
                // indexes.
                string tempExpression = ReplaceExpressionArrayIndexToReplaceNumber(expression, 0);
                if (varSearchFunction.TryGetVarByName(tempExpression, out variable))
                {
                    // 如果是陣列，則需要檢查陣列長度
                    if (variable?.DataType is ArrayType)
                    {
                        // When the last dotted segment has no brackets, the expression names the
                        // whole array, and the array variable is returned unchanged.
                        if (this.IsLastElementArrayFormat(tempExpression, out string varDim))
                        {
                            // Indexes that were not integers in the expression are left out of the
                            // bounds check.
                            varDim = this.MaskReplacedIndex(expression, varDim);
                            // CheckArrayIndex fails when the number of entries differs from the
                            // number of declared dimensions, or when an integer entry lies outside
                            // Lower..Upper.
                            if (this.CheckArrayIndex(varDim, variable))
                            {
                                var baseType = (variable.DataType as ArrayType).BaseType;
                                if (baseType != null)
                                {
                                    // The caller receives DeepCopy's result, renamed and retyped
                                    // to the array's BaseType, so the result reports the element
                                    // type rather than the array type.
                                    Variable varFake = variable.DeepCopy();
                                    varFake.Name = "fakeVariable";
                                    varFake.DataType = baseType;
                                    if (string.IsNullOrEmpty(variable.VarWorkSheetName))
                                    {
                                        // The worksheet name is borrowed from the variable named
                                        // by the first dotted segment; for example, "fb1.arr[0]"
                                        // looks up "fb1". If that lookup fails, the name stays
                                        // empty.
                                        string[] exps = tempExpression.Split('.');
                                        if (exps.Count() > 0 && varSearchFunction.TryGetVarByName(exps[0], out Variable parent))
                                        {
                                            varFake.VarWorkSheetName = parent.VarWorkSheetName;
                                        }
                                    }
                                    else
                                    {
                                        varFake.VarWorkSheetName = variable.VarWorkSheetName;
                                    }
                                    variable = varFake;
                                }
                                // A null BaseType still counts as success, but the array variable
                                // itself is returned.
                                return true;
                            }
                            else
                            {
                                // The bounds check failed. Note that variable still holds the
                                // array variable found by the lookup.
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // For a non-array variable, the worksheet name is written onto the
                        // returned instance itself.
                        if (string.IsNullOrEmpty(variable.VarWorkSheetName))
                        {
                            string[] exps = tempExpression.Split('.');
                            if (exps.Count() > 0 && varSearchFunction.TryGetVarByName(exps[0], out Variable parent))
                            {
                                variable.VarWorkSheetName = parent.VarWorkSheetName;
                            }
                        }
                        return true;
                    }
                }
            }
            catch
            {
                // Any exception during the lookup gives false, and variable may already hold a
                // value set before the exception.
                return false;
            }

            // Reached only when the name lookup found nothing.
            return false;
        }

        internal string GetFirstVarNameByExpression(string expression)
        {
            // Returns the text before the first '.', '[' or '@'; for example, "a.b[1]" gives "a",
            // and an empty expression gives an empty string.
            return expression.Split('.', '[', '@').FirstOrDefault();
        }

        /// <summary>
        /// 判斷是不是陣列格式
        /// </summary>
        /// <param name="expression">Expression</param>
        /// <param name="varDim">out 取得陣列格式</param>
        /// <returns>true：是陣列格式；false：不是陣列格式</returns>
        private bool IsLastElementArrayFormat(string expression, out string varDim)
        {
            varDim = string.Empty;

            if (string.IsNullOrEmpty(expression))
            {
                return false;
            }

            // Only the last dotted segment is examined, so "s.arr[1].x" is not treated as array
            // format. LastIndexOf picks the final bracket pair, so "m[1][2]" yields "2".
            string lastExpression = expression.Split('.').Last();
            int leftIndex = lastExpression.LastIndexOf('[');
            int rightIndex = lastExpression.LastIndexOf(']');
            if (leftIndex <= -1 || rightIndex <= -1 || leftIndex > rightIndex)
            {
                return false;
            }

            // Returns the text between the brackets without parsing it; "arr[0,2]" yields "0,2".
            varDim = lastExpression.Substring(leftIndex + 1, rightIndex - leftIndex - 1);
            return true;
        }

        /// <summary>
        /// Blanks the entries of varDim that came from non-integer indexes in the expression.
        /// </summary>
        private string MaskReplacedIndex(string expression, string varDim)
        {
            // The 1-based rewrite is compared with the 0-based one. For example, "arr[i,2]" gives
            // varDim "0,2" and otherDim "1,2", so the result is ",2"; the empty entry later fails
            // int.TryParse and is not bounds-checked.
            if (!this.IsLastElementArrayFormat(ReplaceExpressionArrayIndexToReplaceNumber(expression, 1), out string otherDim))
            {
                return varDim;
            }

            string[] dims = varDim.Split(',');
            string[] others = otherDim.Split(',');
            // When the entry counts differ, the entries cannot be paired, so varDim is kept as it
            // is.
            if (dims.Length != others.Length)
            {
                return varDim;
            }

            for (int i = 0; i < dims.Length; i++)
            {
                if (dims[i] != others[i])
                {
                    dims[i] = string.Empty;
                }
            }

            return string.Join(",", dims);
        }

        /// <summary>
        /// 檢查陣列元素
        /// </summary>
        /// <param name="varDim">陣列格式</param>
        /// <param name="arrayVariable">陣列Variable</param>
        /// <returns>true：通過；false：失敗</returns>
        private bool CheckArrayIndex(string varDim, Variable arrayVariable)
        {
            bool checkPass = true;
            if (arrayVariable.DataType is ArrayType arrayType)
            {
                string[] arrayDims = varDim.Split(',');
                // The entry count must equal the number of declared dimensions; for example, "1,2"
                // against a one-dimensional array fails.
                if (arrayDims.Count() != arrayType.DimensionList.Count)
                {
                    checkPass = false;
                }
                else
                {

                    int realIndex = 0;
                    for (int i = 0; i < arrayDims.Count(); i++)
                    {
                        if (int.TryParse(arrayDims[i], out realIndex))
                        {
                            // Both bounds are inclusive; for example, with Lower 1 and Upper 10,
                            // index 0 or 11 fails, while entries that are not integers are
                            // skipped.
                            if (realIndex > arrayType.DimensionList[i].Upper || realIndex < arrayType.DimensionList[i].Lower)
                            {
                                checkPass = false;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                checkPass = false;
            }

            return checkPass;
        }

        /// <summary>
        /// 將陣列取代為 "替換字串"，並回傳新的 Expression
        /// </summary>
        /// <param name="expression">定義陣列的 Expression</param>
        /// <param name="replaceNum">替換字串</param>
        /// <returns>若格式不正確，將會回傳原本的 Expression，反之則回傳新的 Expression</returns>
        private string ReplaceExpressionArrayIndexToReplaceNumber(string expression, int replaceNum)
        {
            if (expression.IsString())
            {
                // 如果是字串就不需要做下列判斷，直接回傳
                return expression;
            }

            bool isError = false;
            // The stack holds the positions of open '[' characters. Each ']' pops the nearest one,
            // so nested pairs are recorded inner first; for example, "a[b[1]]" yields (3,5) and
            // then (1,6).
            Stack<int> bracketSlot = new Stack<int>();
            List<(int startIndex, int endIndex)> bracketPair = new List<(int startIndex, int endIndex)>();

            // 首先驗證括號的格式正確與否，
            for (int i = 0; i < expression.Length; i++)
            {
                if (expression[i] == '[')
                {
                    bracketSlot.Push(i);
                }
                else if (expression[i] == ']')
                {
                    // A ']' with no open '[' makes the bracket structure invalid.
                    if (bracketSlot.Count == 0)
                    {
                        /* 表示 ']' 比 '[' 多，或是前面根本沒有 '[' 也有 ']'。例如 "[]]" 或 "]["。保證 '[' 一定 <= ']'。
                         */
                        isError = true;
                    }
                    else
                    {
                        bracketPair.Add((bracketSlot.Pop(), i));
                        // 保證 '[' 一定 <= ']'
                        if (bracketPair.First().startIndex > bracketPair.First().endIndex)
                        {
                            isError = true;
                        }
                    }
                    
                    if (isError)
                    {
                        break;
                    }
                }
            }

            // Unbalanced brackets, whether errors or leftover '[' characters, leave the expression
            // untouched.
            if (isError || bracketSlot.Count > 0)
            {
                // 格式不正確
                return expression;
            }

            string result = expression;
            // The pairs are rewritten in recorded order. A single empty pair such as "arr[]"
            // aborts the whole rewrite and returns the original expression.
            while (bracketPair.Count > 0)
            {
                if (!HasArrayIndexBeenReplaced(replaceNum, ref bracketPair, ref result))
                {
                    // 回傳 false 表示格式有誤
                    return expression;
                }
            }

            return result;
        }

        /// <summary>
        /// 將陣列中的元素設定為 "替換字串"
        /// </summary>
        /// <param name="replaceNum">要替換的字串</param>
        /// <param name="bracketPair">括號格式</param>
        /// <param name="input">輸入字串</param>
        /// <returns>回傳 true 表示成功，回傳 false 表示失敗</returns>
        private bool HasArrayIndexBeenReplaced(int replaceNum, ref List<(int startIndex, int endIndex)> bracketPair, ref string input)
        {
            if (bracketPair.Count == 0)
            {
                return false;
            }

            (int startIndex, int endIndex) = bracketPair.First();
            // The head pair is consumed here, which is what lets the caller's while loop end.
            bracketPair.RemoveAt(0);

            // 陣列中一定要有值
            if (startIndex + 1 < endIndex)
            {
                int count = endIndex - startIndex - 1;
                // Entries are split on commas, and those that do not parse as integers after
                // trimming are replaced. Integer entries keep their spacing, so "i, 2" with 0
                // becomes "0, 2".
                string[] valStrSet = input.Substring(startIndex + 1, count).Split(',');
                for (int i = 0; i < valStrSet.Length; i++)
                {
                    // 只要格式是 VarName[isVar, 1, isVar]，只能是整數，包含["isVar"...]
                    if (!int.TryParse(valStrSet[i].Trim(), out _))
                    {
                        valStrSet[i] = replaceNum.ToString();
                    }
                }
                // The bracket contents are replaced in place, and the text length can change,
                // which shifts all later positions.
                input = input.Remove(startIndex + 1, count);
                string newValStr = string.Join(",", valStrSet);
                input = input.Insert(startIndex + 1, newValStr);

                for (int i = 0; i < bracketPair.Count; i++)
                {
                    // Remaining positions at or after the edited range move by newValStr.Length
                    // minus count. For example, "x[ab][c]" turns "ab" into "0", so the second pair
                    // moves from (5,7) to (4,6); an enclosing pair keeps its start and shifts only
                    // its end.
                    int newStartIndex = bracketPair[i].startIndex >= startIndex ? bracketPair[i].startIndex - count + newValStr.Length : bracketPair[i].startIndex;
                    int newEndIndex = bracketPair[i].endIndex >= endIndex ? bracketPair[i].endIndex - count + newValStr.Length : bracketPair[i].endIndex;
                    bracketPair[i] = (newStartIndex, newEndIndex);
                }

                return true;
            }

            // Empty brackets, with nothing between them, count as a failure.
            return false;
        }
    }
}
