/*
 * Translates ladder-diagram networks into Structured Text while an LdSematicParser walks them.
 * Each action callback attaches a text fragment to its graph object: a literal {0} stands for the
 * power flowing into the element, and a '$' separates a statement from the boolean expression it
 * passes on. RightPowerRailAction folds the fragments on the parser stack through GenSection into
 * finished statements and appends them to stCode, after the header that LeftPowerRailAction wrote.
 * Implicit variables such as edge-trigger instances and temp booleans are announced through
 * AddImplicitInstance. Afterwards, GetTextPositionMap finds each object's fragment in the
 * generated code and gives it a line and column. NetworkIdx must be set before each network is
 * walked, and Reset clears the code and the static temp list between runs.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.Project.Translation.LD
{
    public class ToSTAction : LDBaseAction
    {
        /// <summary>
        /// Maps operator symbols used as block type names to the function names that are emitted in
        /// the call, e.g. a '&gt;=' block is called as GE(...). It is static, so the first
        /// constructor fills it and all instances share it.
        /// </summary>
        private static Dictionary<string, string> comparisonFunctionDic = new Dictionary<string, string>();

        /// <summary>
        /// Holds the __bPowerTempN names already announced through AddImplicitInstance. It is
        /// static, so a name is announced once across all instances until Reset clears the list.
        /// </summary>
        private static List<string> powerTempVariables = new List<string>();
        private const string POWER_TEMP_VAR_NAME = "__bPowerTemp";
        /// <summary>
        /// Placeholder written where a box output needs a power-rail temp variable;
        /// UpdatePowerTempVariable swaps it for POWER_TEMP_VAR_NAME plus an index. Its braces would
        /// make string.Format throw, so it has to be replaced before a fragment is used as a format
        /// string.
        /// </summary>
        private const string POWER_TEMP_VAR_PATTERN = "{__bPowerTemp}";

        /// <summary>
        /// Shared counter appended to trigger-instance names and __bTmp names; each use increments
        /// it, so names stay distinct within a run.
        /// </summary>
        private int tempVariableNum = 1;

        /// <summary>
        /// BOOL type looked up once, used to declare the temp variables.
        /// </summary>
        private BaseType bool_type;

        /// <summary>
        /// Boolean expression that carries the rung on past the last translated box.
        /// OutVariablesMarcoAction writes it and PouMacroAction reads it, so a block's outputs must
        /// be handled before its macro.
        /// </summary>
        private string boxOutputBoolExpression;

        /// <summary>
        /// Generated code: network headers, edge-trigger calls and finished rung statements, in the
        /// order the actions append them.
        /// </summary>
        private StringBuilder stCode = new StringBuilder();

        private int networkIdx;

        private Func<string, object, Variable> FindVar;

        /// <summary>
        /// Supplied by the caller; looks up the POU for a type name, with the block and network as
        /// context. Null means there is no declaration, and the actions then attach nothing.
        /// </summary>
        private Func<string, object, Type.POU> FindPou;

        /// <summary>
        /// Returns the POU whose body is being translated; PouMacroAction compares it with a
        /// method's owner.
        /// </summary>
        private Func<Type.POU> GetBodyOwner;

        VarTypeParser typeParser = new VarTypeParser();

        public delegate bool AddImplicitInstanceHandler(Variable var);

        /// <summary>
        /// Raised for each implicitly needed variable so the caller can declare it; the returned
        /// bool is not looked at.
        /// </summary>
        public event AddImplicitInstanceHandler AddImplicitInstance;

        /// <summary>
        /// The comparison map is only filled while it is still empty, so later constructors reuse
        /// it.
        /// </summary>
        public ToSTAction(Func<string, object, Type.POU> findPouFunc, Func<Type.POU> getBodyOwner)
        {
            typeParser.TryGetVariableTableType("BOOL", out bool_type);

            if (comparisonFunctionDic.Count <= 0)
            {
                comparisonFunctionDic["&"] = "AND";
                comparisonFunctionDic["|"] = "OR";
                comparisonFunctionDic["^"] = "XOR";
                comparisonFunctionDic["="] = "EQ";
                comparisonFunctionDic[">"] = "GT";
                comparisonFunctionDic["<"] = "LT";
                comparisonFunctionDic["<>"] = "NEQ";
                comparisonFunctionDic[">="] = "GE";
                comparisonFunctionDic["<="] = "LE";
            }
            FindPou = findPouFunc;
            GetBodyOwner = getBodyOwner;
        }

        #region   methods

        /// <summary>
        /// Attaches the contact's boolean expression. An edge modifier routes the variable through
        /// a generated trigger instance: its call goes straight into stCode, ahead of the rung's
        /// statements, and the contact's expression becomes the instance's Q output. E.g. a rising
        /// contact on 'a.b' with counter 3 emits '__R_TRIG_a_b_3(CLK := a.b); //__R_TRIG_a_b_3.Q'
        /// and attaches '__R_TRIG_a_b_3.Q'.
        /// </summary>
        public override void ContactAction(PelreLin.DranoVel.Programming.Project.GraphObject.LD.Contact contact, LdSematicParser parser)
        {
            Variable addedVar = null;
            string text = contact.Variable;
            BaseType baseType = null;
            string instanceName = null;
            string parsedVar = text;

            switch (contact.EdgeModifier)
            {
                case EdgeModifierType.falling:
                    instanceName = GetImplicitTrigInstance(EdgeModifierType.falling, text);
                    // The trailing comment repeats the attached text, so GetPosMap's search for
                    // this contact lands on the trigger-call line.
                    stCode.AppendFormat("{0}(CLK := {1}); //{0}.Q\n", instanceName, text);
                    parsedVar = string.Format("{0}.Q", instanceName);
                    
                    typeParser.TryGetVariableTableType("F_TRIG", out baseType);
                    if (baseType != null)
                    {
                        addedVar = new Variable(instanceName, baseType, VarScope.VAR_EXTERNAL);
                    }
                    if (AddImplicitInstance != null)
                    {
                        AddImplicitInstance(addedVar);
                    }
                    break;
                case EdgeModifierType.rising:
                    instanceName = GetImplicitTrigInstance(EdgeModifierType.rising, text);
                    stCode.AppendFormat("{0}(CLK := {1}); //{0}.Q\n", instanceName, text);
                    parsedVar = string.Format("{0}.Q", instanceName);

                    typeParser.TryGetVariableTableType("R_TRIG", out baseType);
                    if (baseType != null)
                    {
                        addedVar = new Variable(instanceName, baseType, VarScope.VAR_EXTERNAL);
                    }
                    if (AddImplicitInstance != null)
                    {
                        AddImplicitInstance(addedVar);
                    }
                    break;
                default:
                    // Negation is applied only in this plain case, e.g. a negated contact on X
                    // attaches '(NOT X)'.
                    if (contact.Negated)
                    {
                        parsedVar = string.Format("(NOT {0})", parsedVar);
                    }
                    break;
            }
            contact.PutAttachedData(parsedVar);
        }

        /// <summary>
        /// Attaches a statement template whose {0} GenSection later fills with the AND of the
        /// conditions feeding the coil. Doubled braces keep {0} literal through AppendFormat: a set
        /// coil on Q gives 'IF {0} THEN Q := TRUE; END_IF;' and a plain coil gives 'Q := {0};'. The
        /// ';' makes IsStmt treat both as statements.
        /// </summary>
        public override void CoilAction(PelreLin.DranoVel.Programming.Project.GraphObject.LD.Coil coil, LdSematicParser parser)
        {
            StringBuilder text = new StringBuilder();
            switch (coil.StorageModifier)
            {
                case StorageModifierType.set:
                case StorageModifierType.reset:
                    text.AppendFormat(
                            "IF {{0}} THEN {0} := {1}; END_IF;\n",
                            coil.Variable,
                            coil.StorageModifier == StorageModifierType.set ? "TRUE" : "FALSE");
                    break;
                default:
                    text.AppendFormat("{0} := {{0}};\n", coil.Variable);
                    break;
            }
            coil.PutAttachedData(text.ToString());
        }

        /// <summary>
        /// Any macro kind not listed throws NotImplementedException.
        /// </summary>
        public override void MacroAction(PelreLin.DranoVel.Programming.Project.GraphObject.LD.Macro macro, LdSematicParser parser)
        {
            switch (macro.Type)
            {
                case MacroType.normal:
                    NormalMacroAction(ref macro, parser);
                    break;
                case MacroType.mps:
                    MpsMacroAction(ref macro, parser);
                    break;
                case MacroType.fb:
                    PouMacroAction(ref macro, parser);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Builds the input arguments of a block call from the InVariablesMarco on top of the
        /// parser stack and the POU's declared inputs, then attaches them to that marco for
        /// PouMacroAction. The incoming power is bound as {0} either to EN or to the first BOOL
        /// input. The other pins are paired with declared inputs by position. If no POU is found,
        /// nothing is attached.
        /// </summary>
        public override void BlockAction(PelreLin.DranoVel.Programming.Project.GraphObject.FBD.Block block, LdSematicParser parser)
        {
            Type.POU typePou = null;
            var blockInstanceName = block.TypeName;
            List<string> varItemList = new List<string>();

            List<InVariable> invarList;

            var varIn = (parser.GetStackElementAt(0)) as InVariablesMarco;
            // Items whose text is 'EN:FALSE' in any case are left out entirely.
            invarList = varIn.VarList.Where(p => p.Expression.ToUpper() != "EN:FALSE").ToList();

            // 找出具適合的POU宣告(IEC)
            typePou = FindPou(blockInstanceName, new LdObjectWithNet(block, GetCurrentNetworkIdx()));
            if (typePou == null)
            {
                return; //找不到Pou 暫時不產生程式碼
            }

            // 由Pou IEC中取得所需的變數宣告
            List<Variable> varList = typePou.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(n => (n.VariableClass == VarScope.VAR_INPUT || n.VariableClass == VarScope.Document_In)).ToList();

            // 將對應的變數值，傳入對應的GrapObject中，以成為ST語法
            string varName = null;
            string expression = null;
            int e = varList.Where(v => IsEn(v.Name)).Count();
            if (invarList.Count > 0)
            {
                // GetExpression cuts at the first ':', so an 'EN:...' item counts as the EN pin.
                // Power then goes to EN, and both that item and the declared EN input are removed
                // so the remaining lists line up.
                if (IsEn(GetExpression(invarList.First().Expression)))
                {
                    varItemList.Add("EN := {0}");
                    invarList = invarList.Skip(1).ToList();
                    varList = varList.Where(v => !IsEn(v.Name)).ToList();
                }
                else
                {
                    // Otherwise power goes to the first declared BOOL input, and the item at that
                    // same index is removed with it, which depends on items and declarations being
                    // in the same order.
                    int i = 0;
                    Variable bVar = null;
                    foreach (Variable v in varList)
                    {
                        if (string.Equals(v.DataType.ToString(), "BOOL", StringComparison.OrdinalIgnoreCase))
                        {
                            bVar = v;
                            break;
                        }
                        i += 1;
                    }
                    varItemList.Add(string.Format("{0} := {{0}}", bVar.Name));

                    invarList.RemoveAt(i);
                    varList.RemoveAt(i);
                }
            }
            // Remaining items are paired with declared inputs by index; an unconnected '...' pin
            // is skipped but still advances the index. E.g. items 'EN', 'a', '...', 'b' against
            // declared EN, IN1, IN2, IN3 give 'EN := {0}', 'IN1 := a', 'IN3 := b'.
            int index = 0;
            foreach (var item in invarList)
            {
                if (!IsEmpty(GetExpression(item.Expression)))
                {
                    varName = varList[index].Name;
                    expression = string.Format("{0} := {1}", varName, GetExpression(item.Expression));
                    // Each pin keeps its own 'name := expr' text, which GetPosMap later searches
                    // for.
                    item.PutAttachedData(expression);
                    varItemList.Add(expression);
                }
                ++index;
            }
            // Joined with ',\n' so each argument sits on its own line of the emitted call.
            varIn.PutAttachedData(string.Join(",\n", varItemList));
        }

        /// <summary>
        /// Builds the output arguments ('name =&gt; target') for the Block just below on the parser
        /// stack and decides boxOutputBoolExpression, taken from ENO or else the first BOOL output.
        /// A function block exposes that value as an instance member, e.g. 'FB1.Q'. Otherwise it is
        /// bound to the power-rail placeholder, which UpdatePowerTempVariable later turns into a
        /// temp variable.
        /// </summary>
        public override void OutVariablesMarcoAction(PelreLin.DranoVel.Programming.Project.GraphObject.FBD.OutVariablesMarco outVariables, LdSematicParser parser)
        {
            Type.POU typePou = null;
            Block block = (parser.GetStackElementAt(0)) as Block;

            var blockInstanceName = block.InstanceName;
            var blockTypeName = block.TypeName;

            List<string> varItemList = new List<string>();
            OutVariablesMarco varOut = outVariables;

            // 'ENO:FALSE' items are left out.
            List<OutVariable> outvarList = varOut.VarList.Where(p => p.Expression.ToUpper() != "ENO:FALSE").ToList();

            // 找出具適合的POU宣告(IEC)
            typePou = FindPou(blockTypeName, new LdObjectWithNet(block, GetCurrentNetworkIdx()));
            if (typePou == null)
            {
                //找不到Pou 暫時不產生程式碼
                return;
            }

            // 由Pou IEC中取得所需的變數宣告
            List<Variable> outVarList = typePou.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(n => (n.VariableClass == VarScope.VAR_OUTPUT)).ToList();
            if (typePou.ReturnType != null)
            {
                // A function's return value is treated as a first output named RET, so it can be
                // picked as the first BOOL output or paired with the first item.
                outVarList.Insert(0, new Variable("RET", typePou.ReturnType, VarScope.VAR_OUTPUT));
            }

            // 將對應的變數值，傳入對應的GrapObject中，以成為ST語法
            string expression = null;
            // Tells whether the POU declares ENO; without a declaration, even a function block's
            // ENO goes through a temp variable.
            bool hasEno = outVarList.Where(v => IsEno(v.Name)).Count() > 0;

            if (outvarList.Count > 0)
            {
                if (IsEno(GetExpression(outvarList.First().Expression)))
                {
                    outvarList = outvarList.Skip(1).ToList();
                    outVarList = outVarList.Where(v => !IsEno(v.Name)).ToList();

                    if (hasEno && typePou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        boxOutputBoolExpression = blockInstanceName + ".ENO";
                    }
                    else
                    {
                        string powerRailTempVar = GetPowerRailTempVariable();
                        varItemList.Add("ENO => " + powerRailTempVar);
                        boxOutputBoolExpression = powerRailTempVar;
                    }
                }
                else
                {
                    // Same positional rule as in BlockAction: the first declared BOOL output and
                    // the item at its index are removed together.
                    int i = 0;
                    Variable bVar = null;
                    foreach (Variable v in outVarList)
                    {
                        if (string.Equals(v.DataType.ToString(), "BOOL", StringComparison.OrdinalIgnoreCase))
                        {
                            bVar = v;
                            break;
                        }
                        i += 1;
                    }

                    outvarList.RemoveAt(i);
                    outVarList.RemoveAt(i);

                    switch (typePou.PouType)
                    {
                        case PouType.FUNCTION:       // eg FC Greater_THan..., 只有反映狀態 並不使用 power 所以直接寫在左邊就好
                        case PouType.METHOD:         // 方法
                            string powerRailTempVar = GetPowerRailTempVariable();
                            varItemList.Add(bVar.Name + " => " + powerRailTempVar);
                            boxOutputBoolExpression = powerRailTempVar;
                            break;
                        case PouType.FUNCTION_BLOCK: // eg FB
                            boxOutputBoolExpression = blockInstanceName + "." + bVar.Name;
                            break;
                        default:
                            throw new NotImplementedException();
                    }
                }
            }
            // Remaining items are paired with declared outputs by index; '...' pins are skipped
            // but keep their slot.
            int index = 0;

            foreach (var item in outvarList)
            {
                expression = GetExpression(item.Expression);
                if (!IsEmpty(expression))
                {
                    var varItem = outVarList[index].Name + " => " + expression;
                    item.PutAttachedData(varItem);
                    varItemList.Add(varItem);
                }
                ++index;
            }
            varOut.PutAttachedData(string.Join(",\n", varItemList));
        }

        public override void LeftPowerRailAction(PelreLin.DranoVel.Programming.Project.GraphObject.LD.LeftPowerRail leftPowerRail, LdSematicParser parser)
        {
            // GetTextPositionMap searches for this exact header text, so the two formats must stay
            // in step.
            stCode.Append(string.Format("\n// ##### NetworkIdx {0} #####\n", this.networkIdx));
        }

        /// <summary>
        /// Folds the whole parser stack into this rung's statements. No starting expression is
        /// given, so a statement with no conditions after it gets TRUE. Enumerating a Stack yields
        /// the last pushed statement first.
        /// </summary>
        public override void RightPowerRailAction(PelreLin.DranoVel.Programming.Project.GraphObject.LD.RightPowerRail rightPowerRail, LdSematicParser parser)
        {
            StringBuilder text = new StringBuilder();
            Stack<string> statements;
            Stack<string> expStack;
            GenSection(parser.GetStackCount(), null, parser.GetStackElementAt, out statements, out expStack);
            foreach (var stmt in statements)
            {
                text.Append(stmt);
            }
            stCode.Append(text.ToString());
        }

        /// <summary>
        /// Maps each translated object of the active networks to a line and column in stCode.
        /// Networks are visited last to first; inactive ones are skipped but still use up an index,
        /// so the index matches the list position written in the headers. Each pattern runs from a
        /// network's header to the end of the code. Adding the match start makes the found offsets
        /// absolute before they are converted.
        /// </summary>
        public Dictionary<LdObjectWithNet, TextPosition> GetTextPositionMap(List<LDNetwork> networks)
        {
            Match match = null;
            Dictionary<LdObjectWithNet, int> posMap = new Dictionary<LdObjectWithNet, int>();
            int first = 0;
            int last = stCode.Length;
            int networkIdx = networks.Count - 1;

            foreach (LDNetwork network in networks.AsEnumerable().Reverse())
            {
                if (!network.Active)
                {
                    networkIdx -= 1;
                    continue;
                }
                // The ' #####' after the index keeps 'NetworkIdx 1' from matching 'NetworkIdx 12'.
                string pattern = string.Format("// ##### NetworkIdx {0} #####(.|\\r|\\n)*", networkIdx);
                match = Regex.Match(stCode.ToString(first, last), pattern);
                foreach (var item in GetPosMap(network, networkIdx, stCode.ToString(match.Index, match.Length)))
                {
                    posMap.Add(item.Key, item.Value + match.Index);
                }
                networkIdx -= 1;
            }
            return ConvertPosMapToTextPositionMap(posMap);
        }

        /// <summary>
        /// Collects the objects of one link whose attached text can be searched for: each pin with
        /// data (EN:FALSE and ENO:FALSE aside), every coil and contact, and, for a function-block
        /// macro, its Block. The macro's text is copied onto that Block, so the block is found by
        /// its call text.
        /// </summary>
        private List<LdObjectWithNet> GetEvalutedItems(List<ILDObject> link, int networkIdx)
        {
            List<LdObjectWithNet> evalutedItems = new List<LdObjectWithNet>();

            foreach (var item in link)
            {
                if (item is InVariablesMarco)
                {
                    foreach (var varItem in (item as InVariablesMarco).VarList.Where(p => p.Expression.ToUpper() != "EN:FALSE" && p.GetAttachedData() != null))
                    {
                        evalutedItems.Add(new LdObjectWithNet(varItem, networkIdx));
                    }
                    continue;
                }

                if (item is OutVariablesMarco)
                {
                    foreach (var varItem in (item as OutVariablesMarco).VarList.Where(p => p.Expression.ToUpper() != "ENO:FALSE" && p.GetAttachedData() != null))
                    {
                        evalutedItems.Add(new LdObjectWithNet(varItem, networkIdx));
                    }
                    continue;
                }

                if ((item is Coil) || (item is Contact))
                {
                    evalutedItems.Add(new LdObjectWithNet(item, networkIdx));
                }
                else if (item is Macro && (item as Macro).Type == MacroType.fb)
                {
                    // This reference was stored by PouMacroAction through PutAttachedData2.
                    LdObjectWithNet implicitRefObj = item.GetAttachedData2() as LdObjectWithNet;
                    implicitRefObj.LdObject.PutAttachedData(item.GetAttachedData());
                    evalutedItems.Add(implicitRefObj);
                }
            }

            return evalutedItems;
        }

        /// <summary>
        /// Finds each object's text in one network's code and records its offset within
        /// evaluatedCode. Non-block objects are matched first in a copy where each match is masked,
        /// so two contacts on the same variable land on successive occurrences without shifting
        /// offsets. Blocks are then searched in the unmasked code, each pattern resuming after its
        /// own previous match, so identical calls map to successive occurrences.
        /// </summary>
        private Dictionary<LdObjectWithNet, int> GetPosMap(LDNetwork network, int networkIdx, string evaluatedCode)
        {
            string stringBeMatched = null;
            Match match = null;
            int offset = 0;
            string text = evaluatedCode;
            Dictionary<LdObjectWithNet, int> map = new Dictionary<LdObjectWithNet, int>();
            int lastIndex = 0;
            List<LdObjectWithNet> evalutedObjs = new List<LdObjectWithNet>();

            evalutedObjs.AddRange(GetEvalutedItems(network.RootLink, networkIdx));
            evalutedObjs.AddRange(GetEvalutedItems(network.OutLink, networkIdx));

            //先處理非功能方塊的部分
            StringBuilder mask = new StringBuilder();
            foreach (var item in evalutedObjs.Where(e => !(e.LdObject is Block)))
            {
                stringBeMatched = EscapeRegexKeyword(item.LdObject.GetAttachedData());
                match = Regex.Match(text, stringBeMatched);
                // The mask has the match's length, e.g. 'Q := A;\n' becomes '#######\n', so later
                // indexes in text still equal those in evaluatedCode.
                ConvertToMask(match.Value, ref mask);
                text = text.Substring(0, match.Index) + mask?.ToString() + text.Substring(match.Index + match.Length);
                map.Add(item, match.Index);
            }

            //後續處理功能方塊部分
            Dictionary<String, int> beMatchedKeywordMark = new Dictionary<string, int>();

            foreach (var item in evalutedObjs.Where(e => e.LdObject is Block))
            {
                stringBeMatched = EscapeRegexKeyword(item.LdObject.GetAttachedData());
                if (!beMatchedKeywordMark.ContainsKey(stringBeMatched))
                    offset = 0;
                else
                    offset = beMatchedKeywordMark[stringBeMatched];
                // offset is 0 for a pattern not seen before, otherwise the end of its previous
                // match.
                match = Regex.Match(evaluatedCode.Substring(offset, evaluatedCode.Length - offset), stringBeMatched);
                lastIndex = match.Index + match.Length;
                map.Add(item, offset + match.Index);
                if (!beMatchedKeywordMark.ContainsKey(stringBeMatched))
                    beMatchedKeywordMark.Add(stringBeMatched, lastIndex);
                else
                    beMatchedKeywordMark[stringBeMatched] = lastIndex;
            }
            return map;
        }

        /// <summary>
        /// Writes one '#' per character and keeps line breaks, so the result has the same length
        /// and layout as text.
        /// </summary>
        private void ConvertToMask(string text, ref StringBuilder result)
        {
            result.Clear();
            foreach (var c in text.ToCharArray())
            {
                if (c != '\n')
                {
                    result.Append("#");
                }
                else
                {
                    result.Append(c);
                }
            }
        }

        private Dictionary<LdObjectWithNet, TextPosition> ConvertPosMapToTextPositionMap(Dictionary<LdObjectWithNet, int> posMap)
        {
            Dictionary<LdObjectWithNet, TextPosition> map = new Dictionary<LdObjectWithNet, TextPosition>();
            string[] lines = stCode.ToString().Split(new char[] { '\n' });
            int lineIdx = 0;
            int lineTextSum = 0;
            int currentMinusStart = 0;
            int tempDoublePointIdx = 0;
            foreach (var item in posMap.OrderBy(p => p.Value))
            {
                int idx = item.Value - currentMinusStart;
                for (int i = lineIdx; i < lines.Count(); i++)
                {
                    string line = lines[i];
                    if (idx < line.Length)
                    {
                        tempDoublePointIdx = idx;
                        currentMinusStart = lineTextSum;
                        break;
                    }
                    idx -= line.Length + 1;
                    lineTextSum += line.Length + 1;
                    lineIdx++;
                }
                map.Add(item.Key, new TextPosition(lineIdx + 1, tempDoublePointIdx));
            }
            return map;
        }

        /// <summary>
        /// Turns attached text into a search pattern: the listed metacharacters are escaped and
        /// each {0} becomes '.*', which by default stops at a line break, so a template matches its
        /// filled-in line. E.g. 'Q := {0};\n' becomes '\bQ := .*;\n'. '???' is returned without
        /// boundaries, and text ending in a line break gets no end boundary.
        /// </summary>
        private string EscapeRegexKeyword(string input)
        {
            string text = input;
            text = text.Replace(".", "\\.").Replace("?", "\\?").Replace("(", "\\(").Replace(")", "\\)").Replace("+", "\\+").Replace("*", "\\*").Replace("^", "\\^").Replace("{0}", ".*");
            if (input == "???")
            {
                return text;
            }

            // A \b is only added at an end of the input that is a word character, since \b never
            // matches beside a non-word character such as '(' when its neighbour is also non-word.
            string startBoundary = Regex.IsMatch(input, "^\\w") ? "\\b" : "";
            string endBoundary = Regex.IsMatch(input, "\\w\\z") ? "\\b" : "";

            if (text.Last() == '\n')
            {
                return startBoundary + text;
            }
            else
            {
                return startBoundary + text + endBoundary;
            }
        }

        private static bool IsEn(string symbol)
        {
            return string.Equals(symbol, "EN", StringComparison.OrdinalIgnoreCase);
        }
        private static bool IsEno(string symbol)
        {
            return string.Equals(symbol, "ENO", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// '...' marks an unconnected pin.
        /// </summary>
        private static bool IsEmpty(string symbol)
        {
            return (symbol == "...");
        }

        /// <summary>
        /// Returns the part before the first ':', e.g. 'EN:FALSE' gives 'EN'; text with no colon,
        /// or with a colon at the start, is returned whole.
        /// </summary>
        private static string GetExpression(string text)
        {
            string temp = "";
            if (text.IndexOf(":") > 0)
            {
                temp = text.Substring(0, text.IndexOf(":"));
            }
            else
            {
                temp = text;
            }
            return temp;
        }

        /// <summary>
        /// Translates parallel branches: each of the ColumnCount columns covers RowCount
        /// consecutive stack elements and is folded by GenSection. The statement left open in a
        /// column gets '{0}' ahead of its conditions, so it stays tied to the power entering the
        /// branch. The result is the statements, a '$', then the OR of each column's leading
        /// expressions; with no statements, only the OR is attached.
        /// </summary>
        private void NormalMacroAction(ref Macro macro, LdSematicParser parser)
        {
            // 產生ST語法的引外區塊
            StringBuilder text = new StringBuilder();
            Stack<string> stmtStack = new Stack<string>();
            Stack<string> expStack = new Stack<string>();

            for (int i = 0; i < macro.ColumnCount; i++)
            {
                Stack<string> statements;
                Stack<string> expressions;
                int rowCount = macro.RowCount;
                // The lambda shifts indexes into column i's slice of the stack, and the power-temp
                // index runs from ColumnCount-1 down to 0 so each column gets its own variable.
                GenSection(macro.RowCount, "{0}", (int idx) => parser.GetStackElementAt(idx + i * rowCount), out statements, out expressions, macro.ColumnCount - (1 + i));

                foreach (string stmt in statements.Reverse())
                {
                    stmtStack.Push(stmt);
                }
                expStack.Push(string.Join(" AND ", expressions));
            }

            if (stmtStack.Count > 0)
            {
                text.Append(string.Join("", stmtStack));
                text.Append("$");
            }
            // Joining a Stack lists the last pushed item first, e.g. columns giving 'B AND A' and
            // then 'C' produce '( C OR B AND A )'.
            text.AppendFormat("( {0} )", string.Join(" OR ", expStack));
            macro.PutAttachedData(text.ToString());
        }

        /// <summary>
        /// Stores the incoming power once in a new __bTmpN BOOL and folds every column with that
        /// variable as its starting expression. The attached text is 'tmp := {0};' followed by the
        /// columns' statements. Only statements are kept, not the columns' leading expressions.
        /// With a ';' and no '$', GenSection treats the result as a plain statement.
        /// </summary>
        private void MpsMacroAction(ref Macro macro, LdSematicParser parser)
        {
            string tempVar = GetTempVariable();
            StringBuilder text = new StringBuilder();
            Stack<string> stmtStack = new Stack<string>();

            for (int i = 0; i < macro.ColumnCount; i++)
            {
                Stack<string> statements;
                Stack<string> expStack;
                int rowCount = macro.RowCount;
                GenSection(macro.RowCount, tempVar, (int idx) => parser.GetStackElementAt(idx + i * rowCount), out statements, out expStack);
                foreach (string stmt in statements.Reverse())
                {
                    stmtStack.Push(stmt);
                }
            }
            foreach (var stmt in stmtStack)
            {
                text.Append(stmt);
            }

            macro.PutAttachedData(string.Format("{0} := {{0}};\n{1}", tempVar, text.ToString()));
        }

        /// <summary>
        /// Emits the call for a block whose inputs (stack element 2) and outputs (element 0) are
        /// already attached. The callee is one of three: the function name (operator symbols mapped
        /// through comparisonFunctionDic), the method name (prefixed with the instance when its
        /// owner is not the body being translated), or the FB instance. E.g. FB1 with input 'IN :=
        /// {0}' and Q as box output gives 'FB1(\nIN := {0});\n$FB1.Q'.
        /// </summary>
        private void PouMacroAction(ref Macro macro, LdSematicParser parser)
        {
            StringBuilder text = new StringBuilder();
            Type.POU typePou = null;
            Block block = (parser.GetStackElementAt(1)) as Block;

            var blockInstanceName = block.InstanceName;
            var blockTypeName = block.TypeName;
            string typeName = null;

            var varIn = (parser.GetStackElementAt(2)) as InVariablesMarco;
            var varOut = (parser.GetStackElementAt(0)) as OutVariablesMarco;

            // 找出具適合的POU宣告(IEC)
            typePou = FindPou(blockTypeName, new LdObjectWithNet(block, GetCurrentNetworkIdx()));
            if (typePou == null)
            {
                //找不到Pou 暫時不產生程式碼
                return;
            }
            switch (typePou.PouType)
            {
                case PouType.FUNCTION:
                    typeName = blockTypeName;
                    if (comparisonFunctionDic.Keys.Contains(blockTypeName))
                    {
                        blockTypeName = comparisonFunctionDic[blockTypeName];
                        typeName = blockTypeName;
                    }
                    break;
                case PouType.METHOD:
                    {
                        Method method = (typePou as Method);
                        if (GetBodyOwner() == method.MethodOwner)
                        {
                            typeName = typePou.Name;
                        }
                        else
                        {
                            // typeName is still null here, and concatenating null adds nothing,
                            // which gives 'instance.method'.
                            typeName = typeName + blockInstanceName + "." + typePou.Name;
                        }
                    }
                    break;
                case PouType.FUNCTION_BLOCK:
                    typeName = blockInstanceName;
                    break;
                default:
                    throw new NotImplementedException();
            }

            // Doubled braces leave a literal {0} for the AppendFormat below. The arguments
            // inserted there are not parsed again, so their own {0} survives for GenSection.
            string format = string.Format("{0}(\n{{0}});\n", typeName);
            string varInString = varIn.GetAttachedData();
            string varOutString = varOut.GetAttachedData();
            List<string> varList = new List<string>();
            if (!string.IsNullOrEmpty(varInString))
            {
                varList.Add(varInString);
            }
            if (!string.IsNullOrEmpty(varOutString))
            {
                varList.Add(varOutString);
            }
            var varListString = string.Join(",\n", varList);

            text.AppendFormat(format, varListString);
            // The '$' makes GenSection split this into the call statement and the box output that
            // continues the rung.
            text.AppendFormat("${0}", boxOutputBoolExpression);
            macro.PutAttachedData(text.ToString());
            macro.PutAttachedData2(new LdObjectWithNet(block, GetCurrentNetworkIdx()));
        }

        /// <summary>
        /// Folds length stack elements, index 0 first. Text with ';' is a statement, split at '$'
        /// into the statement and its passed-on expression; anything else is an expression.
        /// Expressions after a statement are its conditions: when the next statement arrives, they
        /// are ANDed in index order into the previous statement's {0}. Expressions before the first
        /// statement stay on expStack for the caller. E.g. 'Q := {0};', 'A', '(NOT B)' give 'Q := A
        /// AND (NOT B);'.
        /// </summary>
        private void GenSection(int length, string expAtStartingPoint, Func<int, ILDObject> GetStackElementAt, out Stack<string> stmtStack, out Stack<string> expStack, int powerTempIdx = 0)
        {
            string data = null;
            bool isLvalueRvaluePattern = false;

            int expCount = 0;
            string exp = null;
            string stmt = null;

            stmtStack = new Stack<string>();
            expStack = new Stack<string>();

            for (int i = 0; i < length; i++)
            {
                if (GetStackElementAt(i).GetAttachedData() != null)
                {
                    data = GetStackElementAt(i).GetAttachedData();
                    isLvalueRvaluePattern = IsLvalueRvaluePattern(data);

                    if (IsStmt(data))
                    {
                        if (isLvalueRvaluePattern)
                        {
                            stmt = data.Substring(0, data.IndexOf('$'));
                            exp = data.Substring(data.IndexOf('$') + 1);
                        }
                        else
                        {
                            stmt = data;
                            exp = null;
                        }
                    }
                    else
                    {
                        stmt = null;
                        exp = data;
                    }

                    if (exp != null)
                    {
                        // The placeholder is replaced before pushing, because a stacked statement
                        // is later used as a format string and '{__bPowerTemp}' would make it
                        // throw.
                        expStack.Push(exp = UpdatePowerTempVariable(exp, powerTempIdx));
                        if (stmtStack.Count > 0)
                        {
                            // Counted only while a statement is open; earlier expressions are left
                            // for the caller.
                            expCount++;
                        }
                    }

                    if (stmt != null)
                    {
                        if (stmtStack.Count > 0)
                        {
                            List<string> exps = new List<string>();
                            // Popping and inserting at 0 restores index order.
                            while ((expCount--) > 0)
                            {
                                exps.Insert(0, expStack.Pop());
                            }
                            string s = stmtStack.Pop();
                            stmtStack.Push(string.Format(s, string.Join(" AND ", exps)));
                            expCount = 0;
                        }
                        stmtStack.Push(stmt = UpdatePowerTempVariable(stmt, powerTempIdx));
                    }

                    if (isLvalueRvaluePattern)
                    {
                        // An element split at '$' keeps only its statement part, which still holds
                        // {0}; this is the text GetPosMap later searches for.
                        GetStackElementAt(i).PutAttachedData(stmt);
                    }
                }
            }

            if (stmtStack.Count > 0)
            {
                List<string> exps = new List<string>();
                while ((expCount--) > 0)
                {
                    exps.Insert(0, expStack.Pop());
                }
                // The starting expression goes ahead of the conditions; when there is neither, the
                // last statement is conditioned on TRUE.
                if (expAtStartingPoint != null)
                {
                    exps.Insert(0, expAtStartingPoint);
                }
                if (exps.Count == 0)
                {
                    exps.Add("TRUE");
                }

                string s = stmtStack.Pop();
                stmtStack.Push(string.Format(s, string.Join(" AND ", exps)));
            }
        }

        /// <summary>
        /// Builds a trigger instance name from the variable and the shared counter, with dots
        /// turned into '_'. Any other modifier returns just the variable name with dots replaced.
        /// </summary>
        private string GetImplicitTrigInstance(EdgeModifierType edgeModifierType, string variableName)
        {
            string instanceName = variableName.Replace(".", "_");
            switch (edgeModifierType)
            {
                case EdgeModifierType.rising:
                    instanceName = string.Format("__R_TRIG_{0}_{1}", instanceName, tempVariableNum++);
                    break;
                case EdgeModifierType.falling:
                    instanceName = string.Format("__F_TRIG_{0}_{1}", instanceName, tempVariableNum++);
                    break;
            }

            return instanceName;
        }

        /// <summary>
        /// Allocates a __bTmpN BOOL temp numbered from the shared counter and announces it.
        /// </summary>
        private string GetTempVariable()
        {
            string implicitVariableName = string.Format("__bTmp{0}", tempVariableNum++);
            Variable variable = new Variable(
                    implicitVariableName,
                    bool_type,
                    VarScope.VAR_TEMP);

            if (AddImplicitInstance != null)
            {
                AddImplicitInstance(variable);
            }
            return implicitVariableName;
        }

        /// <summary>
        /// Returns the placeholder rather than a name; the variable is only named and declared when
        /// UpdatePowerTempVariable meets it inside GenSection.
        /// </summary>
        private string GetPowerRailTempVariable()
        {
            return POWER_TEMP_VAR_PATTERN;
        }

        /// <summary>
        /// Replaces each placeholder in input with __bPowerTemp plus idx, e.g. idx 2 gives
        /// '__bPowerTemp2'. The variable is announced only the first time that name is seen.
        /// </summary>
        private string UpdatePowerTempVariable(string input, int idx)
        {
            if (input.Contains(POWER_TEMP_VAR_PATTERN))
            {
                string powerTempVarName = string.Format("{0}{1}", POWER_TEMP_VAR_NAME, idx.ToString());
                if (!powerTempVariables.Contains(powerTempVarName))
                {
                    powerTempVariables.Add(powerTempVarName);
                    Variable variable = new Variable(
                        powerTempVarName,
                        bool_type,
                        VarScope.VAR_TEMP);

                    AddImplicitInstance?.Invoke(variable);
                }
                return input.Replace(POWER_TEMP_VAR_PATTERN, powerTempVarName);
            }
            return input;
        }

        private static bool IsStmt(string text)
        {
            // A ';' marks statement text.
            return text.Contains(";");
        }

        private static bool IsLvalueRvaluePattern(string text)
        {
            // A '$' marks text that holds a statement and the expression it passes on.
            return text.Contains("$");
        }

        private int GetCurrentNetworkIdx()
        {
            return this.networkIdx;
        }
        #endregion

        #region  property

        /// <summary>
        /// Index of the network being translated; it must be set before each network is walked, and
        /// it labels the header and the FindPou context.
        /// </summary>
        public int NetworkIdx
        {
            get { return networkIdx; }
            internal set { networkIdx = value; }
        }

        #endregion   property


        /// <summary>
        /// Returns everything generated since the last Reset.
        /// </summary>
        public string GetResultCode()
        {
            return stCode.ToString();
        }

        /// <summary>
        /// The counter restarts at 0 here, while boxOutputBoolExpression and NetworkIdx keep their
        /// values.
        /// </summary>
        public void Reset()
        {
            stCode.Clear();
            powerTempVariables.Clear();
            this.tempVariableNum = 0;
        }
    }
}
