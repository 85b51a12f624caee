/*
 * Fills a ProgrammingProject from an XML document whose element names come from PLCopenXMLTag,
 * handing each section to an injected sub-reader in a fixed order: file header, content header,
 * libraries, POUs, data types, tasks, global variables, then function block instances. It also
 * pastes or creates single POUs and global variable tables, renaming them when names clash. A
 * second path collects every library POU, data type and global variable a library POU depends on,
 * recursing through what it finds, and then asks the user whether to add them. The four code
 * readers share a ProgrammingFactory that is reassigned on every load. LD worksheets read here
 * send their instruction-existence queries back through OnIsInstructionExistEvent.
 */
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using System.Windows;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    /// <summary>
    /// MEF creates a separate reader for each import, so factory assignments and event handlers on
    /// one reader do not leak into another importer's reader.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ProgrammingProjectFileReader))]
    public class ProgrammingProjectFileReader
    {
        /// <summary>
        /// Sub-readers supplied by the importing constructor; each one turns one kind of XML
        /// element into a project object.
        /// </summary>
        private PouReader pouReader;
        private DataTypeReader dataTypeReader;
        private TaskReader taskReader;
        private GlobalVarWorkSheetReader globalVarWorkSheetReader;
        private ActionReader actionReader;
        private TransitionReader transitionReader;
        private MethodReader methodReader;
        private ContentHeaderReader contentHeaderReader;
        private FileHeaderReader fileHeaderReader;
        private FbInstanceReader fbInstanceReader;
        private VariableReader variableReader;
        private IProgrammingFactory programmingFactory;
        
        /// <summary>
        /// Number of handlers attached to OnIsInstructionExistEvent, or 0 when none are attached.
        /// This matches the handler counts on LDWorkSheet that BindingTryGetResourceByName checks
        /// before it subscribes.
        /// </summary>
        public int GraphicLangIsInstructionExistEventCount
        {
            get
            {
                if (OnIsInstructionExistEvent == null)
                {
                    return 0;
                }
                return OnIsInstructionExistEvent.GetInvocationList().Length;
            }
        }
        /// <summary>
        /// Raised by IsInstructionExist on behalf of every LD worksheet bound during
        /// ReadPouManager; with no subscriber, those queries answer false.
        /// </summary>
        public event IsInstructionExistHandler OnIsInstructionExistEvent;

        [ImportingConstructor]
        public ProgrammingProjectFileReader(
            IProgrammingFactory programmingFactory,
            PouReader pouReader,
            DataTypeReader dataTypeReader,
            TaskReader taskReader,
            GlobalVarWorkSheetReader globalVarWorkSheetReader,
            ActionReader actionReader,
            TransitionReader transitionReader,
            MethodReader methodReader,
            ContentHeaderReader contentHeaderReader,
            FileHeaderReader fileHeaderReader,
            FbInstanceReader fbInstanceReader,
            VariableReader variableReader)
        {
            this.programmingFactory = programmingFactory;
            this.pouReader = pouReader;
            this.dataTypeReader = dataTypeReader;
            this.taskReader = taskReader;
            this.globalVarWorkSheetReader = globalVarWorkSheetReader;
            this.actionReader = actionReader;
            this.transitionReader = transitionReader;
            this.methodReader = methodReader;
            this.contentHeaderReader = contentHeaderReader;
            this.fileHeaderReader = fileHeaderReader;
            this.fbInstanceReader = fbInstanceReader;
            this.variableReader = variableReader;

            // These four readers first get the injected factory. LoadXDocumentIntoProject later
            // replaces it with the project's own factory, and that replacement stays on these
            // reader objects for later paste and create calls.
            this.pouReader.ProgrammingFactory = programmingFactory;
            actionReader.ProgrammingFactory = programmingFactory;
            transitionReader.ProgrammingFactory = programmingFactory;
            methodReader.ProgrammingFactory = programmingFactory;
        }

        //Getter
        public GlobalVarWorkSheetReader GlobalVarWorkSheetReader { get { return globalVarWorkSheetReader; } }
        public PouReader PouReader { get { return pouReader; } }
        public DataTypeReader DataTypeReader { get { return dataTypeReader; } }
        public ActionReader ActionReader { get { return actionReader; } }
        public TransitionReader TransitionReader { get { return transitionReader; } }
        public MethodReader MethodReader { get { return methodReader; } }
        public FbInstanceReader FbInstanceReader { get { return fbInstanceReader; } }
        public VariableReader VariableReader { get { return variableReader; } }
        /// <summary>
        /// Optional; when it is null, ReadTaskManager skips syncing the task manager.
        /// </summary>
        public TaskFileReader TaskFileReader { get; set; }



        #region Paste

        /// <summary>
        /// Works only on a GlobalVars element; any other element is ignored. Before reading, it
        /// changes the element in place: the table name is made unique against all project objects,
        /// and each variable name is made unique against the existing global variables. A missing
        /// name attribute throws NullReferenceException.
        /// </summary>
        public void GlobalVarWorkSheetPasteOperation(ProgrammingProject project, XElement varTableNode)
        {
            if (varTableNode.Name == PLCopenXMLTag.GlobalVars)
            {
                string varTableName = varTableNode.Attribute(PLCopenXMLTag.Name).Value;
                if (project.CheckIsObjectNameDuplicated(varTableName))//Confirm object name duplicate
                {
                    varTableName = project.GetVaildNameWithoutDuplicate(varTableName);
                }
                // The new name is written back into the XML before reading, so the worksheet the
                // reader builds carries the unique name.
                varTableNode.SetAttributeValue(PLCopenXMLTag.Name, varTableName);

                // Only Variable children are renamed; other children pass through unchanged.
                foreach (XElement variableElement in varTableNode.Elements())
                {
                    if (variableElement.Name == PLCopenXMLTag.Variable)
                    {
                        string varName = variableElement.Attribute(PLCopenXMLTag.Name).Value;
                        if (project.GlobalVarManager.CheckNameDuplicated(varName))//Confirm object name duplicate
                        {
                            varName = project.GlobalVarManager.GetVaildGlobalVarNameWithoutDuplicate(varName);
                        }

                        variableElement.SetAttributeValue(PLCopenXMLTag.Name, varName);
                    }
                }

                // The last argument is isErrorHandle, fixed to true for pastes.
                GlobalVarWorkSheetReader.ReadGlobalVarWorkSheet(project, project.GlobalVarManager, varTableNode, true);
            }
        }

        /// <summary>
        /// Serialises the source POU and reuses the XML overload, carrying over its rename flag and
        /// namespace.
        /// </summary>
        public void PouPasteOperation(ProgrammingProject project, POU source, bool isUsedNameSpace = true)
        {
            XElement pouXml = source.GetXmlElement();
            PouPasteOperation(project, pouXml, source.IsEnableRename, source.NameSpace, isUsedNameSpace);
        }
        /// <summary>
        /// A non-POU element is ignored without an error. The POU is renamed on a clash and
        /// registered in PouManager first; its actions, transitions and methods are then read into
        /// it. Unlike ReadPouManager, this path does not bind the POU's LD worksheets to project
        /// lookups.
        /// </summary>
        public void PouPasteOperation(ProgrammingProject project, XElement pouXml, bool IsEnableRename = true, string nameSpace = "", bool isUsedNameSpace = true)
        {
            if (pouXml.Name == PLCopenXMLTag.POU)
            {
                string pouName = pouXml.Attribute(PLCopenXMLTag.Name).Value;
                if (project.CheckIsObjectNameDuplicated(pouName))//Confirm object name duplicate
                {
                    pouName = project.GetVaildNameWithoutDuplicate(pouName);
                }
                pouXml.SetAttributeValue(PLCopenXMLTag.Name, pouName);

                POU pou = PouReader.ReadPouElement(pouXml);
                pou.IsEnableRename = IsEnableRename;
                // Each paste gets a new GlobalId, so the copy never shares an identity with its
                // source.
                pou.GlobalId = Guid.NewGuid();
                pou.IsUsedNameSpace = isUsedNameSpace;
                pou.NameSpace = nameSpace;
                project.PouManager.AddPou(pou);
                ReadActions(pou, pouXml);
                ReadTransitions(pou, pouXml);
                ReadMethods(pou, pouXml);
            }
        }

        /// <summary>
        /// Same steps as PouPasteOperation, except that it does no duplicate-name check and does
        /// not add the POU to any project. It returns the built POU, or null when the element is
        /// not a POU.
        /// </summary>
        public POU CreatePouOperation(ProgrammingProject project, XElement pouXml, bool IsEnableRename = true, string nameSpace = "", bool isUsedNameSpace = true)
        {
            if (pouXml.Name == PLCopenXMLTag.POU)
            {
                string pouName = pouXml.Attribute(PLCopenXMLTag.Name).Value;
                pouXml.SetAttributeValue(PLCopenXMLTag.Name, pouName);

                POU pou = PouReader.ReadPouElement(pouXml);
                pou.IsEnableRename = IsEnableRename;
                pou.GlobalId = Guid.NewGuid();
                pou.IsUsedNameSpace = isUsedNameSpace;
                pou.NameSpace = nameSpace;
                ReadActions(pou, pouXml);
                ReadTransitions(pou, pouXml);
                ReadMethods(pou, pouXml);
                return pou;
            }
            return null;
        }

        #endregion




        /// <summary>
        /// Decrypts the file into an XDocument through CryptionService, loads it with error
        /// handling on, and returns the document to the caller.
        /// </summary>
        public XDocument LoadFileIntoProject(ProgrammingProject project, string filePath)
        {
            XDocument doc = CryptionService.DecryptXml(filePath);
            LoadXDocumentIntoProject(project, doc);

            return doc;
        }

        public void LoadFileIntoProject(ProgrammingProject project, XDocument doc)
        {
            LoadXDocumentIntoProject(project, doc);
        }

        /// <summary>
        /// Wraps a bare element in a new document with a UTF-8 declaration. If that throws, a
        /// message box shows the error, doc stays null, and the load below only logs and returns
        /// null.
        /// </summary>
        public XDocument LoadFileIntoProject(ProgrammingProject project, XElement data, bool isSystemLibrary = false)
        {
            XDocument doc = null;
            try
            {
                doc = new XDocument(new XDeclaration("1.0", "utf-8", null), data); 
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error message", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
            }

            // Error handling is on only when the flag matches the project type. For example,
            // isSystemLibrary=true with a SystemLibrary project gives true, while
            // isSystemLibrary=false with that same project gives false. isSystemLibrary=false with
            // a LibraryProject gives true.
            bool isErrorHandle = (isSystemLibrary && project.ProjectType == ProgrammingProjectType.SystemLibrary) || 
                (!isSystemLibrary && project.ProjectType == ProgrammingProjectType.LibraryProject);
            LoadXDocumentIntoProject(project, doc, isErrorHandle);

            return doc;
        }

        /// <summary>
        /// The order matters: POUs are read before tasks, so the PouManager handed to the task
        /// reader already holds this document's POUs. FB instances come last, so they are generated
        /// from everything loaded before them. POUs and data types whose names already exist are
        /// kept, and the incoming ones are skipped.
        /// </summary>
        public void LoadXDocumentIntoProject(ProgrammingProject project, XDocument doc, bool isErrorHandle = true)
        {
            // The factory is set before the null check, so even a null document updates the
            // readers.
            pouReader.ProgrammingFactory = project.ProgrammingFactory;
            actionReader.ProgrammingFactory =  project.ProgrammingFactory;
            transitionReader.ProgrammingFactory = project.ProgrammingFactory;
            methodReader.ProgrammingFactory = project.ProgrammingFactory;

            if (doc == null)
            {
                Console.WriteLine("null xml");
                return;
            }

            try
            {
                ReadFileHeader(project, doc);
                ReadContentHeader(project, doc);
                ReadLibraryManager(project, doc);
                ReadPouManager(project, doc);
                ReadDutManager(project, doc);
                ReadTaskManager(project, doc);
                ReadGlobalVarManager(project, doc, isErrorHandle);
                ReadFbInstances(project, doc);
            }
            catch (ReadErrorException err)
            {
                // Only ReadErrorException is logged here before it is rethrown; other exceptions
                // propagate without a log line.
                Console.WriteLine(err.Message);
                throw;
            }
        }

        /// <summary>
        /// Takes the first library holding a POU named sourcePouName, then lets searchRelatedPou
        /// add to the caller's lists. It returns true only if the lists end up non-empty and the
        /// user answers Yes. It returns false when no library holds the POU, nothing is found, or
        /// the user declines. The lists are not cleared first, so entries already in them also
        /// trigger the prompt.
        /// </summary>
        public Boolean LoadRelateFB(List<ILibraryItem> tmpLibList, Dictionary<string, List<Variable>> tmpVarList, ProgrammingProject project, POU source, string sourcePouName, bool isUsedNameSpace = true)
        {
            IEnumerable<ILibraryObject> srcLibraries = project.LibraryManager.Libraries.Where(n => (n).Nodes.Where(child => (child as LibraryItem).Content is POU &&
            ((child as LibraryItem).Content as POU).Name.Equals(sourcePouName)).Any());

            if (srcLibraries.Any())
            {
                // The search is confined to this one library; dependencies in other libraries are
                // not looked at.
                searchRelatedPou(tmpLibList, tmpVarList, srcLibraries.First(), project, sourcePouName, source, isUsedNameSpace);

                if (tmpLibList.Count > 0 || tmpVarList.Count > 0)
                {

                    string message = String.Format(UIFrameworkManager.LanguageManager.GetString("PRG_PROGRAM_POU_ADD_REFERENCE_OTHER_POUS"), source.Name);
                    if (MessageBoxResult.Yes == MessageBoxService.Show(message,
                            UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "",
                            MessageBoxButton.YesNo, MessageBoxImage.Exclamation, ButtonType.Yes))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects candidate names used by source, then adds library nodes whose POU or DataType
        /// name matches one of them, and recurses into each match. tmpLibList works as the visited
        /// set: matched items are added before recursing, and nodes already in it are excluded. So
        /// a cycle such as A uses B and B uses A ends after both are collected. The source POU's
        /// own name is never matched.
        /// </summary>
        private void searchRelatedPou(List<ILibraryItem> tmpLibList, Dictionary<string, List<Variable>> tmpVarList, ILibraryObject lib, ProgrammingProject project, string sourcePouName, IXMLObject source, bool isUsedNameSpace = true)
        {
            List<string> usageNameList = new List<string>();
            List<string> variableNameList = new List<string>();
            if(source is POU)
            {
                POU pouSource = source as POU;
                XElement pouXml = pouSource.GetXmlElement();
                //Add Used LibraryName in variableWorkSheet
                var usedFunctionBlockNameList = pouXml.Descendants("block").Where(el=>el.Attribute("typeName")?.Value != null).Select(el => el.Attribute("typeName")?.Value);
                usageNameList.AddRange(usedFunctionBlockNameList);

                var usedFunctionBlockInstanceNameList = pouXml.Descendants("block").Where(el => el.Attribute("instanceName")?.Value != null).
                    Select(el => el.Attribute("instanceName")?.Value);
                variableNameList.AddRange(usedFunctionBlockInstanceNameList);

                //Add Used LibraryName in pouBody
                var usedFunctionNameList = pouXml.Descendants("expression").Where(el => el.Value != null).Select(el => el.Value);
                variableNameList.AddRange(usedFunctionNameList);

                // This includes variable elements in every body under the POU, not only the main
                // one.
                var variableHasInitValList = pouXml.DescendantsAndSelf("body").DescendantsAndSelf("variable").Where(el => el.Value != null).
                Select(el => el.Value);
                variableNameList.AddRange(variableHasInitValList);

                // Must run before the resolution below, because it appends the data types of the
                // POU's own variables to variableNameList.
                addUsageVariableTable(tmpVarList, variableNameList, lib, pouSource, project, sourcePouName);

                //Distinct and valid, eliminate array element and parameter in form char[n].a or a()
                var usedLibraryNameList = variableNameList.Distinct().Select(el => VariableValidChecker(((lib as ProgrammingLibrary).Project),
                    pouSource.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet,el)).ToList().Distinct();

                // Each name was resolved above to a data type through a local or library global
                // variable. For example, "arr[2].x" becomes "arr", which becomes the base type of
                // arr's array. Names that resolve to nothing become empty strings.
                usageNameList.AddRange(usedLibraryNameList);
            }
            else if(source is DataType)
            {
                //Add Used LibraryName in filed name
                DataType dataTypeSource = source as DataType;
                // Struct and union members contribute their type names; enum types add nothing.
                if(dataTypeSource.BaseType is StructType)
                {
                    foreach(var structVar in (dataTypeSource.BaseType as StructType).StructBody)
                    {
                        usageNameList.Add(structVar.DataType.ToString());
                    }
                }
                else if (dataTypeSource.BaseType is EnumType)
                {

                }
                else if (dataTypeSource.BaseType is UnionType)
                {
                    foreach (var unionVar in (dataTypeSource.BaseType as UnionType).UnionBody)
                    {
                        usageNameList.Add(unionVar.DataType.ToString());
                    }
                }
            }

            // This query is lazy, and its filter reads tmpLibList.
            var usageLibraryList =lib.Nodes.Where(n => !(tmpLibList.Contains(n)) &&
                    usageNameList.Distinct().Where(m =>
                        IsLibraryItemUsage(n as LibraryItem, m, sourcePouName)).Any());

            if (usageLibraryList.Any())
            {
                // It is materialised before AddRange; enumerating it after tmpLibList grows would
                // exclude the very items just found.
                List<ILibraryItem> usageLibraryItemList = usageLibraryList.ToList();
                tmpLibList.AddRange(usageLibraryItemList);
                foreach (var lb in usageLibraryItemList)
                {
                    if(((lb as LibraryItem).Content is POU))
                    {
                        searchRelatedPou(tmpLibList, tmpVarList, lib, project, sourcePouName, ((lb as LibraryItem).Content as POU), isUsedNameSpace);
                    }
                    else if((lb as LibraryItem).Content is DataType)
                    {
                        searchRelatedPou(tmpLibList, tmpVarList,lib, project, sourcePouName, (lb as LibraryItem).Content as DataType, isUsedNameSpace);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Takes the names not declared in the POU's own variable worksheet and looks each one up
        /// in every GlobalVarWorkSheet library item. Only the part before the first '.' is
        /// compared, so "gv.x" is checked as "gv". Each hit is deep-copied into tmpVarList under
        /// its OldVarWorkSheetName. The lists are not checked for an entry already present, so a
        /// variable reached again from another POU is appended again.
        /// </summary>
        private void addUsageVariableTable(Dictionary<string, List<Variable>> tmpVarList, List<string> variableNameList, ILibraryObject lib, POU source, ProgrammingProject project, string sourcePouName)
        {
            //Related PLC category including DataType, Function and FunctionBlock
            //Distinct and pursuit PLC
            IEnumerable<string> usingPLCList = variableNameList.Distinct().Where(n =>
                    !source.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(m =>
                        m.Name.ToString().Equals(n.Contains('.') ? n.Split('.').First() : n)).Any());

            if (usingPLCList.Any())
            {
                foreach (var name in usingPLCList)
                {
                    foreach (ILibraryItem item in (lib).Nodes)
                    {
                        Variable variable;
                        if (((item as LibraryItem).Content is GlobalVarWorkSheet))
                        {
                            if ((item as LibraryItem).Content is GlobalVarWorkSheet && ((item as LibraryItem).Content as GlobalVarWorkSheet).TryGetVariableByName(name, out variable))
                            {
                                // This copy only supplies the dictionary key; the stored entry is
                                // a separate deep copy of the library variable.
                                Variable variableAdd = variable.DeepCopy();
                                variableAdd.OldVarWorkSheetName = variable.OldVarWorkSheetName;
                                // The first variable for a worksheet name creates that name's
                                // list.
                                if (tmpVarList.ContainsKey(variableAdd.OldVarWorkSheetName))
                                {
                                    tmpVarList[variableAdd.OldVarWorkSheetName].Add(variable.DeepCopy());
                                }
                                else
                                {
                                    tmpVarList.Add(variableAdd.OldVarWorkSheetName, new List<Variable>()
                                    {
                                        variable.DeepCopy()
                                    });
                                }
                            }
                        }
                    }
                }
            }

            //Add VariableWorkSheet
            variableNameList.AddRange(
                source.PouInterface.GetVarWorkSheet().VariableWorkSheet.Where(el => el.DataType.ToString() != sourcePouName).Select(el => el.DataType.ToString()));
        }

        /// <summary>
        /// True only when the item holds a POU or DataType whose name equals searchName and differs
        /// from sourceName. A null item, meaning a node that is not a LibraryItem, or any other
        /// content gives false.
        /// </summary>
        private Boolean IsLibraryItemUsage(LibraryItem lib, string searchName, string sourceName)
        {
            Boolean enabled = false;
            if (lib == null)
            {
                return enabled;
            }
            else if(lib.Content is POU)
            {
                if((lib.Content as POU).Name == searchName && (lib.Content as POU).Name != sourceName)
                {
                    enabled = true;
                }
            }
            else if(lib.Content is DataType)
            {
                if ((lib.Content as DataType).Name == searchName && (lib.Content as DataType).Name != sourceName)
                {
                    enabled = true;
                }
            }
            return enabled;
        }

        /// <summary>
        /// Strips an array index first and then a member access, so "motor[3].speed" becomes
        /// "motor[3]"... and then "motor", and "a.b[1]" becomes "a.b" and then "a". The name is
        /// looked up in the local worksheet first, then in the given project's globals. An array
        /// variable yields its base type. A name that is not found, such as a call text like "f()",
        /// yields an empty string.
        /// </summary>
        private string VariableValidChecker(ProgrammingProject project, LocalVarWorkSheet localVarWorkSheet, string searchName)
        {
            Variable searchVariable;
            string result = string.Empty;
            if (searchName.Contains('['))//array
            {
                searchName = searchName.Split('[').First();
            }
            if (searchName.Contains('.'))//dataType
            {
                searchName = searchName.Split('.').First();
            }
            if (localVarWorkSheet.TryGetVariableByName(searchName, out searchVariable))
            {
                if (searchVariable.DataType is ArrayType)
                {
                    result = (searchVariable.DataType as ArrayType).BaseType.ToString();
                }
                else
                {
                    result = searchVariable.DataType.ToString();
                }
            }
            else if (project.GlobalVarManager.TryGetVariableByName(searchName, out searchVariable))
            {
                if (searchVariable.DataType is ArrayType)
                {
                    result = (searchVariable.DataType as ArrayType).BaseType.ToString();
                }
                else
                {
                    result = searchVariable.DataType.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// The Instances element must exist, otherwise this throws. Instances are generated only
        /// when at least one FbInstance element is present. Each element then fills the generated
        /// instance with the same path; elements whose path has no generated instance are skipped.
        /// </summary>
        private void ReadFbInstances(ProgrammingProject project, XDocument doc)
        {
            IEnumerable<XElement> fbInstanceElements = doc.Root.Element(PLCopenXMLTag.Instances).Descendants(PLCopenXMLTag.FbInstance);
            if (fbInstanceElements.Count() != 0)
            {
                project.FbInstanceManager.GenerateFbInstances();
                foreach (var element in fbInstanceElements)
                {
                    var path = element.Attribute(PLCopenXMLTag.Path).Value;
                    FbInstance fbInstance;
                    if (project.FbInstanceManager.TryGetFbInstanceByPath(path, out fbInstance))
                    {
                        this.fbInstanceReader.ReadFbInstance(element, fbInstance);
                    }
                }
            }
        }

        /// <summary>
        /// The file header is optional and skipped when absent.
        /// </summary>
        private void ReadFileHeader(ProgrammingProject project, XDocument doc)
        {
            if (doc.Root.Element(PLCopenXMLTag.FileHeader) != null)
            {
                fileHeaderReader.Read(doc.Root.Element(PLCopenXMLTag.FileHeader), project);
            }
        }

        /// <summary>
        /// The content header is optional and skipped when absent.
        /// </summary>
        private void ReadContentHeader(ProgrammingProject project, XDocument doc)
        {
            if (doc.Root.Element(PLCopenXMLTag.ContentHeader) != null)
            {
                contentHeaderReader.Read(doc.Root.Element(PLCopenXMLTag.ContentHeader), project);
            }
        }

        /// <summary>
        /// The types/pous elements must exist. A POU whose name already exists is skipped entirely,
        /// together with its actions, transitions and methods. A new POU's LD worksheets are bound
        /// to project lookups: its own worksheet for LD, and the LD worksheets of its actions and
        /// transitions for SFC.
        /// </summary>
        public void ReadPouManager(ProgrammingProject project, XDocument doc)
        {
            foreach (XElement pouElement in doc.Root.Element(PLCopenXMLTag.Types).Element(PLCopenXMLTag.POUs).Elements(PLCopenXMLTag.POU))
            {
                POU pou = pouReader.ReadPouElement(pouElement);
                if (!project.PouManager.IsPouExist(pou.Name))
                {
                    project.PouManager.AddPou(pou);
                    ReadActions(pou, pouElement);
                    ReadTransitions(pou, pouElement);
                    ReadMethods(pou, pouElement);

                    //Add variableBinding
                    if ((pou.CodeWorkSheet as LDWorkSheet) != null)
                    {
                        BindingTryGetResourceByName(project, (pou.CodeWorkSheet as LDWorkSheet));
                    }
                    if ((pou.CodeWorkSheet as SFCWorkSheet) != null)
                    {
                        BindingTryGetResourceByName(project, pou.ActionManager.ActionList);
                        BindingTryGetResourceByName(project, pou.TransitionManager.TransitionList);
                    }
                }
            }
        }

        /// <summary>
        /// Binds only actions whose code is an LD worksheet.
        /// </summary>
        private void BindingTryGetResourceByName(ProgrammingProject project, System.Collections.ObjectModel.ObservableCollection<SfcAction> ActionList)
        {
            foreach (SfcAction action in ActionList)
            {
                //Add variableBinding
                if ((action.CodeWorkSheet as LDWorkSheet) != null)
                {
                    BindingTryGetResourceByName(project, (action.CodeWorkSheet as LDWorkSheet));
                }
            }
        }

        /// <summary>
        /// Binds only transitions whose code is an LD worksheet.
        /// </summary>
        private void BindingTryGetResourceByName(ProgrammingProject project, System.Collections.ObjectModel.ObservableCollection<Transition> TransitionList)
        {
            foreach (Transition transition in TransitionList)
            {
                //Add variableBinding
                if ((transition.CodeWorkSheet as LDWorkSheet) != null)
                {
                    BindingTryGetResourceByName(project, (transition.CodeWorkSheet as LDWorkSheet));
                }
            }
        }

        /// <summary>
        /// Each handler is attached only when that event has no subscriber yet. Binding the same
        /// worksheet twice therefore does not stack handlers, and a worksheet already bound
        /// elsewhere keeps its existing handler.
        /// </summary>
        private void BindingTryGetResourceByName(ProgrammingProject project, LDWorkSheet codeWorkSheet)
        {
            if (codeWorkSheet.GraphicLangTryGetVarInLocalAndGlobalEventCount == 0)
            {
                codeWorkSheet.OnGraphicLangTryGetVarInLocalAndGlobalEvent += project.TryGetVarInLocalAndGlobal;
            }
            if (codeWorkSheet.GraphicLangTryGetPouByNameCount == 0)
            {
                codeWorkSheet.OnGraphicLangTryGetPouByNameEvent += project.TryGetPouByName;
            }
            if (codeWorkSheet.GraphicLangTryGetFbPouByNameCount == 0)
            {
                codeWorkSheet.OnGraphicLangTryGetFbPouByNameEvent += project.TryGetFbPouByName;
            }
            if (codeWorkSheet.GraphicLangIsInstructionExistEventCount == 0)
            {
                codeWorkSheet.OnIsInstructionExistEvent += IsInstructionExist;
            }
        }

        /// <summary>
        /// Null means no subscriber, which is treated as false; with several subscribers, a
        /// multicast invoke returns the last handler's result.
        /// </summary>
        private bool IsInstructionExist(string instructionName)
        {
            var result = OnIsInstructionExistEvent?.Invoke(instructionName);
            return result == null ? false : (bool)result;
        }

        /// <summary>
        /// Each Action element is read as an SfcAction. Its Variable child is read separately, and
        /// only its Address is copied onto ActionVar.
        /// </summary>
        public void ReadActions(POU pou, XElement pouElement)
        {
            XElement actionsElement = pouElement.Element(PLCopenXMLTag.Actions);
            if (actionsElement != null)
            {
                foreach (XElement actionElement in actionsElement.Elements(PLCopenXMLTag.Action))
                {
                    SfcAction action = actionReader.ReadActionElement(actionElement);
                    Variable useVariable = variableReader.ReadVariable(actionElement.Element(PLCopenXMLTag.Variable));
                    action.ActionVar.Address = useVariable.Address;
                    pou.ActionManager.ActionList.Add(action);
                }
            }
        }

        /// <summary>
        /// This mirrors ReadActions: only the Variable child's Address is copied onto TransVar.
        /// </summary>
        public void ReadTransitions(POU pou, XElement pouElement)
        {
            XElement transitionsElement = pouElement.Element(PLCopenXMLTag.Transitions);
            if (transitionsElement != null)
            {
                foreach (XElement transitionElement in transitionsElement.Elements(PLCopenXMLTag.Transition))
                {
                    Transition transition = transitionReader.ReadTransitionElement(transitionElement);
                    Variable useVariable = variableReader.ReadVariable(transitionElement.Element(PLCopenXMLTag.Variable));
                    transition.TransVar.Address = useVariable.Address;
                    pou.TransitionManager.TransitionList.Add(transition);
                }
            }
        }

        /// <summary>
        /// Methods are always read, but they are kept only when the POU has a MethodManager.
        /// </summary>
        public void ReadMethods(POU pou, XElement pouElement)
        {
            XElement methodsElement = pouElement.Element(PLCopenXMLTag.Methods);
            if (methodsElement != null)
            {
                foreach (XElement methodsElementElement in methodsElement.Elements(PLCopenXMLTag.Method))
                {
                    Method method = MethodReader.ReadMethodElement(methodsElementElement);
                    pou.MethodManager?.AddMethod(method);
                }
            }
        }

        /// <summary>
        /// The types/dataTypes elements must exist. When a data type's name already exists, the
        /// first definition is kept.
        /// </summary>
        private void ReadDutManager(ProgrammingProject project, XDocument doc)
        {
            foreach (XElement dataTypeElement in doc.Root.Element(PLCopenXMLTag.Types).Element(PLCopenXMLTag.DataTypes).Elements(PLCopenXMLTag.DataType))
            {
                DataType dataType = dataTypeReader.ReadDataType(dataTypeElement);
                if (!project.DutManager.IsDutExist(dataType.Name))
                {
                    project.DutManager.AddDataType(dataType);
                }
            }
        }

        /// <summary>
        /// The Reference element is optional; the '?.' calls give null, and nothing is loaded.
        /// Information elements are loaded before library elements. Nothing is loaded when
        /// LibraryManager is null.
        /// </summary>
        private void ReadLibraryManager(ProgrammingProject project, XDocument doc)
        {
            IEnumerable<XElement> informationElements = doc.Root.Element(PLCopenXMLTag.Reference)?.Descendants("information");
            IEnumerable<XElement> libraryElements = doc.Root.Element(PLCopenXMLTag.Reference)?.Descendants("library");

            if (informationElements != null)
            {
                foreach (XElement informationElement in informationElements)
                {
                    project.LibraryManager?.LoadLibrary(informationElement);
                }
            }
            if (libraryElements != null && libraryElements.Any())
            {
                foreach (XElement libraryElement in libraryElements)
                {
                    project.LibraryManager?.LoadLibrary(libraryElement);
                }
            }
        }

        /// <summary>
        /// The Instances element must exist. The reader gets PouManager before any task is read,
        /// and the optional TaskFileReader syncs after all tasks are added.
        /// </summary>
        private void ReadTaskManager(ProgrammingProject project, XDocument doc)
        {
            IEnumerable<XElement> taskElements = doc.Root.Element(PLCopenXMLTag.Instances).Descendants(PLCopenXMLTag.Task);
            taskReader.PouManager = project.PouManager;
            foreach (XElement taskElement in taskElements)
            {
                project.TaskManager.AddTask(taskReader.ReadTask(taskElement));
            }

            TaskFileReader?.SyncWithTaskXML(project.TaskManager);
        }

        /// <summary>
        /// Reads every GlobalVars element under Instances, at any depth, into the single
        /// GlobalVarManager, passing the error-handling flag through.
        /// </summary>
        private void ReadGlobalVarManager(ProgrammingProject project, XDocument doc, bool isErrorHandle = true)
        {
            IEnumerable<XElement> globalVarWorkSheetElements = doc.Root.Element(PLCopenXMLTag.Instances).Descendants(PLCopenXMLTag.GlobalVars);
            foreach (XElement globalVarWorkSheetElement in globalVarWorkSheetElements)
            {
                globalVarWorkSheetReader.ReadGlobalVarWorkSheet(project, project.GlobalVarManager, globalVarWorkSheetElement, isErrorHandle);
            }
        }
    }
}
