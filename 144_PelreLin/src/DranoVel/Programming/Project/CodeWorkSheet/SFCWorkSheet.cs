/*
 * Holds the graphical elements of one SFC program body (steps, jump steps, transitions, action
 * blocks and others) in an observable collection. The editor, compiler, usage scanner, rename and
 * find-and-replace operations all work from that one list. Elements added or removed through the
 * collection get their PropertyChanged events hooked or unhooked, and both kinds of change become
 * ProjectModified notifications: the flag is true for collection changes and for name, connection,
 * reference, target and priority edits, and false for position and comment-content edits.
 * Compilation hands a snapshot of the elements to a PLCopen XML parser, and the scan methods match
 * step, transition and action names against variables the caller supplies. ReplaceAll rewrites
 * element texts first and then searches again with the replacement pattern to report what now
 * matches.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using IEditableObject = PelreLin.DranoVel.Programming.Utility.IEditableObject;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// 複數圖形化的代碼工作表
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(SFCWorkSheet))]
    public class SFCWorkSheet : ICodeWorkSheet, IXMLObject, IDisposable, IAddressUsageFunction, IFindReplace
    {
        /// <summary>
        /// The single store of the sheet's SFC elements. No member of this class reassigns it, so
        /// the CollectionChanged subscription made in the constructor stays attached for the
        /// object's lifetime, and CodeBody hands out this same instance typed as IEnumerable.
        /// </summary>
        private ObservableCollection<ISFCObject> codeBody = new ObservableCollection<ISFCObject>();

        /// <summary>
        /// Raised only through ModifiedInvoke. Collection changes and edits to the properties
        /// listed in Item_PropertyChanged pass true; position changes and comment text edits pass
        /// false.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;
        /// <summary>
        /// 編程語言
        /// </summary>
        public ProgrammingLanguage CodeLanguage
        {
            get { return codeLanguage; }
        }
        /// <summary>
        /// Fixed to SFC, since no member of this class changes it; it is handed to the PLCopen
        /// parser as the sheet's language.
        /// </summary>
        private ProgrammingLanguage codeLanguage = ProgrammingLanguage.SFC;

        /// <summary>
        /// 數據來源
        /// </summary>
        public object DataSource { get; set; }        
        /// <summary>
        /// 代碼本體The main body of the code
        /// </summary>
        public IEnumerable<ISFCObject> CodeBody
        {
            get 
            {
                // Returns the live collection rather than a copy, so a caller that enumerates it
                // while AddSfcObject or RemoveObject runs gets the usual collection-modified
                // exception.
                return codeBody;
            }
        }

        /// <summary>
        /// Written only by SetFbInstanceFlag.
        /// </summary>
        private bool IsFbInstance = false;

        /// <summary>
        /// ScanUsingInfoEvent unboxes this as a Guid, so it must hold a boxed Guid before usage
        /// scanning runs.
        /// </summary>
        public object GlobalId
        {
            get;
            set;
        }

        /// <summary>
        /// Passed to the PLCopen parser, and used as the display name for usage locations when the
        /// event sender supplies no name.
        /// </summary>
        public string POUName{get;set;}

        public object GraphicCanvasData { get; private set; }

        /// <summary>
        /// Constructor of class SFCWorkSheet.
        /// </summary>
        public SFCWorkSheet()
        {
            // Subscribing here means every later Add or Remove on codeBody attaches or detaches
            // the element's property listener and raises ProjectModified.
            codeBody.CollectionChanged += CodeBody_CollectionChanged;
        }

        /// <summary>
        /// Drops every subscriber at once, including ones added by other objects; later changes
        /// still run ModifiedInvoke, but no handler is left to receive them.
        /// </summary>
        public void CleanProjectModifiedEvent()
        {
            ProjectModified = null;
        }

        /// <summary>
        /// Elements already present, as judged by Contains and the element's own equality, are
        /// skipped, so adding the same element twice neither duplicates it nor raises a second
        /// modification event.
        /// </summary>
        public void AddSfcObject(ISFCObject sfcObejcet)
        {
            if (!codeBody.Contains(sfcObejcet))
            {
                codeBody.Add(sfcObejcet);
            }
        }

        /// <summary>
        /// Removing an element that is not in the sheet is ignored and raises no event; a real
        /// removal detaches the PropertyChanged handler through CodeBody_CollectionChanged.
        /// </summary>
        public void RemoveObject(ISFCObject sfcObject)
        {
            if (codeBody.Contains(sfcObject))
            {
                codeBody.Remove(sfcObject);
            }
        }

        /// <summary>
        /// Each entry of items is cast to IEditableObject by the foreach. Its Name is then passed
        /// to RemoveActionByName on every ActionBlock in the sheet, so each block is asked to drop
        /// that name.
        /// </summary>
        public void RemoveActionItem(System.Collections.IList items)
        {
            foreach (IEditableObject item in items)
            {
                // The ActionBlock query is rebuilt for each item and evaluated lazily; a sheet
                // without action blocks turns the loop into a no-op.
                var actionBlocks = codeBody.Where(obj => obj is ActionBlock).Cast<ActionBlock>();
                if (actionBlocks.Any())
                {
                    foreach (ActionBlock actionBlock in actionBlocks)
                    {
                        actionBlock.RemoveActionByName(item.Name);
                    }
                }
            }
        }

        /// <summary>
        /// For each removed transition definition, every transition element whose condition
        /// Reference equals that Name has its Reference set to null. The comparison is ordinal and
        /// case-sensitive, and the element itself stays in the sheet.
        /// </summary>
        public void RemoveTransitionItem(System.Collections.IList items)
        {
            foreach (IEditableObject item in items)
            {
                var actionBlocks = codeBody
                    .Where(obj => obj is TransitionGraphObject)
                    .Cast<TransitionGraphObject>()
                    .Where(obj => obj.Condition != null)
                    .Where(obj => item.Name.Equals(obj.Condition.Reference));
                if (actionBlocks.Any())
                {
                    foreach (TransitionGraphObject transitionObject in actionBlocks)
                    {
                        // Setting Reference changes only the element, not codeBody, so the lazy
                        // query being enumerated stays valid. If the element raises
                        // PropertyChanged for Reference, a modification with flag true follows.
                        transitionObject.Condition.Reference = null;
                    }
                }
            }
        }

        #region IEditTypedXmlObject

        /// <summary>
        /// Returns null on success, after the parse result has been written into source, and the
        /// parser's error list otherwise, so callers must treat null rather than an empty list as
        /// success.
        /// </summary>
        public IEnumerable<ErrorMessage> PreCheckCompileXml(XElement source)
        {
            // ToArray takes a snapshot, so the parser works on the elements present at this moment
            // even if the collection changes afterwards.
            var parser = new Project.BaseProject.ParserToPLCOpenXml(this.codeBody.ToArray(), this.codeLanguage, this.POUName);

            parser.StartParser();

            if (parser.IsParserSuccess())
            {
                parser.GetParserResult(source);

                return null;
            }
            else
            {
                return parser.GetErrorMessage();
            }
        }
        /// <summary>
        /// Runs the same parse as PreCheckCompileXml but reads and discards the errors. On failure
        /// source is never handed to the parser, and the caller gets no signal.
        /// </summary>
        public void AppendCompileXml(XElement source)
        {
            var parser = new Project.BaseProject.ParserToPLCOpenXml(this.codeBody.ToArray(), this.codeLanguage, this.POUName);

            parser.StartParser();

            if (parser.IsParserSuccess())
            {
                parser.GetParserResult(source);
            }
            else
            {
                var res = parser.GetErrorMessage();
            }
        }

        /// <summary>
        /// Each element appends its own XML to source, in collection order, so the order in which
        /// elements were added decides the order of their output.
        /// </summary>
        public void AppendXml(XElement source)
        {
            foreach (var item in codeBody)
            {
                item.AppendXml(source);
            }
        }

        public void ParseXml(XElement source)
        {
            //do nothing
        }

        /// <summary>
        /// 深度複製 
        /// </summary>
        /// <returns></returns>
        public ICodeWorkSheet DeepCopy()
        {
            // Any copy path that reaches an SFC sheet receives this exception instead of a copy.
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Reports one read usage for each transition element, all under the sheet's GlobalId. A
        /// sheet with no transitions adds nothing to args, not even an empty list.
        /// </summary>
        public void ScanUsingInfoEvent(object sender, ScanUsageEventArgs args)
        {
            IEnumerable<ISFCObject> transitionLists = CodeBody.Where(item => (item is TransitionGraphObject));
            // The sender's name labels the locations; a sender that is not IBaseInfo, or has an
            // empty name, falls back to POUName.
            string name = (sender as IBaseInfo)?.Name;
            if (string.IsNullOrEmpty(name))
            {
                name = POUName;
            }

            if (transitionLists.Any())
            {
                List<AddressUsingInfo> usingList = new List<AddressUsingInfo>();
                // One AddressUsingInfo is built per transition, even when two transitions refer to
                // the same condition.
                foreach (ISFCObject obj in transitionLists)
                {
                    var tansitionObj = obj as TransitionGraphObject;
                    AddressUsingInfo usingInfo = new AddressUsingInfo();
                    // The unboxing fails unless GlobalId holds a Guid; the same GlobalId becomes
                    // the owner of the ProgramLocation below.
                    usingInfo.ParentGuid = (Guid)GlobalId;
                    usingInfo.UsingItemGuid = tansitionObj.GlobalId;
                    // The key is the same resource name that find results use to label
                    // transitions.
                    usingInfo.UsingObjectKey = "PRG_Transitions";// PRG_Transitions
                    // A transition with no condition, or with a null Reference, still produces a
                    // usage, with an empty RangeList. Otherwise the single range is the reference
                    // after NormalizeIspAddress.
                    usingInfo.RangeList =
                        tansitionObj.Condition?.Reference != null
                            ? new List<string>() { NormalizeUtility.NormalizeIspAddress(tansitionObj.Condition?.Reference) }
                            : new List<string>();
                    usingInfo.Category = UsageCategory.Read;

                    // The location has the same shape as find results: the sheet's GlobalId, an
                    // empty string, -1 and the transition's own GlobalId, so the location points
                    // back to that element.
                    ProgramLocation location = new ProgramLocation(GlobalId, string.Empty, -1, usingInfo.UsingItemGuid);
                    // The display text is "name, position"; for example, a sender named Main and a
                    // transition whose GraphPosition prints as (2,3) give "Main, (2,3)".
                    location.DisplayString = string.Format("{0}, {1}", name, tansitionObj?.GraphPosition.ToString());
                    location.SourceName = name;
                    usingInfo.Location = location;

                    usingList.Add(usingInfo);
                }

                // add done 
                args.AddNewUsageList((Guid)GlobalId, usingList);
            }
        }

        /// <summary>
        /// 掃描使用中的步驟
        /// </summary>
        public IDictionary<string, List<Step>> ScanUsingStepName()
        {
            // Groups Step elements by exact Name so callers can spot duplicates: two steps named
            // S1 and one named S2 give {S1: [both], S2: [one]}. Steps with a null or empty name
            // are left out, and an empty sheet gives an empty dictionary.
            IEnumerable<ISFCObject> steps = CodeBody.Where(item => item is Step);
            Dictionary<string, List<Step>> nameStepDict = new Dictionary<string, List<Step>>();

            if (steps.Any())
            {
                foreach (ISFCObject item in steps)
                {
                    string name = string.Empty;
                    if (item is Step)
                    {
                        name = (item as Step).Name;
                    }
                    
                    if(!string.IsNullOrEmpty(name))
                    {
                        // Keys use the dictionary's default ordinal comparer, so S1 and s1 land in
                        // separate groups.
                        if (nameStepDict.ContainsKey(name))
                        {
                            nameStepDict[name].Add(item as Step);
                        }
                        else
                        {
                            var steplist = new List<Step>();
                            steplist.Add(item as Step);
                            nameStepDict.Add(name, steplist);
                        }
                    }
                }
            }

            return nameStepDict;
        }

        /// <summary>
        /// 掃描Step的變數名稱
        /// </summary>
        public IEnumerable<Variable> ScanStepNameUsingVariable(Func<string, Variable> getvariablebyname)
        {
            // Collects the distinct STEP-typed variables named by steps and by jump-step targets.
            // The callback resolves each name, and only results whose type is a DerivedType called
            // STEP (ignoring case) are kept.
            IEnumerable<ISFCObject> steps = CodeBody.Where(item => item is Step || item is JumpStep);
            Dictionary<string, Variable> base_dict = new Dictionary<string, Variable>();

            if (steps.Any())
            {
                foreach (ISFCObject item in steps)
                {
                    string name = string.Empty;
                    if (item is Step)
                    {
                        name = (item as Step).Name;
                    }
                    else if(item is JumpStep)
                    {
                        // A jump step counts by its target name, so a jump to an existing step
                        // resolves to the same variable as that step.
                        name = (item as JumpStep).TargetName;
                    }

                    if (!string.IsNullOrEmpty(name))
                    {
                        // Keys are upper-cased, so Step1 and STEP1 cause one lookup and yield one
                        // variable; the callback also receives the upper-cased name.
                        if (!base_dict.ContainsKey(name.ToUpper()))
                        {
                            var producerType = "STEP";
                            var variable = this.FindUsingVariableByType(name.ToUpper(), producerType, getvariablebyname);
                            // A name that resolves to nothing, or to another type, is not
                            // recorded, so a later element with the same name makes the callback
                            // run again.
                            if (variable != null)
                            {
                                base_dict.Add(name.ToUpper(), variable);
                            }
                        }
                    }
                }
            }

            return base_dict.Values;
        }

        /// <summary>
        /// 掃描Transition的變數名稱
        /// </summary>
        public IEnumerable<Variable> ScanTransitionNameUsingVariable(IEnumerable<Variable> transitionList)
        {
            // Condition references that are non-null and non-empty. The query is deferred, so each
            // Contains call below walks CodeBody again.
            IEnumerable<string> transitionNames = CodeBody
                .Where(item => item is TransitionGraphObject)
                .Where(item => (item as TransitionGraphObject).Condition != null)
                .Where(item => !string.IsNullOrEmpty((item as TransitionGraphObject).Condition.Reference))
                .Select(item => (item as TransitionGraphObject).Condition.Reference);
            Dictionary<string, Variable> base_dict = new Dictionary<string, Variable>();

            // Keeps the variables of transitionList whose Name exactly matches (ordinal,
            // case-sensitive) some condition reference. Each name gives one entry, taken from the
            // first variable with that name; if either side is empty, the result is empty.
            if (transitionNames.Any() && transitionList.Any())
            {
                foreach (Variable variable in transitionList)
                {
                    if (transitionNames.Contains(variable.Name))
                    {
                        if (!base_dict.ContainsKey(variable.Name))
                        {
                            base_dict.Add(variable.Name, variable);
                        }
                    }
                }
            }

            return base_dict.Values;
        }

        /// <summary>
        /// 掃描Action的變數名稱
        /// </summary>
        public IEnumerable<Variable> ScanActionNameUsingVariable(IEnumerable<Variable> actionList)
        {
            // Works like ScanTransitionNameUsingVariable, except that the names come from every
            // child of every ActionBlock through GetAllChildsName. A variable is kept when its
            // Name is in that list, with one entry per name.
            IEnumerable<ISFCObject> actionSfcObjects = CodeBody.Where(item => item is ActionBlock);
            Dictionary<string, Variable> base_dict = new Dictionary<string, Variable>();

            if (actionSfcObjects.Any() && actionList.Any())
            {
                List<string> actionNames = new List<string>();
                foreach (var actionSfcObject in actionSfcObjects)
                {
                    actionNames.AddRange((actionSfcObject as ActionBlock).GetAllChildsName());
                }

                // Distinct only shortens the list searched below; repeated names in actionList are
                // dropped by the dictionary check.
                actionNames = actionNames.Distinct().ToList();
                
                foreach (Variable variable in actionList)
                {
                    if (actionNames.Contains(variable.Name))
                    {
                        if (!base_dict.ContainsKey(variable.Name))
                        {
                            base_dict.Add(variable.Name, variable);
                        }
                    }
                }
            }

            return base_dict.Values;
        }

        /// <summary>
        /// Calls the lookup once and accepts the result only when its DataType is a DerivedType
        /// whose Name equals findTypeName ignoring case. For example, a derived type named "Step"
        /// matches "STEP", while a base type or a null type name returns null.
        /// </summary>
        private Variable FindUsingVariableByType(string name, string findTypeName, Func<string, Variable> trygetvariablebyname)
        {
            Variable usingVariable = trygetvariablebyname(name);

            if (usingVariable != null)
            {
                if (usingVariable.DataType is DerivedType)
                {
                    bool match = (usingVariable.DataType as DerivedType).Name?.Equals(findTypeName, StringComparison.OrdinalIgnoreCase) ?? false;

                    if (match)
                    {
                        return usingVariable;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only Add and Remove change handler wiring, and other actions change no subscriptions.
        /// Every action ends in ModifiedInvoke(true).
        /// </summary>
        private void CodeBody_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    // Only BaseGraphObject elements are watched for property changes; other
                    // ISFCObject kinds still count through the collection event itself.
                    if (item is Project.GraphObject.BaseGraphObject)
                    {
                        (item as Project.GraphObject.BaseGraphObject).PropertyChanged += Item_PropertyChanged;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is Project.GraphObject.BaseGraphObject)
                    {
                        (item as Project.GraphObject.BaseGraphObject).PropertyChanged -= Item_PropertyChanged;
                    }
                }
            }

            ModifiedInvoke(true);
        }

        /// <summary>
        /// The property name decides the flag. Name, ConnectionIn, ConnectionInList, Reference,
        /// TargetName and Priority raise true; GraphPosition raises false; Content raises false
        /// only when the sender is a Comment; any other property raises nothing.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name" || e.PropertyName == "ConnectionIn" || e.PropertyName == "ConnectionInList" || e.PropertyName == "Reference" || e.PropertyName == "TargetName" || e.PropertyName == "Priority")
            {
                ModifiedInvoke(true);
            }
            else if (e.PropertyName == "GraphPosition")
            {
                ModifiedInvoke(false);
            }
            else if(sender is Project.GraphObject.Common.Comment && e.PropertyName == "Content")
            {
                ModifiedInvoke(false);
            }
        }

        /// <summary>
        /// The null-conditional invoke tolerates having no subscribers, as after
        /// CleanProjectModifiedEvent.
        /// </summary>
        private void ModifiedInvoke(bool state)
        {
            ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(state));
        }

        /// <summary>
        /// Decides whether a transition's condition refers to oldName. A missing condition, or a
        /// reference that parses into zero layers, gives false; otherwise only the BaseName of the
        /// first parsed layer is compared, ignoring case.
        /// </summary>
        private bool FindEqual(TransitionGraphObject o, string oldName)
        {
            if (o.Condition == null) return false;
            // A new parser is created for each transition checked.
            VarTokenParser mVarTokenParserInTransitionSheet = new VarTokenParser();
            LayerVarTokenInfo tokenInfo = mVarTokenParserInTransitionSheet.GetLayerVariableInfo(o.Condition.Reference);

            if (tokenInfo.LayerCount == 0) return false;

            if (tokenInfo.LayerVariables[0].BaseName.EqualsIgnoreCase(oldName)) return true;

            return false;
        }

        /// <summary>
        /// Renames references in place. A transition matches through FindEqual, a step when its
        /// whole Name equals oldName ignoring case, and a jump step when its whole TargetName does.
        /// The else-if chain checks each element in at most one branch.
        /// </summary>
        public void UpdateVariableName(BaseType dataType, string oldName, string newName)
        {
            foreach (var obj in CodeBody)
            {
                // Each assignment below goes through the element's setter, which
                // Item_PropertyChanged turns into a modification with flag true when the element
                // raises PropertyChanged for that name.
                if (obj is TransitionGraphObject && this.FindEqual(obj as TransitionGraphObject, oldName))
                {
                    (obj as TransitionGraphObject).Condition.Reference = this.replaceVariableName((obj as TransitionGraphObject).Condition.Reference, oldName, newName);
                }
                else if(obj is Step && (obj as Step).Name.EqualsIgnoreCase(oldName))
                {
                    (obj as Step).Name = this.replaceVariableName((obj as Step).Name, oldName, newName);
                }
                else if(obj is JumpStep && (obj as JumpStep).TargetName.EqualsIgnoreCase(oldName))
                {
                    (obj as JumpStep).TargetName = this.replaceVariableName((obj as JumpStep).TargetName, oldName, newName);
                }
            }
        }
        
        /// <summary>
        /// Called only by UpdateVariableName, with the text of an element that has already matched
        /// oldName.
        /// </summary>
        private string replaceVariableName(string sourceText, string oldName, string newName)
        {
            string[] oldVariableNameSplits = sourceText.Split(StringMatch.SingleVariableSplitChars);

            for (int i = 0; i < oldVariableNameSplits.Length; i++)
            {
                if (oldVariableNameSplits[i] == oldName)
                {
                    oldVariableNameSplits[i] = newName;
                    break;
                }
            }

            string[] newVariableNameSplits = sourceText.Split(oldVariableNameSplits, StringSplitOptions.None);

            // The result replaces the first case-insensitive occurrence of oldName as a substring.
            // For example, with sourceText "motor.Speed", oldName "Motor" and newName "Pump",
            // IndexOf returns 0, Remove drops five characters and Insert gives "Pump.Speed"; if
            // oldName is absent, sourceText comes back unchanged.
            string result = sourceText;
            int index = result.IndexOf(oldName, StringComparison.OrdinalIgnoreCase);
            if (index != -1)
            {
                result = result.Remove(index, oldName.Length).Insert(index, newName);
            }

            return result;
        }

        public void SetFbInstanceFlag(bool isFbInstance)
        {
            this.IsFbInstance = isFbInstance;
        }

        #region Search and Replace

        /// <summary>
        /// Find All
        /// </summary>
        /// <param name="info">Find and replace settings</param>
        /// <returns>A collection of found items</returns>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            // A null info, an empty find text, an empty sheet or the Reference look-at mode all
            // give an empty list. Otherwise FindAllinCodeBody yields at most one hit per element,
            // and a hit is kept only when HasMatchLookAt accepts its TargetContent.
            List<ProgrammingFindResultInfo> findList = new List<ProgrammingFindResultInfo>();

            if (string.IsNullOrEmpty(info?.FindEditorValue)) return findList;
                        
            if (this.CodeBody?.Any() == true)
            {
                // The regex comes from the find settings in info; the same helper, with extra
                // arguments, builds the replacement pattern in ReplaceAll.
                var searchItem = StringMatch.GetRegEx(info);
                // The label is the device name, a space and the data source's display name; for
                // example, device "PLC1" and a source shown as "Main" give "PLC1 Main".
                string displayName = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(this.DataSource);
                var viewManagerType = DataSourceUtility.GetDataSourceProgrammingViewManagerType(this.DataSource);
                var locationSourceName = DataSourceUtility.GetProgrammingLocationSourceName(this.DataSource);
                var locationMemberName = DataSourceUtility.GetProgrammingLocationMemberName(this.DataSource);
                
                if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Reference) return findList;

                IEnumerable<ProgrammingFindResultInfo> result = this.FindAllinCodeBody(displayName, searchItem, viewManagerType);
                foreach (ProgrammingFindResultInfo resultInfo in result)
                {
                    if (FindReplaceUtils.HasMatchLookAt(info, resultInfo.TargetContent))
                    {
                        findList.Add(resultInfo);
                    }
                }
            }

            return findList;
        }

        /// <summary>
        /// Gathers FindAll results from every transition whose body is an STWorkSheet, keeping only
        /// the ProgrammingFindResultInfo items; transitions with other sheet kinds are skipped.
        /// </summary>
        private IEnumerable<ProgrammingFindResultInfo> FindAllinTransitionManager(IFindReplaceInfo info, TransitionManager manager, string displayName, ProgrammingViewManagerType viewManagerType)
        {
            List<ProgrammingFindResultInfo> findList = new List<ProgrammingFindResultInfo>();
            foreach (Transition transition in manager.TransitionList)
            {
                if (transition.CodeWorkSheet is STWorkSheet)
                {
                    findList.AddRange((transition.CodeWorkSheet as STWorkSheet)?.FindAll(info)?.OfType<ProgrammingFindResultInfo>());
                }
            }

            return findList;
        }
        
        private IEnumerable<ProgrammingFindResultInfo> FindAllinActionManager(ActionManager manger, string displayName, ProgrammingViewManagerType viewManagerType)
        {
            List<ProgrammingFindResultInfo> findList = new List<ProgrammingFindResultInfo>();

            return findList;
        }
        
        /// <summary>
        /// CodeBody Find All
        /// </summary>
        /// <param name="displayName">Display name</param>
        /// <param name="searchItem">Regex</param>
        /// <param name="viewManagerType">ProgrammingViewManagerType</param>
        /// <returns>List of ProgrammingFindResultInfo</returns>
        private IEnumerable<ProgrammingFindResultInfo> FindAllinCodeBody(string displayName, Regex searchItem, ProgrammingViewManagerType viewManagerType)
        {
            // Returns at most one result per element, in collection order; an empty sheet gives an
            // empty list.
            List<ProgrammingFindResultInfo> findList = new List<ProgrammingFindResultInfo>();

            if (this.CodeBody?.Any() == true)
            {
                ProgrammingFindResultInfo resultInfo;
                foreach (var value in this.CodeBody)
                {
                    if (TryGetProgrammingFindResultInfo(value, displayName, searchItem, viewManagerType, out resultInfo))
                    {
                        findList.Add(resultInfo);
                    }
                }
            }

            return findList;
        }

        /// <summary>
        /// Builds a find result for steps by Name, for action blocks by each action item's
        /// Reference, for transitions by condition Reference and for jump steps by TargetName.
        /// Other element kinds, null texts and non-matching texts give false.
        /// </summary>
        private bool TryGetProgrammingFindResultInfo(ISFCObject sfcObject, string displayName, Regex searchItem, ProgrammingViewManagerType viewManagerType, out ProgrammingFindResultInfo findResultInfo)
        {
            // The out value starts as null, so any path without a match returns false with a null
            // result.
            findResultInfo = null;
            
            //只反應在編輯介面上可見的
            if (sfcObject is Step)
            {
                if((sfcObject as Step).Name != null
                    && searchItem.IsMatch((sfcObject as Step).Name))
                {
                    findResultInfo = new ProgrammingFindResultInfo(displayName, (sfcObject as Step).Name, null, null);
                    // BlockName is the localized label of the element kind, and it is repeated
                    // inside TargetPosition.
                    findResultInfo.BlockName = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_Step");

                    // DataSource is read as a POU here, so it must be one whenever an element
                    // matches. The location's owner is the POU's GlobalId, and its target is the
                    // matched element's GlobalId.
                    var programLocation = new PelreLin.DranoVel.Programming.Utility.Debug.ProgramLocation(
                        (this.DataSource as PelreLin.DranoVel.Programming.Project.Type.POU).GlobalId,
                        string.Empty,
                        -1,
                        sfcObject.GlobalId);
                    findResultInfo.ProgrammingViewManagerType = viewManagerType;
                    findResultInfo.ProgramLocation = programLocation;
                    findResultInfo.ProgramLocation.SourceName = (this.DataSource as PelreLin.DranoVel.Programming.Project.Type.POU).Name;
                    // TargetPosition reads "displayName, the localized PRG_DisplayForElement text,
                    // (BlockName), GraphPosition", separated by spaces.
                    findResultInfo.TargetPosition = displayName + " " + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + findResultInfo.BlockName + ") " + (sfcObject as Step).GraphPosition.ToString();
                }
            }
            else if (sfcObject is ActionBlock)
            {
                if ((sfcObject as ActionBlock).ActionItems != null)
                {
                    // Each matching action item overwrites findResultInfo, so when several items
                    // in one block match, the result describes the last of them.
                    foreach (var actionItem in (sfcObject as ActionBlock).ActionItems)
                    {
                        if (actionItem.Reference != null
                        && searchItem.IsMatch(actionItem.Reference))
                        {
                            findResultInfo = new ProgrammingFindResultInfo(displayName, actionItem.Reference, null, null);
                            findResultInfo.BlockName = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_Actions");

                            // Here the location targets the action item's GlobalId rather than the
                            // block's.
                            var programLocation = new PelreLin.DranoVel.Programming.Utility.Debug.ProgramLocation(
                                (this.DataSource as PelreLin.DranoVel.Programming.Project.Type.POU).GlobalId,
                                string.Empty,
                                -1,
                                actionItem.GlobalId);
                            findResultInfo.ProgrammingViewManagerType = viewManagerType;
                            findResultInfo.ProgramLocation = programLocation;
                            findResultInfo.TargetPosition = displayName + " " + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + findResultInfo.BlockName + ") " + (sfcObject as PelreLin.DranoVel.Programming.Project.GraphObject.Common.ActionBlock).GraphPosition.ToString();
                        }
                    }
                }
            }
            else if (sfcObject is TransitionGraphObject)
            {
                // Condition may be null, as the other scans in this class also allow.
                if ((sfcObject as TransitionGraphObject).Condition?.Reference != null
                 && searchItem.IsMatch((sfcObject as TransitionGraphObject).Condition.Reference))
                {
                    findResultInfo = new ProgrammingFindResultInfo(displayName, (sfcObject as TransitionGraphObject).Condition.Reference, null, null);
                    findResultInfo.BlockName = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_Transitions");

                    var programLocation = new PelreLin.DranoVel.Programming.Utility.Debug.ProgramLocation(
                        (this.DataSource as PelreLin.DranoVel.Programming.Project.Type.POU).GlobalId,
                        string.Empty,
                        -1,
                        sfcObject.GlobalId);
                    findResultInfo.ProgrammingViewManagerType = viewManagerType;
                    findResultInfo.ProgramLocation = programLocation;
                    findResultInfo.ProgramLocation.SourceName = (this.DataSource as PelreLin.DranoVel.Programming.Project.Type.POU).Name;
                    findResultInfo.TargetPosition = displayName + " " + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + findResultInfo.BlockName + ") " + (sfcObject as TransitionGraphObject).GraphPosition.ToString();
                }
            }
            else if (sfcObject is JumpStep)
            {
                // Jump steps match on their target name, so a search for a step name also finds
                // the jumps that lead to it.
                if ((sfcObject as JumpStep).TargetName != null
                 && searchItem.IsMatch((sfcObject as JumpStep).TargetName))
                {
                    findResultInfo = new ProgrammingFindResultInfo(displayName, (sfcObject as JumpStep).TargetName, null, null);
                    findResultInfo.BlockName = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_Jump");

                    var programLocation = new PelreLin.DranoVel.Programming.Utility.Debug.ProgramLocation(
                        (this.DataSource as PelreLin.DranoVel.Programming.Project.Type.POU).GlobalId,
                        string.Empty,
                        -1,
                        sfcObject.GlobalId);
                    findResultInfo.ProgrammingViewManagerType = viewManagerType;
                    findResultInfo.ProgramLocation = programLocation;
                    findResultInfo.ProgramLocation.SourceName = (this.DataSource as PelreLin.DranoVel.Programming.Project.Type.POU).Name;
                    findResultInfo.TargetPosition = displayName + " " + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + findResultInfo.BlockName + ") " + (sfcObject as JumpStep).GraphPosition.ToString();
                }
            }
            else
            {
                //Do nothing
            }

            // Success is judged only by whether a result was built.
            return findResultInfo != null;
        }

        /// <summary>
        /// Find Next
        /// </summary>
        /// <param name="info">Find and replace settings</param>
        /// <returns>Always false</returns>
        public bool FindNext(IFindReplaceInfo info)
        {
            return false;
        }

        /// <summary>
        /// Replace
        /// </summary>
        /// <param name="info">Find and replace settings</param>
        /// <returns>Always false</returns>
        public bool Replace(IFindReplaceInfo info)
        {
            return false;
        }

        /// <summary>
        /// Replace All
        /// </summary>
        /// <param name="info">Find and replace settings</param>
        /// <returns>A collection of replaced items</returns>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // Batch mode is on when info lists at least one batch register pair; in that mode,
            // empty find and replace texts are allowed.
            bool batchReplace = (info?.BatchRegisterPairs?.Any() == true);

            List<ProgrammingFindResultInfo> replacedList = new List<ProgrammingFindResultInfo>();
            //批次替換邏輯時，前台可可能不輸入任何資訊即觸發替換
            if(!(batchReplace))
            {
                // Outside batch mode both texts must be non-empty. A null info also returns here,
                // so info is non-null from this point on.
                if (string.IsNullOrEmpty(info?.FindEditorValue) || string.IsNullOrEmpty(info?.ReplaceEditorValue))
                {
                    return replacedList;
                }
            }
            
            if (this.CodeBody?.Any() == true)
            {
                string displayName = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(this.DataSource);
                var viewManagerType = DataSourceUtility.GetDataSourceProgrammingViewManagerType(this.DataSource);
                var locationSourceName = DataSourceUtility.GetProgrammingLocationSourceName(this.DataSource);
                var locationMemberName = DataSourceUtility.GetProgrammingLocationMemberName(this.DataSource);

                // The Reference look-at mode gives an empty list without touching any element.
                if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Reference) return replacedList;

                // searchItem selects the text to rewrite; replaceItem is built to match the
                // rewritten text, so the later search finds elements in their new form.
                var searchItem = batchReplace ? StringMatch.GetBatchRegEx(info, true, false) : StringMatch.GetRegEx(info);
                Regex replaceItem = batchReplace ? StringMatch.GetBatchRegEx(info, true, true) : StringMatch.GetRegEx(info, true, info.ReplaceEditorValue);

                // The sheet is searched again only if at least one element changed. The report
                // then holds every element whose text matches replaceItem and passes
                // HasMatchLookAt, which can include elements that already matched before this call
                // and were not changed.
                if (this.ReplaceAllinCodeBody(searchItem, info))
                {
                    //Set the collection of replaced items
                    IEnumerable<ProgrammingFindResultInfo> result = this.FindAllinCodeBody(displayName, replaceItem, viewManagerType);

                    foreach (ProgrammingFindResultInfo resultInfo in result)
                    {
                        if (FindReplaceUtils.HasMatchLookAt(info, resultInfo.TargetContent))
                        {
                            replacedList.Add(resultInfo);
                        }
                    }
                }
            }

            return replacedList;
        }

        /// <summary>
        /// Walks the elements once and rewrites the same four texts that
        /// TryGetProgrammingFindResultInfo searches; returns true if any text changed.
        /// </summary>
        private bool ReplaceAllinCodeBody(Regex searchItem, IFindReplaceInfo info)
        {
            bool batchReplace = (info?.BatchRegisterPairs?.Any() == true);
            // Used only outside batch mode; in batch mode, GetBatchReplaceNewExpression computes
            // each new text from info.
            string newExpression = info.ReplaceEditorValue;
            bool replaced = false;

            if (this.CodeBody?.Any() == true)
            {
                string name;
                string newName;

                foreach (var value in this.CodeBody)
                {
                    if (value is Step)
                    {
                        name = (value as Step)?.Name;
                        if (!string.IsNullOrEmpty(name) && searchItem.IsMatch(name))
                        {
                            if(batchReplace)
                            {
                                newName = BatchReplaceUtility.GetBatchReplaceNewExpression(name, info);
                            }
                            else
                            {
                                // Regex.Replace rewrites every match in the text; for example, a
                                // pattern matching S1 applied to "S1_S1" with replacement "T"
                                // gives "T_T".
                                newName = searchItem.Replace(name, newExpression);
                            }

                            // The property is assigned only on a real change, compared ordinally
                            // and case-sensitively, so a rewrite that yields identical text
                            // neither sets the property nor counts as a replacement.
                            if(!name.Equals(newName))
                            {
                                (value as Step).Name = newName;
                                replaced = true;
                            }
                        }
                    }
                    else if (value is ActionBlock)
                    {
                        if ((value as ActionBlock)?.ActionItems != null)
                        {
                            foreach (var actionItem in (value as ActionBlock).ActionItems)
                            {
                                // Action items are edited inside their block, and the block itself
                                // is not reassigned; a null item or Reference reads as null and is
                                // skipped.
                                name = actionItem?.Reference;
                                if (!string.IsNullOrEmpty(name) && searchItem.IsMatch(name))
                                {
                                    if (batchReplace)
                                    {
                                        newName = BatchReplaceUtility.GetBatchReplaceNewExpression(name, info);
                                    }
                                    else
                                    {
                                        newName = searchItem.Replace(name, newExpression);
                                    }

                                    if (!name.Equals(newName))
                                    {
                                        actionItem.Reference = newName;
                                        replaced = true;
                                    }
                                }
                            }
                        }
                    }
                    else if (value is TransitionGraphObject)
                    {
                        // A missing condition or reference reads as null here and is skipped by
                        // the empty check.
                        name = (value as TransitionGraphObject)?.Condition?.Reference;
                        if (!string.IsNullOrEmpty(name) && searchItem.IsMatch(name))
                        {
                            if (batchReplace)
                            {
                                newName = BatchReplaceUtility.GetBatchReplaceNewExpression(name, info);
                            }
                            else
                            {
                                newName = searchItem.Replace(name, newExpression);
                            }

                            if (!name.Equals(newName))
                            {
                                (value as TransitionGraphObject).Condition.Reference = newName;
                                replaced = true;
                            }
                        }
                    }
                    else if (value is JumpStep)
                    {
                        name = (value as JumpStep)?.TargetName;
                        if (!string.IsNullOrEmpty(name) && searchItem.IsMatch(name))
                        {
                            if (batchReplace)
                            {
                                newName = BatchReplaceUtility.GetBatchReplaceNewExpression(name, info);
                            }
                            else
                            {
                                newName = searchItem.Replace(name, newExpression);
                            }

                            if (!name.Equals(newName))
                            {
                                (value as JumpStep).TargetName = newName;
                                replaced = true;
                            }
                        }
                    }
                    else
                    {
                        //Do nothing
                    }
                }
            }

            // True as soon as any one element changed, even if later matches produced identical
            // text.
            return replaced;
        }

        #region IDisposable Members
        
        /// <summary>
        /// When the instance is destroyed, release resources.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #endregion
    }
}
