/*
 * Keeps a project's program organization units in separate observable lists by kind (program,
 * function block, function, interface, C resource), plus one address-map unit, and answers lookups
 * by name or global id across them. Adding a unit to a list hooks its ProjectModified event, and
 * removing it unhooks the event. Every change a unit reports then runs through the rename handlers
 * here before this manager raises it again to its own listeners. Those handlers push renamed
 * function blocks, SFC actions and transitions, variables and macro pins into the LD, SFC, ST and
 * CFC worksheets that refer to them. XML export walks the same lists, and Dispose unhooks and
 * disposes every listed unit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using SolsaVel.Programming.CFC;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof (PouManager))]
    public partial class PouManager : IDisposable, IXMLObject
    {
        /// <summary>
        /// Raised with a true flag whenever a unit list changes, and raised again with the original
        /// sender and arguments for every change a listed unit reports; Dispose clears all
        /// subscribers.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        public XMLRemoveOptions XmlRemoveOptions
        {
            get
            {
                // Created on first read and then kept, so this getter never returns null and
                // settings made on it carry over to later AppendXml calls.
                if (xmlRemoveOptions == null) xmlRemoveOptions = new XMLRemoveOptions();
                return xmlRemoveOptions;
            }
        }

        public PouManager()
        {
            // All five lists share one handler. The address-map unit lives in a plain field and is
            // never subscribed, so its changes do not reach ProjectModified.
            programPouList.CollectionChanged += PouCollectionChanged;
            fbPouList.CollectionChanged += PouCollectionChanged;
            functionPouList.CollectionChanged += PouCollectionChanged;
            interfacePouList.CollectionChanged += PouCollectionChanged;
            cResourcePouList.CollectionChanged += PouCollectionChanged;
        }

        /// <summary>
        /// The finalizer path only marks the object disposed; the unit lists and events are
        /// released only through Dispose().
        /// </summary>
        ~PouManager() => Dispose(false);

        /// <summary>
        /// The lists are readonly and the Get...PouList methods hand them out directly, so a caller
        /// adding to them also triggers the event hookup in PouCollectionChanged.
        /// </summary>
        private readonly ObservableCollection<POU> programPouList = new ObservableCollection<POU>();
        private readonly ObservableCollection<POU> fbPouList = new ObservableCollection<POU>();
        private readonly ObservableCollection<POU> functionPouList = new ObservableCollection<POU>();
        private readonly ObservableCollection<POU> interfacePouList = new ObservableCollection<POU>();
        private readonly ObservableCollection<POU> cResourcePouList = new ObservableCollection<POU>();
        /// <summary>
        /// Holds at most one address-map unit; it is reachable only through TryGetCFakePouByName
        /// and AppendXml.
        /// </summary>
        private POU cAddressMap;
        private XMLRemoveOptions xmlRemoveOptions;
        private bool _isDisposed;

        public bool CanExternalImplement { get; set;}

        /// <summary>
        /// Routes the unit to the list for its PouType, and that list's CollectionChanged then
        /// hooks its events. Duplicates are not checked, so the same unit added twice appears
        /// twice. METHOD units are accepted but not stored, and any type without a case throws.
        /// </summary>
        public void AddPou(POU pou)
        {
            switch (pou.PouType)
            {
                case PouType.PROGRAM:
                    programPouList.Add(pou);
                    break;
                case PouType.FUNCTION_BLOCK:
                    fbPouList.Add(pou);
                    break;
                case PouType.FUNCTION:
                    functionPouList.Add(pou);
                    break;
                case PouType.C_RESOURCE:
                    cResourcePouList.Add(pou);
                    break;
                case PouType.C_ADDRESS_MAP:
                    // Replaces any earlier address-map unit, since the field holds a single
                    // reference.
                    cAddressMap = pou;
                    break;
                case PouType.INTERFACE:
                    interfacePouList.Add(pou);
                    break;
                default:
                    throw new Exception("NotSupportPouType");
                // This case sits after default, but C# matches cases by value, so METHOD still
                // lands here and not in default.
                case PouType.METHOD:
                    break;

            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Mirrors AddPou but has no METHOD case, so removing a METHOD unit reaches default and
        /// throws. Removing a unit that is not in its list leaves the list unchanged and raises no
        /// collection event.
        /// </summary>
        public void RemovePou(POU pou)
        {
            switch (pou.PouType)
            {
                case PouType.PROGRAM:
                    programPouList.Remove(pou);
                    break;
                case PouType.FUNCTION_BLOCK:
                    fbPouList.Remove(pou);
                    break;
                case PouType.FUNCTION:
                    functionPouList.Remove(pou);
                    break;
                case PouType.C_RESOURCE:
                    cResourcePouList.Remove(pou);
                    break;
                case PouType.C_ADDRESS_MAP:
                    // Clears the field for any unit of type C_ADDRESS_MAP, whichever one is
                    // passed.
                    cAddressMap = null;
                    break;
                case PouType.INTERFACE:
                    interfacePouList.Remove(pou);
                    break;
                default:
                    throw new Exception("NotSupportPouType");
            }
        }

        /// <summary>
        /// Returns the live list, not a copy; caller edits fire PouCollectionChanged just as AddPou
        /// does.
        /// </summary>
        public ObservableCollection<POU> GetProgramPouList()
        {
            return programPouList;
        }

        public ObservableCollection<POU> GetFbPouList()
        {
            return fbPouList;
        }

        public ObservableCollection<POU> GetFunctionPouList()
        {
            return functionPouList;
        }

        public ObservableCollection<POU> GetInterfacePouList()
        {
            return interfacePouList;
        }

        public ObservableCollection<POU> GetCResourcePouList()
        {
            return cResourcePouList;
        }

        /// <summary>
        /// 檢察是否為FB類型變數
        /// </summary>
        public bool IsFbDerivedType(BaseType type)
        {
            // Only a DerivedType can qualify. Its Name is matched against each function-block unit
            // name through EqualsIgnoreCase; any other BaseType, or no match, returns false.
            if (type is DerivedType)
            {
                DerivedType derived = type as DerivedType;
                foreach (POU fbPou in fbPouList)
                {
                    if (fbPou.Name.EqualsIgnoreCase(derived.Name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 檢察是否存在此Trans
        /// </summary>
        public bool IsTransitionExist(string name)
        {
            bool retval = false;
            // Only program units are asked, and only those with an SFCWorkSheet and a
            // TransitionManager. The first unit that knows the name ends the loop.
            foreach (POU programPou in programPouList)
            {
                if (programPou.CodeWorkSheet is SFCWorkSheet && (programPou.TransitionManager != null))
                {
                    retval = programPou.TransitionManager.IsTransitionExist(name);
                    if (retval)
                    {
                        break;
                    }
                }
            }
            return retval;
        }

        #region TryGetPouByName

        /// <summary>
        /// The Try...ByName methods share one pattern. Each scans one list linearly, compares Name
        /// with EqualsIgnoreCase and returns the first match; with no match or an empty list it
        /// returns null and false.
        /// </summary>
        public bool TryGetProgramPouByName(string name, out POU programPou)
        {
            foreach (POU pou in programPouList)
            {
                if (pou.Name.EqualsIgnoreCase(name))
                {
                    programPou = pou;
                    return true;
                }
            }
            programPou = null;
            return false;
        }
        public bool TryGetFbPouByName(string name, out POU fbPou)
        {
            foreach (POU pou in fbPouList)
            {
                if (pou.Name.EqualsIgnoreCase(name))
                {
                    fbPou = pou;
                    return true;
                }
            }
            fbPou = null;
            return false;
        }

        public bool TryGetFbPouByFullName(string fullName, out POU fbPou)
        {
            foreach (POU pou in fbPouList)
            {
                // Matches on the name built as NameSpace + "." + Name. For NameSpace "Lib" and
                // Name "Timer" the compared text is "Lib.Timer", so a bare "Timer" finds nothing
                // here.
                if (( $"{pou.NameSpace}.{pou.Name}").EqualsIgnoreCase(fullName))
                {
                    fbPou = pou;
                    return true;
                }
            }
            fbPou = null;
            return false;
        }

        public bool TryGetFuncPouByName(string name, out POU funcPou)
        {
            foreach (POU pou in functionPouList)
            {
                if (pou.Name.EqualsIgnoreCase(name))
                {
                    funcPou = pou;
                    return true;
                }
            }
            funcPou = null;
            return false;
        }

        public bool TryGetInterfacePouByName(string name, out POU interfacePou)
        {
            foreach (POU pou in interfacePouList)
            {
                if (pou.Name.EqualsIgnoreCase(name))
                {
                    interfacePou = pou;
                    return true;
                }
            }
            interfacePou = null;
            return false;
        }

        public bool TryGetCResourcePouByName(string name, out POU cResourcePou)
        {
            foreach (POU pou in cResourcePouList)
            {
                if (pou.Name.EqualsIgnoreCase(name))
                {
                    cResourcePou = pou;
                    return true;
                }
            }
            cResourcePou = null;
            return false;
        }

        public bool TryGetCFakePouByName(string name, out POU cFakePou)
        {
            bool fRet = false;
            // The address-map unit is a single field, so this is one comparison instead of a scan;
            // a null field gives false.
            if((cAddressMap != null) && cAddressMap.Name.EqualsIgnoreCase(name))
            {
                cFakePou = cAddressMap;
                fRet = true;
            }
            else
            {
                cFakePou = null;
                fRet = false;
            }
            return fRet;
        }

        /// <summary>
        /// Searches the program, function-block, function, C-resource and interface lists in that
        /// order and returns the first hit, so a name found in two lists resolves to the earlier
        /// one. Neither the address-map unit nor methods are searched.
        /// </summary>
        public bool TryGetPouByName(string name, out POU pou)
        {
            if (TryGetProgramPouByName(name, out pou))
            {
                return true;
            }

            if (TryGetFbPouByName(name, out pou))
            {
                return true;
            }

            if (TryGetFuncPouByName(name, out pou))
            {
                return true;
            }

            if (TryGetCResourcePouByName(name, out pou))
            {
                return true;
            }

            if (TryGetInterfacePouByName(name, out pou))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A string argument selects this overload over IsPouExist(object), so the name check and
        /// the global-id check stay apart even though both take one argument.
        /// </summary>
        public bool IsPouExist(string name)
        {
            if (TryGetPouByName(name, out POU pou))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region TryGetPouByGlobalId
        private bool TryGetProgramPouByGlobalId(object globalId, out POU programPou)
        {
            // The GlobalId lookups compare with GlobalId.Equals, so the stored id's runtime type
            // decides what matches; the first matching unit is returned.
            var pous = programPouList.Where(pou => pou.GlobalId.Equals(globalId));
            if(pous.Any())
            {
                programPou = pous.First();
                return true;
            }
            programPou = null;
            return false;
        }
        public bool TryGetFbPouByGlobalId(object globalId, out POU fbPou)
        {
            var pous = fbPouList.Where(pou => pou.GlobalId.Equals(globalId));
            if (pous.Any())
            {
                fbPou = pous.First();
                return true;
            }
            fbPou = null;
            return false;
        }

        public bool TryGetFuncPouByGlobalId(object globalId, out POU funcPou)
        {
            var pous = functionPouList.Where(pou => pou.GlobalId.Equals(globalId));
            if (pous.Any())
            {
                funcPou = pous.First();
                return true;
            }
            funcPou = null;
            return false;
        }

        public bool TryGetInterfacePouByGlobalId(object globalId, out POU interfacePou)
        {
            var pous = interfacePouList.Where(pou => pou.GlobalId.Equals(globalId));
            if (pous.Any())
            {
                interfacePou = pous.First();
                return true;
            }
            interfacePou = null;
            return false;
        }

        private bool TryGetCResourcePouByGlobalId(object globalId, out POU cResourcePou)
        {
            var pous = cResourcePouList.Where(pou => pou.GlobalId.Equals(globalId));
            if (pous.Any())
            {
                cResourcePou = pous.First();
                return true;
            }
            cResourcePou = null;
            return false;
        }

        public bool TryGetTransitionPouByGlobalId(object globalId, out Transition transitionPou)
        {
            // Transitions are looked for only in program units; a unit without a TransitionManager
            // is skipped.
            foreach(POU pou in programPouList)
            {
                if(pou.TransitionManager != null){
                    var transitions = pou.TransitionManager.TransitionList.Where(tran => tran.GlobalId.Equals(globalId));
                    if(transitions.Any())
                    {
                        transitionPou = transitions.First();
                        return true;
                    }
                }
            }
            transitionPou = null;
            return false;
        }

        public bool TryGetActionPouByGlobalId(object globalId, out SfcAction actionPou)
        {
            // Same scan as the transition lookup, over each program unit's
            // ActionManager.ActionList.
            foreach(POU pou in programPouList)
            {
                if(pou.ActionManager != null){
                    var actions = pou.ActionManager.ActionList.Where(action => action.GlobalId.Equals(globalId));
                    if(actions.Any())
                    {
                        actionPou = actions.First();
                        return true;
                    }
                }
            }
            actionPou = null;
            return false;
        }

        /// <summary>
        /// Tries the same five unit lists as TryGetPouByName, in the same order. It then falls back
        /// to methods held by function-block and interface units; a found Method comes back through
        /// the POU out parameter.
        /// </summary>
        public bool TryGetPouByGlobalId(object globalId, out POU pou)
        {
            if (TryGetProgramPouByGlobalId(globalId, out pou))
            {
                return true;
            }

            if (TryGetFbPouByGlobalId(globalId, out pou))
            {
                return true;
            }

            if (TryGetFuncPouByGlobalId(globalId, out pou))
            {
                return true;
            }

            if (TryGetCResourcePouByGlobalId(globalId, out pou))
            {
                return true;
            }


            if (TryGetInterfacePouByGlobalId(globalId, out pou))
            {
                return true;
            }


            // Methods are checked only after no unit in any list carries the id.
            Method method = null;
            if (TryGetMethodByGlobalId(globalId, out method))
            {
                pou = method;
                return true;
            }

            return false;
        }


        public bool TryGetMethodByGlobalId(object globalId, out Method method)
        {
            // Starts with method set to null. The ?. chains skip null units and units without a
            // MethodManager, and the comparison with true counts those nulls as misses. Function
            // blocks are searched before interfaces, and the first manager that reports success
            // ends the search.
            method = null;
            if (fbPouList?.Any() == true)
            {
                foreach (POU pou in fbPouList)
                {
                    if (pou?.MethodManager?.TryGetMethodByGlobalId(globalId, out method)==true)
                    {
                        return true;
                    }
                }
            }

            if (interfacePouList?.Any() == true)
            {
                foreach (POU pou in interfacePouList)
                {
                    if (pou?.MethodManager?.TryGetMethodByGlobalId(globalId, out method)==true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Global-id overload; the string overload explains how the two are told apart.
        /// </summary>
        public bool IsPouExist(object globalId)
        {
            if (TryGetPouByGlobalId(globalId, out POU pou))
            {
                return true;
            }
            return false;
        }

        #region VarModify
        /// <summary>
        /// Handles a variable rename, and stops unless the sender variable asks for a refactoring
        /// rename. It looks up args.Owner as a program, function-block, function and interface unit
        /// name, in that order, and renames only inside the first unit found. If no unit owns the
        /// variable and the scope text is "Global", every program, function-block and function unit
        /// is visited instead.
        /// </summary>
        public void VarModifiedEvent(Object sender, VarModifiedEventArgs args)
        {
            POU pou = null;
            BaseType variableType = null;
            if (sender is Variable)
            {
                // The data type is passed down to the worksheet updates; it stays null when the
                // sender is not a Variable.
                variableType = (sender as Variable).DataType;
            }
            if (!(sender as Variable).IsNeedRefactoringRename)
            {
                return;
            }
            if (TryGetProgramPouByName(args.Owner, out pou))
            {
                ChangeVarinProgramPouList(pou, variableType, args.OldVarName, args.NewVarName);
            }
            else if (TryGetFbPouByName(args.Owner, out pou))
            {
                ChangeVarinProgramPouList(pou, variableType, args.OldVarName, args.NewVarName);
            }
            else if (TryGetFuncPouByName(args.Owner, out pou))
            {
                ChangeVarinProgramPouList(pou, variableType, args.OldVarName, args.NewVarName);
            }
            else if (TryGetInterfacePouByName(args.Owner, out pou))
            {
                // Interface owners are routed here too, but ChangeVarinProgramPouList returns at
                // once for INTERFACE units, so nothing in them changes.
                ChangeVarinProgramPouList(pou, variableType, args.OldVarName, args.NewVarName);
            }
            else if (args.Scope.ToString() == "Global")
            {
                FindAllProgramPouList(args, variableType);
                FindAllFbPouList(args, variableType);
                FindAllFuncPouList(args, variableType);
            }
        }

        /// <summary>
        /// Returns true only when the unit and its PouInterface exist and CheckNameDuplicated
        /// reports the name. The global rename uses this to leave alone any unit whose own
        /// declarations also use the old name.
        /// </summary>
        public bool HasDuplicatedVarNameInLocalPou(POU pou, string varName)
        {
            PouInterface pouInterface = pou?.PouInterface;
            if (pouInterface != null)
            {
                if (pouInterface.CheckNameDuplicated(varName))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Writes one POUs element holding program, function-block, function and interface units.
        /// Unlike AppendXml, it leaves out the C-resource units and the address-map unit.
        /// </summary>
        public void AppendCompileXml(XElement source)
        {
            XElement pousNode = new XElement(PLCopenXMLTag.POUs);

            foreach (POU pou in programPouList)
            {
                pou.AppendCompileXml(pousNode);
            }

            foreach (POU fbPou in fbPouList)
            {
                fbPou.AppendCompileXml(pousNode);
            }

            foreach (POU funcPou in functionPouList)
            {
                funcPou.AppendCompileXml(pousNode);
            }

            foreach (POU interfacePou in interfacePouList)
            {
                interfacePou.AppendCompileXml(pousNode);
            }

            source.Add(pousNode);
        }

        /// <summary>
        /// The unit is written unchanged when there are no options, no tags, the unit is not C, or
        /// the language tag is not supported. Otherwise it is written, its C body text is emptied
        /// and both lock attributes are set, which leaves a locked unit with no source.
        /// </summary>
        private void AppendXmlWithOptions(POU pou, ref XElement pousNode, XMLRemoveOptions xmlRemoveOptions)
        {
            if (xmlRemoveOptions == null)
            {
                pou.AppendXml(pousNode);
                return;
            }
            else
            {
                if (xmlRemoveOptions.Tags.Count > 0 && pou.CodeLanguage == ProgrammingLanguage.C)
                {
                   
                    if (xmlRemoveOptions.isSupportTag(pou.CodeLanguage.ToString()))
                    {
                        pou.AppendXml(pousNode);
                        // These reads rely on the unit just appended being the last POU and the
                        // last Body under pousNode, so the edits hit that unit and not an earlier
                        // sibling.
                        XElement work = pousNode.Descendants(PLCopenXMLTag.POU).LastOrDefault();
                        pousNode.Descendants(PLCopenXMLTag.Body).LastOrDefault().Element(PLCopenXMLTag.CLanguageTag).Value = string.Empty; // 空值用於清空body
                        // bool.ToString yields "True", and that text is stored in both lock
                        // attributes.
                        work.Attribute(PLCopenXMLTag.ForeverLock).Value = true.ToString();
                        work.Attribute(PLCopenXMLTag.SourceLock).Value = true.ToString();
                    }
                    else
                    {
                        pou.AppendXml(pousNode);
                    }
                }
                else
                {
                    pou.AppendXml(pousNode);
                }
            }
            
        }

        /// <summary>
        /// Writes units in a fixed order: programs, function blocks, functions, interfaces, C
        /// resources, then the address map. The XmlRemoveOptions property never returns null, so
        /// each call from here takes the options branch of AppendXmlWithOptions; the address map
        /// skips options entirely.
        /// </summary>
        public void AppendXml(XElement source)
        {
            XElement pousNode = new XElement(PLCopenXMLTag.POUs);
            foreach (POU pou in programPouList)
            {
                AppendXmlWithOptions(pou,ref pousNode, XmlRemoveOptions);
            }

            foreach (POU fbPou in fbPouList)
            {
                AppendXmlWithOptions(fbPou,ref pousNode, XmlRemoveOptions);
            }

            foreach (POU funcPou in functionPouList)
            {
                AppendXmlWithOptions(funcPou,ref pousNode, XmlRemoveOptions);
            }

            foreach (POU interfacePou in interfacePouList)
            {
                AppendXmlWithOptions(interfacePou,ref pousNode, XmlRemoveOptions);
            }

            foreach (POU cPose in cResourcePouList)
            {
                AppendXmlWithOptions(cPose,ref pousNode, XmlRemoveOptions);
            }

            if(cAddressMap != null)
            {
                cAddressMap.AppendXml(pousNode);
            }

            source.Add(pousNode);
        }

        public void ParseXml(XElement source)
        {
        }

        #region FBModify
        /// <summary>
        /// Forwards a pin change for the named function-block API to the worksheets of program
        /// units and then function-block units; function units are not updated. isInVarMacro picks
        /// the pin group, and index is the pin position within that group.
        /// </summary>
        public void UpdateFunctionBlockPinData(string apiName, bool isInVarMacro,
            System.Collections.Specialized.NotifyCollectionChangedAction e, int index)
        {
            FunctionBlockinProgramPouList(apiName, isInVarMacro, e, index);
            FunctionBlockinFbPouList(apiName, isInVarMacro, e, index);
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            // _isDisposed makes a second call do nothing.
            if (_isDisposed)
            {
                return;
            }
            if (disposing)
            {
                //Release all refers
                ProjectModified = null;

                Release(programPouList, fbPouList, functionPouList, interfacePouList, cResourcePouList);
            }
            _isDisposed = true;
        }

        /// <summary>
        /// Keeps event subscriptions in step with list contents: added units get
        /// ProjectModifiedEventHandler and removed units lose it. Other actions, such as Replace or
        /// Reset, change no subscriptions. Every call raises ProjectModified with true, whatever
        /// the action was.
        /// </summary>
        private void PouCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    POU pou = item as POU;
                    pou.ProjectModified += ProjectModifiedEventHandler;
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    POU pou = item as POU;
                    pou.ProjectModified -= ProjectModifiedEventHandler;
                }
            }

            // The sender is the manager itself, which lets listeners tell list changes apart from
            // changes a unit reports.
            ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
        }

        /// <summary>
        /// Every change a unit reports passes through the four update steps in this order and is
        /// then raised again with the unit as sender. Each step checks the sender's type itself and
        /// ignores senders it does not handle.
        /// </summary>
        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            // No data type is known at this point, so null is passed; e.Action decides between the
            // pin update and the CFC refresh.
            FunctionBlockNameChange(sender, null, e.Action);
            TransitionCoilNameChange(sender, e);
            ActionNameChange(sender, e);
            TransitionNameChange(sender, e);
            ProjectModified?.Invoke(sender, e);
        }


        private void ActionNameChange(object sender, ProjectModifiedEventArgs e)
        {
            // For an SfcAction sender, this finds SFC program units whose Name exactly equals the
            // action owner's Name. In each, every ActionBlock item whose Reference equals the
            // action's OldName is pointed at the new Name; for example, a rename from "Act1" to
            // "Fill" turns items referencing "Act1" into "Fill".
            if (sender is SfcAction)
            {
                foreach(var pou in programPouList)
                {
                    if (pou.CodeLanguage == ProgrammingLanguage.SFC && pou.Name == (sender as SfcAction).Owner.Name)
                    {
                        // The cast treats an SFC unit's CodeWorkSheet as an SFCWorkSheet, and only
                        // ActionBlock objects in its CodeBody are considered.
                        var actionBlocks = (pou.CodeWorkSheet as SFCWorkSheet).CodeBody.Where(x => x is ActionBlock);
                        if (actionBlocks != null)
                        {
                            foreach (var actionBlock in actionBlocks)
                            {
                                var actions = (actionBlock as ActionBlock).ActionItems.Where(x => x.Reference == (sender as SfcAction).OldName);
                                if (actions != null)
                                {
                                    foreach (var action in actions)
                                    {
                                        action.Reference = (sender as SfcAction).Name;
                                    }
                                   
                                }
                            }
                        }
                    }
                }
                
            }
        }

        private void TransitionNameChange(object sender, ProjectModifiedEventArgs e)
        {
            // Same pattern as ActionNameChange, for a Transition sender. In the owning SFC unit,
            // each TransitionGraphObject condition whose Reference equals the old name gets the
            // new Name.
            if (sender is Transition)
            {
                foreach (var pou in programPouList)
                {
                    if (pou.CodeLanguage == ProgrammingLanguage.SFC && pou.Name == (sender as Transition).Owner.Name)
                    {
                        var transitions = (pou.CodeWorkSheet as SFCWorkSheet).CodeBody.Where(x => x is TransitionGraphObject && (x as TransitionGraphObject).Condition.Reference == (sender as Transition).OldName);
                        if (transitions != null)
                        {
                            foreach (var transition in transitions)
                            {
                                (transition as TransitionGraphObject).Condition.Reference = (sender as Transition).Name;
                            }

                        }
                    }
                }

            }
        }

        private void TransitionCoilNameChange(object sender, ProjectModifiedEventArgs e)
        {
            // Updates the code inside the renamed transition's own worksheet. It scans the
            // transitions of every SFC program unit and matches the sender by GlobalId. LD
            // worksheets loaded as converted data get ModifyTransitionCoil, and ST worksheets
            // bound to a Transition get a text replace.
            if (sender is Transition)
            {
                foreach (var pou in programPouList)
                {
                    if (pou.CodeLanguage == ProgrammingLanguage.SFC)
                    {
                        // Unlike TransitionNameChange, the owning unit is not matched by name
                        // here; GlobalId equality picks out the transition instead.
                        foreach (var transition in pou.TransitionManager.TransitionList) {

                            if ((sender as Transition).CodeWorkSheet is LDWorkSheet && (sender as Transition).GlobalId == transition.GlobalId
                            && transition.CodeWorkSheet is LDWorkSheet && (transition.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.IsConvertData)
                            {
                                (transition.CodeWorkSheet as LDWorkSheet).ModifyTransitionCoil((sender as Transition).OldName, (sender as Transition).Name);
                            }
                            //ST Language
                            else if ((sender as Transition).CodeWorkSheet is STWorkSheet && (sender as Transition).GlobalId == transition.GlobalId
                            && transition.CodeWorkSheet is STWorkSheet && (transition.CodeWorkSheet as STWorkSheet).DataSource is Transition)
                            {
                                // The ST branch takes the old and new names from the worksheet's
                                // DataSource, not from the sender. string.Replace swaps every
                                // ordinal, case-sensitive occurrence, so with OldName "T1" and
                                // Name "Go" the text "T1 := x;" becomes "Go := x;".
                                Transition transitionCode = (transition.CodeWorkSheet as STWorkSheet).DataSource as Transition;
                                (transition.CodeWorkSheet as STWorkSheet).Text = (transition.CodeWorkSheet as STWorkSheet).Text.Replace(transitionCode.OldName, transitionCode.Name);
                            }
                        }
                    }
                }
            }
        }

        //修改FB NameSpace名稱
        private void FunctionBlockNameChange(object sender, PelreLin.DranoVel.Tag.Type.BaseType dataType,
            System.Collections.Specialized.NotifyCollectionChangedAction action)
        {
            // A POU sender whose OldName is set and differs from Name counts as a rename, and
            // references are updated in program and function-block worksheets. Function units are
            // not walked for this rename.
            if (sender is POU)
            {
                POU fbPou = sender as POU;
                if (!string.IsNullOrEmpty(fbPou.OldName) && fbPou.OldName != fbPou.Name)
                {
                    FunctionBlockinProgramPouList(fbPou, dataType);
                    FunctionBlockinFbPouList(fbPou, dataType);
                }
            }
            // A Reset from a Variable goes to UpdateFunctionBlockPinDefine, which compares its old
            // and new VarScope. An Add from a Variable or a LocalVarWorkSheet refreshes CFC block
            // status in program, function-block and function units.
            if (action == NotifyCollectionChangedAction.Reset && (sender is Variable))
            {
                UpdateFunctionBlockPinDefine(sender as Variable, action);
            }
            else
            {
                if (action == NotifyCollectionChangedAction.Add && (sender is LocalVarWorkSheet || sender is Variable))
                {
                    // When the sender is a LocalVarWorkSheet this cast gives null, so the CFC
                    // refresh receives a null worksheet name.
                    Variable variable = sender as Variable;
                    this.UpdatePouListBlockAndVariable_CFC(this.programPouList, variable);
                    this.UpdatePouListBlockAndVariable_CFC(this.fbPouList, variable);
                    this.UpdatePouListBlockAndVariable_CFC(this.functionPouList, variable);
                }
            }
        }

        private void UpdatePouListBlockAndVariable_CFC(ObservableCollection<POU> pouList, Variable myVar)
        {
            // Only units whose CodeWorkSheet is a CFCWorkSheetEx are touched. Each gets
            // UpdateAllFBStatus with the variable's worksheet name, or null when no variable is
            // given.
            foreach (var pou in pouList)
            {
                if (pou.CodeWorkSheet is CFCWorkSheetEx)
                {
                    CFCWorkSheetEx codeSheet =  pou.CodeWorkSheet as CFCWorkSheetEx;
                    codeSheet.UpdateFbInform.UpdateAllFBStatus(myVar?.VarWorkSheetName);
                }
            }
        }

        //針對codeWorkSheet
        private void ChangeFunctionBlockName(LDWorkSheet codeWorkSheet, POU pou, PelreLin.DranoVel.Tag.Type.BaseType dataType)
        {
            // LD worksheets not yet converted are renamed through their ProgrammingDataLoader with
            // the "FunctionBlock" kind. Converted ones are renamed on the drawn blocks of every
            // network instead.
            if (!codeWorkSheet.ProgrammingDataLoader.IsConvertData)
            {
                codeWorkSheet.ProgrammingDataLoader.ModifyFunctionBlockName(dataType, pou.OldName, pou.Name, "FunctionBlock");
            }
            else
            {
                for (int i = 0; i < codeWorkSheet.GraphicCanvasData.networks.Count; i++)
                {
                    NetworkCanvasData networkData =
                       codeWorkSheet.GraphicCanvasData.networks[i] as NetworkCanvasData;
                    for (int j = 0; j < networkData.BlockObjs().Count; j++)
                    {
                        // Each block object is cast to BlockBase to reach its BlockParts, and
                        // ChangeFunctionBlockNameEvent does the rename itself.
                        ChangeFunctionBlockNameEvent((networkData.BlockObjs()[j] as BlockBase).BlockParts, pou.OldName, pou.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Renames the function block oldName to newName in the parts of a drawn block.
        /// </summary>
        private void ChangeFunctionBlockNameEvent(List<ObjectBase> blockParts, string oldName, string newName)
        {
            // Only ObjBlock parts are checked, with exact case-sensitive equality, so a part named
            // "timer" is left alone when oldName is "Timer".
            foreach (PelreLin.DranoVel.Programming.Model.ObjBlock block in blockParts.OfType<PelreLin.DranoVel.Programming.Model.ObjBlock>())
            {
                if (block.BlockName == oldName)
                {
                    block.BlockName = newName;
                }
            }
        }

        //針對programPouList的宣告有包含此pou的所有codeWorkSheet
        private void FunctionBlockinProgramPouList(POU pou,PelreLin.DranoVel.Tag.Type.BaseType dataType)
        {
            // Walks every program unit by index. LD units follow the same converted/unconverted
            // split as ChangeFunctionBlockName, and SFC units have only their LD action worksheets
            // renamed. CFC units rename their blocks and then refresh status under the new name.
            // Other worksheet kinds are skipped because the CFC cast yields null.
            for (int i = 0; i < programPouList.Count; i++)
            {
                //LD
                if (programPouList[i].CodeWorkSheet is LDWorkSheet)
                {
                    LDWorkSheet codeWorkSheet = programPouList[i].CodeWorkSheet as LDWorkSheet;
                    if (!codeWorkSheet.ProgrammingDataLoader.IsConvertData)
                    {
                        codeWorkSheet.ProgrammingDataLoader.ModifyFunctionBlockName(dataType, pou.OldName, pou.Name, "FunctionBlock");
                    }
                    else
                    {
                        for(int j = 0;j < codeWorkSheet.GraphicCanvasData.networks.Count;j++)
                        {
                            NetworkCanvasData networkData =
                               codeWorkSheet.GraphicCanvasData.networks[j] as NetworkCanvasData;
                            for (int k = 0; k < networkData.BlockObjs().Count; k++)
                            {
                                ChangeFunctionBlockNameEvent((networkData.BlockObjs()[k] as BlockBase).BlockParts, pou.OldName, pou.Name);
                            }
                        }
                    }
                }
                //SFC
                else if (programPouList[i].CodeWorkSheet is SFCWorkSheet) 
                {
                    //action
                    for (int j = 0; j < programPouList[i].ActionManager.ActionList.Count; j++)
                    {
                        // SFC transition worksheets are not renamed here; only LD action
                        // worksheets are passed on.
                        ICodeWorkSheet actionCodeWorkSheet = programPouList[i].ActionManager.ActionList[j].CodeWorkSheet;
                        if (actionCodeWorkSheet is LDWorkSheet)
                        {
                            ChangeFunctionBlockName(actionCodeWorkSheet as LDWorkSheet, pou, dataType);
                        }
                    }
                }
                else //CFC 使用自己的刷新機制
                {
                    CFCWorkSheetEx codeWorkSheet = programPouList[i].CodeWorkSheet as CFCWorkSheetEx;
                    if (codeWorkSheet != null)
                    {
                        codeWorkSheet.ReNameBlockName(pou.OldName, pou.Name);
                        codeWorkSheet.UpdateFbInform.UpdateAllFBStatus(pou.Name);

                    }
                }
               
            }
        }

        private void FunctionBlockinProgramPouList(string apiName,bool isInVarMacro,System.Collections.Specialized.NotifyCollectionChangedAction e, int index)
        {
            // Pin-change counterpart of the rename walk. Unconverted LD worksheets check their
            // pins against the API, and SFC units do the same for unconverted LD actions and for
            // all LD transitions. CFC units just refresh status for apiName and ignore the pin
            // details.
            for (int i = 0; i < programPouList.Count; i++)
            {
                //LD
                if (programPouList[i].CodeWorkSheet is LDWorkSheet)
                {
                    LDWorkSheet codeWorkSheet = programPouList[i].CodeWorkSheet as LDWorkSheet;
                    // Only unconverted LD worksheets are checked; converted ones are left as they
                    // are.
                    if (!codeWorkSheet.ProgrammingDataLoader.IsConvertData)
                    {
                        codeWorkSheet.CheckFunctionBlockPinFromConvertData(apiName, isInVarMacro, e, index);
                    }
                }
                //SFC
                else if(programPouList[i].CodeWorkSheet is SFCWorkSheet)
                {
                    //action
                    for (int j = 0; j < programPouList[i].ActionManager.ActionList.Count; j++)
                    {
                        ICodeWorkSheet actionCodeWorkSheet = programPouList[i].ActionManager.ActionList[j].CodeWorkSheet;
                        if (actionCodeWorkSheet is LDWorkSheet && !(actionCodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.IsConvertData)
                        {
                            (actionCodeWorkSheet as LDWorkSheet).CheckFunctionBlockPinFromConvertData(apiName, isInVarMacro, e, index);
                        }
                    }
                    //transition
                    for (int j = 0; j < programPouList[i].TransitionManager.TransitionList.Count; j++)
                    {
                        ICodeWorkSheet transitionCodeWorkSheet = programPouList[i].TransitionManager.TransitionList[j].CodeWorkSheet;
                        if (transitionCodeWorkSheet is LDWorkSheet)
                           ( transitionCodeWorkSheet as LDWorkSheet).CheckFunctionBlockPinFromConvertData(apiName, isInVarMacro, e, index);
                    }
                }
                //CFC
                else
                {
                    CFCWorkSheetEx cfcWorkSheet = programPouList[i].CodeWorkSheet as CFCWorkSheetEx;
                    if (cfcWorkSheet != null)
                    {
                        cfcWorkSheet.UpdateFbInform.UpdateAllFBStatus(apiName);
                    }


                }
            }
        }

        private void FunctionBlockinFbPouList(POU pou,PelreLin.DranoVel.Tag.Type.BaseType dataType)
        {
            // Function-block version of the rename walk. LD worksheets are handled as in
            // ChangeFunctionBlockName and CFC worksheets are renamed and refreshed. There is no
            // SFC branch, so other worksheet kinds are skipped.
            for (int i = 0; i < fbPouList.Count; i++)
            {
                if (fbPouList[i].CodeWorkSheet is LDWorkSheet)
                {
                    LDWorkSheet codeWorkSheet = fbPouList[i].CodeWorkSheet as LDWorkSheet;
                    if (!codeWorkSheet.ProgrammingDataLoader.IsConvertData)
                    {
                        codeWorkSheet.ProgrammingDataLoader.ModifyFunctionBlockName(dataType, pou.OldName, pou.Name, "FunctionBlock");
                    }
                    else
                    {
                        for (int j = 0; j < codeWorkSheet.GraphicCanvasData.networks.Count; j++)
                        {
                            NetworkCanvasData networkData =
                               codeWorkSheet.GraphicCanvasData.networks[j] as NetworkCanvasData;
                            for (int k = 0; k < networkData.BlockObjs().Count; k++)
                            {
                                ChangeFunctionBlockNameEvent((networkData.BlockObjs()[k] as BlockBase).BlockParts, pou.OldName, pou.Name);
                            }
                        }
                    }
                }
                else
                {
                    CFCWorkSheetEx codeWorkSheet = fbPouList[i].CodeWorkSheet as CFCWorkSheetEx;
                    if (codeWorkSheet != null)
                    {
                        codeWorkSheet.ReNameBlockName(pou.OldName, pou.Name);
                        codeWorkSheet.UpdateFbInform.UpdateAllFBStatus(pou.Name);
                    }
                }
            }
        }

        private void FunctionBlockinFbPouList(string apiName,bool isInVarMacro,System.Collections.Specialized.NotifyCollectionChangedAction e,int index)
        {
            // Function-block version of the pin update: unconverted LD worksheets check their
            // pins, CFC worksheets refresh status for apiName, and other kinds are skipped.
            for (int i = 0; i < fbPouList.Count; i++)
            {
                if (fbPouList[i].CodeWorkSheet is LDWorkSheet)
                {
                    LDWorkSheet codeWorkSheet = fbPouList[i].CodeWorkSheet as LDWorkSheet;
                    if (!codeWorkSheet.ProgrammingDataLoader.IsConvertData)
                    {
                        codeWorkSheet.CheckFunctionBlockPinFromConvertData(apiName, isInVarMacro, e, index);
                    }
                }
                else
                {
                    CFCWorkSheetEx CFCWorkSheet = fbPouList[i].CodeWorkSheet as CFCWorkSheetEx;
                    if (CFCWorkSheet != null)
                    {
                        CFCWorkSheet.UpdateFbInform.UpdateAllFBStatus(apiName);
                    }
                }

            }
        }

        private void FindAllProgramPouList(VarModifiedEventArgs args, PelreLin.DranoVel.Tag.Type.BaseType dataType)
        {
            // Applies a global rename to each program unit that neither declares the old name in
            // its PouInterface nor holds a variable of that exact name in its variable worksheet.
            // A local variable of the same name therefore keeps its references.
            foreach (POU pou in programPouList)
            {
                //檢查自己的區域變數是否有重複性,且檢查自己的GlobalVarList是否有該變數名稱
                if (!HasDuplicatedVarNameInLocalPou(pou, args.OldVarName))
                {
                    // Variable names are compared with ==, which is exact and case-sensitive,
                    // while unit lookups elsewhere use EqualsIgnoreCase.
                    if (pou.GetVarWorkSheet().VariableWorkSheet.Where(variable => variable.Name == args.OldVarName).Count() == 0)
                    {
                        ChangeVarinProgramPouList(pou, dataType, args.OldVarName, args.NewVarName);
                    }
                }
            }
        }

        //修改globalVarList Fb名稱
        private void FindAllFbPouList(VarModifiedEventArgs args, PelreLin.DranoVel.Tag.Type.BaseType dataType)
        {
            // Same filter as FindAllProgramPouList, over function-block units.
            foreach (POU pou in fbPouList)
            {
                //檢查自己的區域變數是否有重複性
                if (!HasDuplicatedVarNameInLocalPou(pou, args.OldVarName))
                {
                    //檢查自己的GlobalVarList是否有該變數名稱
                    if (pou.GetVarWorkSheet().VariableWorkSheet.Where(variable => variable.Name == args.OldVarName).Count() == 0)
                    {
                        ChangeVarinProgramPouList(pou, dataType, args.OldVarName, args.NewVarName);
                    }
                }
            }
        }

        //修改globalVarList Func名稱
        private void FindAllFuncPouList(VarModifiedEventArgs args, PelreLin.DranoVel.Tag.Type.BaseType dataType)
        {
            // Same filter again, over function units.
            foreach (POU pou in functionPouList)
            {
                //檢查自己的區域變數是否有重複性
                if (!HasDuplicatedVarNameInLocalPou(pou, args.OldVarName))
                {
                    //檢查自己的GlobalVarList是否有該變數名稱
                    if (pou.GetVarWorkSheet().VariableWorkSheet.Where(variable => variable.Name == args.OldVarName).Count() == 0)
                    {
                        ChangeVarinProgramPouList(pou, dataType, args.OldVarName, args.NewVarName);
                    }
                }
            }
        }

        private void ChangeVarinProgramPouList(POU pou, PelreLin.DranoVel.Tag.Type.BaseType dataType, string OldVarName, string NewVarName)
        {
            // Interface units are never renamed into.
            if (pou.PouType == PouType.INTERFACE)
            {
                return;
            }
            // Nothing happens while the unit's own variable worksheet still holds a variable named
            // OldVarName. Otherwise the main worksheet is updated, and for SFC units every action
            // and transition worksheet is updated too.
            if (pou.GetVarWorkSheet().VariableWorkSheet.Where(variable => variable.Name == OldVarName).Count() == 0)
            {
                pou.CodeWorkSheet.UpdateVariableName(dataType, OldVarName, NewVarName);
                if (pou.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    // An SFC unit's actions and transitions each carry a worksheet of their own,
                    // so each needs the same rename as the main body.
                    IEnumerable<ICodeWorkSheet> actionWorkSheets =  pou.ActionManager.ActionList.Select(item => item.CodeWorkSheet);
                    if (actionWorkSheets.Any())
                    {
                        foreach (var workSheet in actionWorkSheets)
                        {
                            workSheet.UpdateVariableName(dataType, OldVarName, NewVarName);
                        }
                    }
                    IEnumerable<ICodeWorkSheet> transitionWorkSheets =  pou.TransitionManager.TransitionList.Select(item => item.CodeWorkSheet);
                    if (transitionWorkSheets.Any())
                    {
                        foreach (var workSheet in transitionWorkSheets)
                        {
                            workSheet.UpdateVariableName(dataType, OldVarName, NewVarName);
                        }
                    }
                }
            }
        }

        //改變VAR_MACRO變數的方法
        public void UpdateFunctionBlockPinDefine(Variable variable, NotifyCollectionChangedAction action)
        {
            POU fbPou = null;
            // Acts only on Reset, and only when the variable's worksheet name matches a
            // function-block unit. VAR_MACRO and VAR_MACRO_EXTERNAL form one pin group
            // (isInVarMacro true) and VAR_MACRO_DELEGATE forms another (false). A move between
            // groups removes the pin at its old-group index and adds it at its new-group index. A
            // move from VAR only adds a pin, and a move to any other class only removes one.
            if (action == NotifyCollectionChangedAction.Reset && TryGetFbPouByName(variable.VarWorkSheetName, out fbPou))
            {
                LocalVarWorkSheet pouVars = fbPou.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                if (variable.VariableClass == VarScope.VAR_MACRO || variable.VariableClass == VarScope.VAR_MACRO_EXTERNAL)
                {
                    if (variable.OldVarScope == VarScope.VAR_MACRO_DELEGATE)
                    {
                        // The removal uses the old group's index and the addition uses the new
                        // group's, both counted from the variable's position in the worksheet.
                        int index = FindVariableClassIndex(variable, VarScope.VAR_MACRO_DELEGATE, pouVars);
                        UpdateFunctionBlockPinData(variable.VarWorkSheetName, false, NotifyCollectionChangedAction.Remove,index);

                        index = FindVariableClassIndex(variable, VarScope.VAR_MACRO, pouVars);
                        UpdateFunctionBlockPinData(variable.VarWorkSheetName, true, NotifyCollectionChangedAction.Add, index);
                    }
                    else if (variable.OldVarScope == VarScope.VAR)
                    {
                        int index = FindVariableClassIndex(variable, VarScope.VAR_MACRO, pouVars);
                        UpdateFunctionBlockPinData(variable.VarWorkSheetName, true, NotifyCollectionChangedAction.Add, index);
                    }
                }
                else if (variable.VariableClass == VarScope.VAR_MACRO_DELEGATE)
                {
                    if (variable.OldVarScope == VarScope.VAR_MACRO || variable.OldVarScope == VarScope.VAR_MACRO_EXTERNAL)
                    {
                        int index = FindVariableClassIndex(variable, VarScope.VAR_MACRO, pouVars);
                        UpdateFunctionBlockPinData(variable.VarWorkSheetName, true, NotifyCollectionChangedAction.Remove, index);

                        index = FindVariableClassIndex(variable, VarScope.VAR_MACRO_DELEGATE, pouVars);
                        UpdateFunctionBlockPinData(variable.VarWorkSheetName, false, NotifyCollectionChangedAction.Add, index);
                    }
                    else if (variable.OldVarScope == VarScope.VAR)
                    {
                        int index = FindVariableClassIndex(variable, VarScope.VAR_MACRO_DELEGATE, pouVars);
                        UpdateFunctionBlockPinData(variable.VarWorkSheetName, false, NotifyCollectionChangedAction.Add, index);
                    }

                }
                else
                {
                    if (variable.OldVarScope == VarScope.VAR_MACRO || variable.OldVarScope == VarScope.VAR_MACRO_EXTERNAL)
                    {
                        int index = FindVariableClassIndex(variable, VarScope.VAR_MACRO, pouVars);
                        UpdateFunctionBlockPinData(variable.VarWorkSheetName, true, NotifyCollectionChangedAction.Remove,index);
                    }
                    else if (variable.OldVarScope == VarScope.VAR_MACRO_DELEGATE)
                    {
                        int index = FindVariableClassIndex(variable, VarScope.VAR_MACRO_DELEGATE, pouVars);
                        UpdateFunctionBlockPinData(variable.VarWorkSheetName, false, NotifyCollectionChangedAction.Remove, index);

                    }
                }

            }
        }

        private int FindVariableClassIndex(Variable variable, VarScope scrope, LocalVarWorkSheet pouVars)
        {
            // Counts how many variables before this one fall into the same pin group as scrope.
            // For a worksheet [A VAR_MACRO, B VAR, C VAR_MACRO_EXTERNAL, D] with D as the variable
            // and scrope VAR_MACRO, the result is 2.
            int index = 0;
            // If the variable is not in the list, IndexOf gives -1 and the loop counts every
            // matching variable in the worksheet.
            int variableIndex = pouVars.VariableWorkSheet.IndexOf(variable);
            for (int i = 0; i < pouVars.VariableWorkSheet.Count; i++)
            {
                if (i == variableIndex || pouVars.VariableWorkSheet[i] == variable)
                {
                    break;
                }
                else
                {
                    // 檢查source 與 compare 是屬於同一count,與一起計算
                    bool inSameCounter = this.check_varScope_type(scrope, pouVars.VariableWorkSheet[i].VariableClass);
                    if (inSameCounter)
                    {
                        index++;
                    }
                }
            }
            return index;
        }

        private bool check_varScope_type(VarScope source, VarScope compare)
        {
            // Groups scopes for pin counting. A VAR_MACRO or VAR_MACRO_EXTERNAL source matches
            // either of those two; any other source matches only VAR_MACRO_DELEGATE.
            if (source == VarScope.VAR_MACRO || source == VarScope.VAR_MACRO_EXTERNAL)
            {
                if (compare == VarScope.VAR_MACRO || compare == VarScope.VAR_MACRO_EXTERNAL)
                {
                    return true;
                }
            }
            else
            {
                if (compare == VarScope.VAR_MACRO_DELEGATE)
                {
                    return true;
                }
            }

            return false;
        }

        private void Release(params ObservableCollection<POU>[] collections)
        {
            foreach (var collection in collections)
            {
                // Detaching first means the removals below never reach PouCollectionChanged and
                // raise no ProjectModified.
                collection.CollectionChanged -= PouCollectionChanged;
                while (true)
                {
                    // Each list is emptied from the end, so no remaining item has to shift.
                    int index = collection.Count - 1;
                    if (index < 0)
                    {
                        break;
                    }
                    POU pou = collection[index];
                    pou.ProjectModified -= ProjectModifiedEventHandler;
                    collection.RemoveAt(index);
                    // Each unit is disposed only after it is unhooked and out of the list, so its
                    // disposal cannot reach ProjectModifiedEventHandler. The address-map field is
                    // not part of these lists.
                    pou.Dispose();
                }
            }
        }
    }
}
