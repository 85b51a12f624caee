namespace PelreLin.DranoVel.Programming.Project.Function.UpdateDevice
{
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.Programming.GraphicLangModel;
    using PelreLin.DranoVel.Programming.Project.BaseReader;
    using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
    using PelreLin.DranoVel.Programming.Project.IspProject;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
    using PelreLin.DranoVel.Programming.Utility.Error;
    using PelreLin.DranoVel.Programming.Utility.Language;
    using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    /// <summary>
    /// Class that provides convert register notation that contains HEX related methods
    /// </summary>
    public class UpdateDeviceProgrammingManager : IUpdateDeviceProgrammingManager
    {
        #region Fields

        /// <summary>
        /// The register search pattern given by the caller. Every use passes
        /// RegexOptions.IgnoreCase; most callers let it match anywhere in the text, while
        /// IsConvertRegisterNotation wraps it in ^ and $ so that an address attribute must match as
        /// a whole.
        /// </summary>
        private readonly string _searchRegexPattern;

        /// <summary>
        /// Direction read by TryConvertRegisterNotation: DecimalToOct and OctToDecimal ask the
        /// address manager to rewrite the text, and any other value leaves the text as it is so
        /// that it is only validated.
        /// </summary>
        private readonly ConvertRegisterNotationType _type;

        /// <summary>
        /// Root of the cloned project XML. The constructor keeps the reference, so every edit made
        /// by the conversion, task, removal and monitor table methods lands in the caller's tree.
        /// Most paths start at the Project child, but monitor tables are read from a
        /// MonitorTableManager child of this element itself.
        /// </summary>
        private readonly XElement _cloneData;

        /// <summary>
        /// Supplies the address manager used to convert and validate registers, the global variable
        /// work sheets whose types filter the GlobalVars groups, and the POU manager whose programs
        /// and function blocks the report methods walk.
        /// </summary>
        private readonly ProgrammingProject _project;

        /// <summary>
        /// The update device report message collection
        /// </summary>
        private Collection<UpdateDeviceReportMessage> _reportMessages;

        /// <summary>
        /// Name of the per-register groups under the AddressComment element;
        /// ConvertRegisterNotationInRegisterComments picks the group whose Location attribute
        /// equals a target register.
        /// </summary>
        private const string AddressCommentCollection = "AddressCommentCollection";

        /// <summary>
        /// Name of the address comment section, looked up directly under the Project element.
        /// </summary>
        private const string AddressComment = "AddressComment";

        /// <summary>
        /// Wrapper element that nests converted Address elements under a parent Address;
        /// HandleAddressComment creates it, and HandleAddressCommentWithDecimalAddress lifts its
        /// converted contents back up to the group.
        /// </summary>
        private const string DecimalAddress = "DecimalAddress";

        /// <summary>
        /// Project child that holds the folder tree; RemovePOUs deletes the VirtualPou entries
        /// found anywhere under it.
        /// </summary>
        private const string FolderLayout = "FolderLayout";

        /// <summary>
        /// Folder-tree entry that names a POU; it is matched on its Name attribute when that POU is
        /// removed.
        /// </summary>
        private const string VirtualPou = "VirtualPou";

        private const int EDecoratingMaxValue = 14;
        /// <summary>
        /// Builds the "old -&gt; new" report text; formatting "A" and "B" gives "A -&gt; B".
        /// AddRegisterAndAPIReportMessagesForLD looks for "-&gt;" in a tip's lastValue to tell text
        /// already built this way from a plain value.
        /// </summary>
        private static string _registerConvertedFormat = "{0} -> {1}";

        /// <summary>
        /// One row of DVP2AS_API.csv as read by GetDVP2AS_API_MAP. Each text column is paired with
        /// the index of the column it came from; the header instance fills only the _Pos members,
        /// and each data row fills both.
        /// </summary>
        public struct DVP2AS_API
        {
            public string DVP_API_Num { get; set; }

            public int     DVP_API_Num_Pos { get; set; }

            /// <summary>
            /// Key of the API map; ConvertAPIForLD looks each block's TypeName up against this
            /// value.
            /// </summary>
            public string DVP_API_Name { get; set; }

            public int     DVP_API_Name_Pos { get; set; }

            public string AS_API_Num { get; set; }

            public int     AS_API_Num_Pos { get; set; }

            /// <summary>
            /// Replacement block type name; an empty value sends ConvertAPIForLD to the branch for
            /// APIs that have no mapping.
            /// </summary>
            public string AS_API_Name { get; set; }

            public int     AS_API_Name_Pos { get; set; }

            /// <summary>
            /// Compared by ConvertAPIForLD with "PASS", "WARN" and the prefix "AUTO"; every other
            /// value takes the default branch there.
            /// </summary>
            public string State { get; set; }

            public int     State_Pos { get; set; }

            public string Scope { get; set; }

            public int     Scope_Pos { get; set; }

            /// <summary>
            /// Error code string copied into tips; the value "3800" also makes ConvertAPIForLD tag
            /// the in and out variables wired to the block.
            /// </summary>
            public string ErrorCode { get; set; }

            public int     ErrorCode_Pos { get; set; }

            /// <summary>
            /// Searched for "APIP" by ConvertAPIForLD, which changes the code or the status chosen
            /// for the block.
            /// </summary>
            public string Reference { get; set; }

            public int     Reference_Pos { get; set; }

            public string Message { get; set; }

            public int     Message_Pos { get; set; }
        }

        /// <summary>
        /// One row of a DVP2ES3_Task CSV. GetDVP2AS_Task_MAP takes the five columns after "Original
        /// Task" at fixed offsets one to five and keys the map by DVP_Ori_Task.
        /// </summary>
        public struct DVP2AS_Task
        {
            public string DVP_Ori_Task { get; set; }

            public int     DVP_Ori_Task_Pos { get; set; }

            /// <summary>
            /// Suffix of the language key "PRG_E_TASK_EXTERNAL_" + Lang_key that
            /// ShowConvertInterruptPouToErrorList puts into a task message.
            /// </summary>
            public string Lang_key { get; set; }

            public int     Lang_key_Pos { get; set; }

            public string DVP_New_Task { get; set; }

            public int     DVP_New_Task_Pos { get; set; }

            public string Warn { get; set; }

            public int     Warn_Pos { get; set; }

            public string ErrorCode { get; set; }

            public int     ErrorCode_Pos { get; set; }

            public string Reference { get; set; }

            public int     Reference_Pos { get; set; }
        }

        /// <summary>
        /// One row of DVP2AS_SD.csv from GetDVP2AS_SD_MAP; DVP_SD is always read from column 0, and
        /// the other five columns start at the "SR" header.
        /// </summary>
        public struct DVP2AS_SD
        {
            public string DVP_SD { get; set; }

            public int     DVP_SD_Pos { get; set; }

            public string AS_SR { get; set; }

            public int     AS_SR_Pos { get; set; }

            public string State { get; set; }

            public int     State_Pos { get; set; }

            public string ErrorCode { get; set; }

            public int     ErrorCode_Pos { get; set; }

            public string Reference { get; set; }

            public int     Reference_Pos { get; set; }

            public string Message { get; set; }

            public int     Message_Pos { get; set; }
        }

        /// <summary>
        /// One row of DVP2AS_SM.csv from GetDVP2AS_SM_MAP, laid out like DVP2AS_SD but found
        /// through the "SM" header.
        /// </summary>
        public struct DVP2AS_SM
        {
            public string DVP_SM { get; set; }

            public int     DVP_SM_Pos { get; set; }

            public string AS_SM { get; set; }

            public int     AS_SM_Pos { get; set; }

            public string State { get; set; }

            public int     State_Pos { get; set; }

            public string ErrorCode { get; set; }

            public int     ErrorCode_Pos { get; set; }

            public string Reference { get; set; }

            public int     Reference_Pos { get; set; }

            public string Message { get; set; }

            public int     Message_Pos { get; set; }
        }

        /// <summary>
        /// One conversion note. AddNewErrorTipAttribute writes its five strings as attributes of
        /// the same names on an XML element, and GetErrorTips rebuilds a list of tips from the
        /// "#@%#"-joined values; the i-th segment of each attribute belongs to the same tip.
        /// </summary>
        public struct ErrorTip
        {
            /// <summary>
            /// Name of an ErrorListItemType member; readers turn it back with Enum.Parse, which
            /// throws on any other text, an empty segment included.
            /// </summary>
            public string convertedStatus { get; set; }

            /// <summary>
            /// Code looked up with ErrorCodeDefinitionManager.TryGetDefinition. An empty code means
            /// none, and the report then falls back to definition 3802 only for Information tips.
            /// </summary>
            public string convertedErrorCode { get; set; }

            /// <summary>
            /// The value before conversion, or for renamed APIs the already built "old -&gt; new"
            /// text; failed register conversions in LD and CFC store an empty string here.
            /// </summary>
            public string lastValue { get; set; }

            /// <summary>
            /// Reference list shown after the definition text in the report's suggestion.
            /// </summary>
            public string convertedRefColumnMsg { get; set; }

            /// <summary>
            /// Type name of an unsupported block; when set, the report points its message at that
            /// block through NotSupportedAPItoGuidMap.
            /// </summary>
            public string convertedUnSupportedAPIName { get; set; }
        }

        /// <summary>
        /// One row of DVP2ES3_SD.csv from GetDVP2ES3_SD_MAP, laid out like DVP2AS_SD; the
        /// WPL-to-DVP3 path looks SD registers up in maps of this type.
        /// </summary>
        public struct DVP2ES3_SD
        {
            public string DVP_SD { get; set; }

            public int     DVP_SD_Pos { get; set; }

            public string AS_SR { get; set; }

            public int     AS_SR_Pos { get; set; }

            public string State { get; set; }

            public int     State_Pos { get; set; }

            public string ErrorCode { get; set; }

            public int     ErrorCode_Pos { get; set; }

            public string Reference { get; set; }

            public int     Reference_Pos { get; set; }

            public string Message { get; set; }

            public int     Message_Pos { get; set; }
        }

        /// <summary>
        /// One row of DVP2ES3_SM.csv from GetDVP2ES3_SM_MAP; the WPL-to-DVP3 path reads AS_SM,
        /// ErrorCode and Reference from the first row stored under each key.
        /// </summary>
        public struct DVP2ES3_SM
        {
            public string DVP_SM { get; set; }

            public int     DVP_SM_Pos { get; set; }

            public string AS_SM { get; set; }

            public int     AS_SM_Pos { get; set; }

            public string State { get; set; }

            public int     State_Pos { get; set; }

            public string ErrorCode { get; set; }

            public int     ErrorCode_Pos { get; set; }

            public string Reference { get; set; }

            public int     Reference_Pos { get; set; }

            public string Message { get; set; }

            public int     Message_Pos { get; set; }
        }
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the UpdateDeviceProgrammingManager class
        /// </summary>
        /// <param name="cloneData">The clone data</param>
        /// <param name="project">The project</param>
        /// <param name="searchRegexPattern">The search regex pattern.</param>       
        /// <param name="convertRegisterNotationType">The convert register notation type</param>
        public UpdateDeviceProgrammingManager(XElement cloneData, ProgrammingProject project, string searchRegexPattern, ConvertRegisterNotationType convertRegisterNotationType)
        {
            // The arguments are stored without checks. The public methods dereference _cloneData
            // and _project directly, so both must be set before any of them runs.
            _cloneData = cloneData;
            _project = project;
            _searchRegexPattern = searchRegexPattern;
            _type = convertRegisterNotationType;
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the update device report message collection
        /// </summary>
        public Collection<UpdateDeviceReportMessage> ReportMessages
        {
            get
            {
                // Created on first access so that every method adds to one collection that lives
                // as long as this manager. Nothing clears it, so calling GetReportMessages twice
                // appends the POU messages twice.
                if (this._reportMessages == null)
                {
                    this._reportMessages = new Collection<UpdateDeviceReportMessage>();
                }
                return this._reportMessages;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Convert register notation in POUs
        /// </summary>
        /// <param name="elements">Elements which is local variable or result of POU.</param>
        public void ConvertRegisterNotationInPOUs(IEnumerable<XElement> elements)
        {
            // A null sequence is ignored. Each element is treated as a POU-like node with an
            // Interface and a Body: its local variables are converted first, then its body.
            // ConvertRegisterNotationInBody calls back here with SFC actions and transitions, so
            // those are converted the same way.
            if (elements != null)
            {
                foreach (var item in elements)
                {
                    this.ConvertRegisterNotationInLocalVars(item);
                    this.ConvertRegisterNotationInBody(item);
                }
            }
        }

        /// <summary>
        /// Convert register notation in variables to cloned data.
        /// </summary>
        public void ConvertRegisterNotationInGlobarVars()
        {
            // Follows Project, Instances, Configurations, Configuration and Resource in turn;
            // Element returns null for a missing level, so any gap makes the next call throw.
            var globalVarsCollection = this._cloneData.Element(PLCopenXMLTag.Project).Element(PLCopenXMLTag.Instances).Element(PLCopenXMLTag.Configurations).Element(PLCopenXMLTag.Configuration).Element(PLCopenXMLTag.Resource).Elements(PLCopenXMLTag.GlobalVars);
            // Lazy query over the global variable work sheets; it runs again for each Contains
            // call below, so it reflects the work sheets as they are at that moment.
            var globarVarTypes = this._project.GlobalVarManager.GlobalVarWorkSheetList.Select(t => t.Type.ToString());
            if (globalVarsCollection != null && globarVarTypes != null)
            {
                foreach (var item in globalVarsCollection)
                {
                    var itemType = item.Attribute(PLCopenXMLTag.Type);
                    // && binds tighter than ||, so this reads "typed and the type is known, or
                    // untyped": a GlobalVars group without a Type attribute is always converted.
                    if (itemType != null && globarVarTypes.Contains(itemType.Value) || itemType == null)
                    {
                        // The group's Name becomes the source shown in each message, or null when
                        // the group has none.
                        this.ConvertRegisterNotationForVariables(item.Elements(PLCopenXMLTag.Variable), item.Attribute(PLCopenXMLTag.Name)?.Value, SourceType.GlobalVar);
                    }
                }
            }
        }

        /// <summary>
        /// Convert the task configuration by task setting in TaskFile.xml.
        /// </summary>
        /// <param name="taskFileReader">The object that provides to read TaskFile.xml</param>
        public void ConvertTaskConfig(TaskFileReader taskFileReader)
        {
            // Same fixed path as for the global variables; a missing level throws here.
            var originalResource = this._cloneData.Element(PLCopenXMLTag.Project).Element(PLCopenXMLTag.Instances).Element(PLCopenXMLTag.Configurations).Element(PLCopenXMLTag.Configuration).Element(PLCopenXMLTag.Resource);
            // Lazy query over the old tasks; GetConvertedTaskConfig enumerates it once and the
            // Remove below enumerates it again.
            var oldTasks = originalResource.Elements(PLCopenXMLTag.Task);

            // When TaskFile.xml can't be read, the clone's tasks stay exactly as they were.
            if (this.GetConvertedTaskConfig(taskFileReader, oldTasks, out IEnumerable<XElement> newTasks))
            {
                // Removes every Task child of the resource and then appends the tasks read from
                // TaskFile.xml. Those elements still belong to the task document, so Add puts
                // copies of them into the clone.
                oldTasks.Remove();
                originalResource.Add(newTasks);
            }
        }

        /// <summary>
        /// Remove POUs by programming launguage of POU.
        /// </summary>
        /// <param name="lauguageName">The programming lauguage name of POU</param>
        public void RemovePOUsByLanguage(string lauguageName)
        {
            // Requires the clone to have Project, Types and POUs elements.
            XElement cloneProject = this._cloneData.Element(PLCopenXMLTag.Project);
            // A POU is taken when any of its descendants has a name equal to the given string,
            // which is compared as a name without a namespace; ToArray fixes the list before
            // anything is removed.
            var willRemovePOUElements = cloneProject.Element(PLCopenXMLTag.Types).Element(PLCopenXMLTag.POUs).Elements(PLCopenXMLTag.POU).Where(e =>
                e.Descendants().Any(a => a.Name == lauguageName)).ToArray();
            // Also removes the POU's folder entries and its task instances.
            RemovePOUs(cloneProject, willRemovePOUElements);
        }

        /// <summary>
        /// Remove library related elements
        /// </summary>
        public void RemoveLibraries()
        {
            // Removes every "information" element directly under the project's Reference element;
            // both Project and Reference must exist.
            this._cloneData.Element(PLCopenXMLTag.Project).Element(PLCopenXMLTag.Reference).Elements("information").Remove();
        }

        /// <summary>
        /// Convert register notation in register comments.
        /// </summary>
        /// <param name="targetRegisters">Target registers which wiil convert notation.</param>
        public void ConvertRegisterNotationInRegisterComments(string[] targetRegisters)
        {
            // Groups are found under Project/AddressComment; the query is lazy and runs again for
            // each target register.
            var originalCollection = this._cloneData.Element(PLCopenXMLTag.Project).Element(AddressComment).Elements(AddressCommentCollection);
            // Each target register selects at most one group, and registers with no group are
            // skipped.
            foreach (var item in targetRegisters)
            {
                // Every group must carry a Location attribute, or reading its Value throws.
                var comments = originalCollection.FirstOrDefault(c => c.Attribute("Location").Value == item);
                if (comments != null)
                {
                    List<XElement> newAddresses = new List<XElement>();
                    // ToArray takes a snapshot, because both handlers remove or move Address
                    // elements of this group while the loop runs.
                    foreach (var address in comments.Elements("Address").ToArray())
                    {
                        // An Address that already wraps children in DecimalAddress has those
                        // children converted and lifted to the group; a plain Address is converted
                        // itself and regrouped under a parent address.
                        var decimalAddressElement = address.Element(DecimalAddress);
                        if (decimalAddressElement != null)
                        {
                            this.HandleAddressCommentWithDecimalAddress(comments, address, decimalAddressElement);
                        }
                        else
                        {
                            this.HandleAddressComment(newAddresses, address);
                        }
                    }
                    // Parent addresses built by HandleAddressComment are added only after the
                    // loop, so the loop never visits them.
                    comments.Add(newAddresses);
                }
            }
        }

        /// <summary>
        /// Convert register notation in monitor table cloned data.
        /// </summary>
        public void ConvertRegisterNotationInMonitorTables()
        {
            // Read from a MonitorTableManager child of the clone root itself, not from the Project
            // element.
            var monitorTables = this._cloneData.Element("MonitorTableManager").Elements("MonitorTable");
            // No monitor tables means there is nothing to do.
            if (monitorTables.Any())
            {
                // Only items whose Source and Name are both empty are converted, so only rows
                // given by a raw address change; every MonitorItem must carry both attributes.
                var monitorItems = monitorTables.Elements("MonitorItem").Where(i => string.IsNullOrEmpty(i.Attribute("Source").Value) && string.IsNullOrEmpty(i.Attribute("Name").Value));
                foreach (var item in monitorItems)
                {
                    var addressAttr = item.Attribute("Address");
                    // Only a Converted result writes the new address; failed and unmatched
                    // addresses are left alone and not reported.
                    if (this.IsConvertRegisterNotation(addressAttr, out string newAddress) == UpdateDeviceConvertResult.Converted)
                    {
                        addressAttr.Value = newAddress;
                    }
                }
            }
        }
        /// <summary>
        /// Get the update device report message collection after converted the nesscessary data.
        /// </summary>
        /// <returns>The update device report message collection</returns>
        public Collection<UpdateDeviceReportMessage> GetReportMessages()
        {
            // Appends the LD, SFC and CFC messages read from the POU work sheets to the shared
            // collection on every call.
            this.AddPouReportMessages();
            return this.ReportMessages;
        }

        /// <summary>
        /// Runs the WPL-to-DVP3 path in the order its report needs: the POU bodies are rewritten
        /// and handed back through the PouReader first, then the messages are read from the convert
        /// data built from those bodies. Both steps append to the shared ReportMessages, which is
        /// returned.
        /// </summary>
        public Collection<UpdateDeviceReportMessage> ConvertRegisterAndAPIForWPLToDVP3AndGetReportMsg(PouReader pouReader, ErrorCodeDefinitionManager errorCodeDefManager, String CSV_DevName, String devName, Dictionary<string, string> POUName2TaskNameMap, List<string> DeletedSyvoNiaFBName)
        {
            // Rewrites SD/SM registers and APIs in program and function block bodies, then adds
            // variable warnings.
            this.ReplaceAllAPIAndSRegisterNotationFromWPLToDVP3(this._project.PouManager, pouReader, CSV_DevName, devName);

            // Reads the tips written by the previous step and turns them into task, register and
            // API messages.
            this.AddPoutRegisterAndAPIReportMessages(errorCodeDefManager, CSV_DevName, POUName2TaskNameMap, DeletedSyvoNiaFBName);
            return this.ReportMessages;
        }


        /// <summary>
        /// Convert register notation in global variable clone XElement nd Get the update device report message collection
        /// </summary>
        public void ConvertAndAddGlobarVarsReportMessages()
        {
            // DescendantsAndSelf finds GlobalVars elements at any depth, unlike the fixed path
            // that ConvertRegisterNotationInGlobarVars follows.
            var globalVarArrayCollection = this._cloneData.DescendantsAndSelf(PLCopenXMLTag.GlobalVars);
            var globarVarTypes = this._project.GlobalVarManager.GlobalVarWorkSheetList.Select(t => t.Type.ToString());
            if (globalVarArrayCollection != null && globarVarTypes != null)
            {
                foreach (var item in globalVarArrayCollection)
                {
                    var itemType = item.Attribute(PLCopenXMLTag.Type);
                    // Same filter as there: typed groups need a work sheet of that type, and
                    // untyped groups always pass.
                    if (itemType != null && globarVarTypes.Contains(itemType.Value) || itemType == null)
                    {
                        // Only adds warnings; no address is rewritten on this path.
                        this.ConvertRegisterNotationForVariables_DVP1DVP2ToDVP3(item.Elements(PLCopenXMLTag.Variable), item.Attribute(PLCopenXMLTag.Name)?.Value, SourceType.GlobalVar);
                    }
                }
            }
        }

        /// <summary>
        /// Convert register notation in local variable clone XElement nd Get the update device report message collection
        /// </summary>
        public void ConvertAndAddLocalVarsReportMessages()
        {
            // Every POU element at any depth under the clone.
            var pouCollection = this._cloneData.DescendantsAndSelf(PLCopenXMLTag.POU);
            if (pouCollection != null)
            {
                foreach (var pou in pouCollection)
                {
                    // The POU name becomes the source of each variable warning.
                    String mPouName = pou.Attribute(PLCopenXMLTag.Name)?.Value;
                    var interfaceCollection = pou.DescendantsAndSelf(PLCopenXMLTag.Interface);
                    if (interfaceCollection != null)
                    {
                        foreach (var itf in interfaceCollection)
                        {
                            // Only variables directly under LocalVars in each Interface are
                            // checked, whereas ConvertRegisterNotationInLocalVars takes every
                            // Variable below the Interface.
                            this.ConvertRegisterNotationForVariables_DVP1DVP2ToDVP3(itf.Elements(PLCopenXMLTag.LocalVars).Elements(PLCopenXMLTag.Variable), mPouName, SourceType.LocalVar);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Convert register notation in variables collection.
        /// </summary>
        /// <param name="variables">The variables collection</param>
        /// <param name="source">The source location of variable</param>
        /// <param name="sourceType">The type of source location</param>
        private void ConvertRegisterNotationForVariables_DVP1DVP2ToDVP3(IEnumerable<XElement> variables, string source, SourceType sourceType)
        {
            // Nothing in the XML changes here; the method only adds warnings for variables whose
            // derived type is STEP and whose address starts with S. Null or empty input adds
            // nothing.
            if (variables != null && variables.Any())
            {
                // 1-based row number; it advances for every variable, with or without an address,
                // so it gives the variable's position in the list.
                var lineToken = 1;
                foreach (var variable in variables)
                {
                    var address = variable.Attribute(PLCopenXMLTag.Address);
                    if (address != null)
                    {
                        string name = variable.Attribute(PLCopenXMLTag.Name)?.Value;

                        // First Derived type reference found anywhere under the variable.
                        var aaa = variable.Descendants(PLCopenXMLTag.Derived).FirstOrDefault();
                        // Applies when the variable has a derived type and its address starts with
                        // S in either case; Substring(0, 1) is safe because the address was
                        // checked for empty first.
                        if (aaa != null && !string.IsNullOrEmpty(address.Value) && address.Value.Substring(0, 1).ToUpper() == "S")
                        {
                            string bb = aaa.Attribute(PLCopenXMLTag.Name)?.Value;

                            // The derived type name is compared with STEP after upper-casing, so
                            // any case matches.
                            if (bb != null && bb.ToUpper() == "STEP")
                            {
                                // The description is the variable name, ": ", then the localized
                                // text.
                                string msg = name + ": " + UIFrameworkManager.LanguageManager.GetString("PRG_E_STEP_To_S_NOT_SUPPORTED");
                                var message = this.GetVariableReportMessage(ErrorListItemType.Warning, source, sourceType, lineToken, msg);
                                // The suggestion is a localized string that asks for manual
                                // conversion.
                                message.Suggestion = UIFrameworkManager.LanguageManager.GetString("PRG_E_LD_CONVERT_MANUALLY");
                                this.ReportMessages.Add(message);
                            }
                        }

                    }

                    // Advances after every variable, including those that raised no warning.
                    lineToken++;
                }
            }
        }
        /// <summary>
        /// Convert register notation for LD.
        /// </summary>
        /// <param name="firstElementInBody">The element. The child node of body</param>
        private void ConvertRegisterNotationForLD(XElement firstElementInBody)
        {
            
            // Handles each direct LD network child of the body, then that network's inline ST
            // blocks.
            foreach (var network in firstElementInBody.Elements(PLCopenXMLTag.LDNetwork))
            {
                // Variable and Expression elements at any depth in the network.
                var elements = network.Descendants().Where(e => e.Name == PLCopenXMLTag.Variable || e.Name == PLCopenXMLTag.Expression);
                if (elements != null && elements.Any())
                {

                    foreach (var e in elements)
                    {
                        // The pattern may match anywhere in the value, but the whole value goes to
                        // the converter, so a value holding more than a register usually fails
                        // validation and is tagged as a warning.
                        if (!string.IsNullOrEmpty(e.Value) && Regex.IsMatch(e.Value, this._searchRegexPattern, RegexOptions.IgnoreCase))
                        {
                            // Succeeds when the converted value is a valid address whose '@'
                            // suffix is in range.
                            if (this.TryConvertRegisterNotation(e.Value, out string result))
                            {
                                // A valid value that converts to itself leaves no tip and no
                                // change.
                                if (e.Value != result)
                                {
                                    ErrorTip errorTip;
                                    errorTip = new ErrorTip();

                                    // Information tip; lastValue keeps the original text, which is
                                    // read here before the value is overwritten below.
                                    errorTip.convertedStatus = ErrorListItemType.Information.ToString();
                                    errorTip.convertedErrorCode = "";
                                    errorTip.lastValue = e.Value;
                                    errorTip.convertedRefColumnMsg = "";
                                    errorTip.convertedUnSupportedAPIName = "";

                                    // Tips go on the element that owns the Variable or Expression;
                                    // a second tip on the same element is appended as a further
                                    // "#@%#" segment.
                                    this.AddNewErrorTipAttribute(e.Parent, errorTip);

                                    // Setting Value replaces the element's content with the
                                    // converted text.
                                    e.Value = result;
                                }
                            }
                            else
                            {
                                ErrorTip errorTip;
                                errorTip = new ErrorTip();

                                // Warning tip with an empty lastValue; the text itself is left
                                // unchanged.
                                errorTip.convertedStatus = ErrorListItemType.Warning.ToString();
                                errorTip.convertedErrorCode = "";
                                errorTip.lastValue = "";
                                errorTip.convertedRefColumnMsg = "";
                                errorTip.convertedUnSupportedAPIName = "";

                                this.AddNewErrorTipAttribute(e.Parent, errorTip);
                                
                            }
                        }
                    }

                }

                // Inline ST inside this network is converted after the simple elements, with its
                // own report messages.
                this.ConvertRegisterNotationForInlineBlock(network);
            }
           
        }
        /// <summary>
        /// Convert register notation for CFC.
        /// </summary>
        /// <param name="firstElementInBody">The element. The child node of body</param>
        private void ConvertRegisterNotationForCFC(XElement firstElementInBody)
        {
            // Direct children of the body whose local name is InVariable or OutVariable; comparing
            // LocalName ignores any namespace on the element.
            var elements = firstElementInBody.Elements().Where(x => x.Name.LocalName.Equals(PLCopenXMLTag.InVariable) || x.Name.LocalName.Equals(PLCopenXMLTag.OutVariable));
            int i = elements.Count();

            foreach (var expression in elements)
            {
                // Only the first Expression child of each variable is examined, and variables
                // without one are skipped.
                var e = expression.Elements(PLCopenXMLTag.Expression).FirstOrDefault();

                // Same test as in LD: an unanchored, case-insensitive match anywhere in the
                // expression text.
                if (e != null && !string.IsNullOrEmpty(e.Value) && Regex.IsMatch(e.Value, this._searchRegexPattern, RegexOptions.IgnoreCase))
                {
                    if (this.TryConvertRegisterNotation(e.Value, out string result))
                    {
                        if (e.Value != result)
                        {
                            ErrorTip errorTip;
                            errorTip = new ErrorTip();

                            // Information tip that keeps the original text as lastValue, taken
                            // before the expression is overwritten.
                            errorTip.convertedStatus = ErrorListItemType.Information.ToString();
                            errorTip.convertedErrorCode = "";
                            errorTip.lastValue = e.Value;
                            errorTip.convertedRefColumnMsg = "";
                            errorTip.convertedUnSupportedAPIName = "";

                            // The tip goes on the InVariable or OutVariable element that owns the
                            // expression.
                            this.AddNewErrorTipAttribute(e.Parent, errorTip);

                            e.Value = result;
                        }
                    }
                    else
                    {
                        ErrorTip errorTip;
                        errorTip = new ErrorTip();

                        // A failed conversion gives a Warning tip with an empty lastValue, and the
                        // expression keeps its text.
                        errorTip.convertedStatus = ErrorListItemType.Warning.ToString();
                        errorTip.convertedErrorCode = "";
                        errorTip.lastValue = "";
                        errorTip.convertedRefColumnMsg = "";
                        errorTip.convertedUnSupportedAPIName = "";

                        this.AddNewErrorTipAttribute(e.Parent, errorTip);
                        
                    }
                }
            }
        }

        /// <summary>
        /// Convert register notation for LD with inline block.
        /// </summary>
        /// <param name="network">The network. The child node is code segment element</param>
        private void ConvertRegisterNotationForInlineBlock(XElement network)
        {
            // STCode children of every Block in the network, at any depth; blocks without STCode
            // are skipped.
            var stCodeElements = network.Descendants(PLCopenXMLTag.Block).Where(b => b.Element(PLCopenXMLTag.STCode) != null).Select(b => b.Element(PLCopenXMLTag.STCode));
            // Counts inline blocks from 1 within this network; the count appears in
            // InlineBlockPosition as "TypeName (n)".
            int blockIndex = 0;
            // Shared by the blocks but cleared and rebuilt for each block's text.
            Dictionary<int, int> newlineMappings = new Dictionary<int, int>();
            if (stCodeElements != null && stCodeElements.Any())
            {
                foreach (var stCodeElement in stCodeElements)
                {
                    // Working copy of the block text; each rewrite replaces it, and it is written
                    // back once at the end.
                    string sourceText = stCodeElement.Value;
                    // Matches are found in the original text, so their Index values refer to it.
                    // lengthDiff tracks how far earlier edits have shifted later matches: if a
                    // 2-character match becomes 3 characters, a match found at index 10 now starts
                    // at 11.
                    var matchs = Regex.Matches(sourceText, this._searchRegexPattern, RegexOptions.IgnoreCase);
                    int lengthDiff = 0;
                    // Becomes 1 for the first block.
                    blockIndex += 1;

                    // Updates newline(\n) mappings
                    UpdateNewlineMappings(newlineMappings, sourceText);

                    // Matches come in ascending order, which the running lengthDiff relies on.
                    foreach (Match match in matchs)
                    {
                        // Each match is converted from its own text, independently of the others.
                        if (this.TryConvertRegisterNotation(match.Value, out string result))
                        {
                            // if no convert, do not add report message
                            if (match.Value != result)
                            {
                                // Position of this match in the text as already edited.
                                var index = match.Index + lengthDiff;
                                // Removing and then inserting at the same index splices the
                                // converted text in place.
                                sourceText = sourceText.Remove(index, match.Length).Insert(index, result);
                                // Adds this edit's growth or shrinkage; a 2-character match
                                // replaced by 3 characters adds 1.
                                lengthDiff += result.Length - match.Length;
                                // The line comes from the original match position and the newline
                                // table of the original text, so edits earlier in the text don't
                                // move it.
                                var line = GetLineInReportMessageForInlineST(newlineMappings, match);
                                // Description "old -> new".
                                var description = string.Format(_registerConvertedFormat, match.Value, result);
                                // Offset is in the converted text and the address is the converted
                                // value, so the message's Length is the new text's length.
                                this.AddReportMessagesForInlineST(network, blockIndex, stCodeElement, description, index, result, line, ErrorListItemType.Information);
                            }
                        }
                        else
                        {
                            // A failure leaves the text unchanged, but its offset still moves by
                            // the earlier edits.
                            var line = GetLineInReportMessageForInlineST(newlineMappings, match);
                            // The warning keeps the original match as both description and
                            // address.
                            this.AddReportMessagesForInlineST(network, blockIndex, stCodeElement, match.Value, match.Index + lengthDiff, match.Value, line, ErrorListItemType.Warning);
                        }
                    }

                    // Written back only when something changed; setting Value replaces the STCode
                    // content with plain text.
                    if (sourceText != stCodeElement.Value)
                    {
                        stCodeElement.Value = sourceText;
                    }
                }
            }
        }

        /// <summary>
        /// Get the line in report message for inline ST.
        /// </summary>
        /// <param name="newlineMappings">The newline(\n) mappings. The key is line index start from 0, value is the number of character</param>
        /// <param name="match">The current match</param>
        /// <returns>The line in report message</returns>
        /// <remarks>Because should be same with generating error list. It start from 1. So should +1 for index result</remarks>
        private static int GetLineInReportMessageForInlineST(Dictionary<int, int> newlineMappings, Match match)
        {
            // The end character index of matched
            int index = match.Index + match.Length;
            // Halves the key range until the newline around the match's end is found. The end
            // index is compared with the recorded '\n' positions, and the result is 1-based, with
            // 1 meaning before the first recorded newline. For "AB\nCD" the table is {0:2}: "AB"
            // ends at 2, equals that entry and gives 1, while "CD" ends at 5, lies past it and
            // gives 2.
            int startIndex = 0;
            // Exclusive upper bound of the keys 0..Count-1; middleIndex stays below it.
            int endIndex = newlineMappings.Count();
            int lineIndexInCode = 0;
            int middleIndex = 0;
            int middleValue = 0;

            if (endIndex == 0)
            {
                return 1;
            }

            while (true)
            {
                // Binary Search
                middleIndex = (startIndex + endIndex) / 2;
                // Position of the newline that closes line middleIndex, counted from 0.
                middleValue = newlineMappings[middleIndex];
                // The match ends after this newline, so it lies on a later line.
                if (index > middleValue)
                {
                    if (startIndex < middleIndex)
                    {
                        // The middle between start and middle
                        startIndex = middleIndex;
                        continue;
                    }
                    else
                    {
                        // Case:
                        // The start index key's character count is 10, the end index's character cout is 20
                        // The index is the lastest character of key "2" name ";"
                        // Will keep startIndex < middleIndex, so can not match anyone
                        // If this stat, takes the middleIndex to line number
                        lineIndexInCode = middleIndex + 1;
                        break;
                    }
                }
                else if (index < middleValue)
                {
                    if (endIndex > middleIndex)
                    {
                        // The middle between end and middle
                        endIndex = middleIndex;
                        continue;
                    }
                    else
                    {
                        // The middle == end
                        lineIndexInCode = middleIndex;
                        break;
                    }
                }
                else
                {
                    // A match that ends exactly at a newline belongs to the line that newline
                    // closes.
                    lineIndexInCode = middleIndex;
                    break;
                }
            }

            // Turns the 0-based line into the 1-based numbering used by the error list.
            return lineIndexInCode + 1;
        }

        /// <summary>
        /// Updates newline(\n) mappings
        /// </summary>
        /// <param name="newlineMappings">The newline(\n) mappings. The key is line index start from 0, value is the number of character</param>
        /// <param name="content">The content</param>
        private static void UpdateNewlineMappings(Dictionary<int, int> newlineMappings, string content)
        {
            // 0-based key for the next newline found.
            int lineIndex = 0;
            // The search below starts one past this value, so a '\n' at index 0 is never recorded.
            int lastLineIndexInt = 0;

            // The table is reused from block to block, so old entries are dropped first.
            newlineMappings.Clear();
            if (content.Length != 0)
            {
                while (lastLineIndexInt <= content.Length)
                {
                    // The start never exceeds the string's length, because the last newline found
                    // is a valid index; IndexOf returns -1 once no newline remains.
                    lastLineIndexInt = content.IndexOf('\n', lastLineIndexInt + 1);
                    if (lastLineIndexInt == -1)
                    {
                        break;
                    }

                    // Records the index of each '\n' in order; for "AB\nCD\nEF" the table becomes
                    // {0:2, 1:5}.
                    newlineMappings.Add(lineIndex++, lastLineIndexInt);
                }
            }
        }

        /// <summary>
        /// Add report messages for inline ST in LD.
        /// </summary>
        /// <param name="network">The network contain inline block.</param>
        /// <param name="blockIndex">The index of inline block</param>
        /// <param name="stCode">The element will be convert notation</param>
        /// <param name="description">The description</param>
        /// <param name="textIndex">The text index.</param>
        /// <param name="address">The address which did convert notation</param>  
        /// <param name="line">The line in ST</param>
        /// <param name="sourceType">The source type to judgement MessageType will be convert, convert faile or convert success</param>
        private void AddReportMessagesForInlineST(XElement network, int blockIndex, XElement stCode, string description, int textIndex, string address, int line, ErrorListItemType sourceType)
        {
            // Messages are only added for networks inside a POU element; other networks are
            // dropped silently.
            var pou = network.Ancestors(PLCopenXMLTag.POU).FirstOrDefault();
            if (pou != null)
            {
                // The Block that owns the STCode element.
                var block = stCode.Parent;
                if(block != null)
                {
                    int networkIndex;
                    var networkIndexAttr = network.Attribute(PLCopenXMLTag.LocalID);
                    // The network's LocalID, or 0 when it is missing or not an integer; it becomes
                    // the message's Net.
                    var networkIndexInt = networkIndexAttr != null && int.TryParse(networkIndexAttr.Value, out networkIndex) ? networkIndex : 0;
                    string pouName = pou.Attribute(PLCopenXMLTag.Name)?.Value;
                    string pouType = pou.Attribute(PLCopenXMLTag.POUType)?.Value;
                    string blockTypeName = block.Attribute(PLCopenXMLTag.TypeName)?.Value;
                    // The block's GlobalID, or a fresh GUID when it is absent or can't be parsed.
                    Guid globalId = GetOrCreateElementGlobalID(block.Attribute(PLCopenXMLTag.GlobalID));
                    // Action or transition name when the network sits inside an SFC member,
                    // otherwise empty.
                    string memberName = GetSFCMemberName(pou, block);
                    // Function blocks are reported under FunctionBlocks, and every other POU type
                    // under Programs.
                    var summaryType = pouType == PLCopenXMLTag.FunctionBlock ? UpdateDeviceReportSummaryType.FunctionBlocks : UpdateDeviceReportSummaryType.Programs;

                    // Offset and Length locate the address in the converted block text, while Line
                    // is counted in the original text.
                    this.ReportMessages.Add(new UpdateDeviceReportMessage()
                    {
                        Description = description,
                        ItemType = sourceType,
                        Source = pouName,
                        SourceType = SourceType.Pou,
                        SummaryType = summaryType,
                        Member = memberName,
                        Offset = textIndex,
                        Length = address.Length,
                        InlineBlockPosition = string.Format("{0} ({1})", blockTypeName, blockIndex),
                        Line = line,
                        ErrorItem = address,
                        Guid = globalId,
                        Net = networkIndexInt
                    });
                }
            }
        }

        /// <summary>
        /// Gets or create the element's Global ID
        /// </summary>
        /// <param name="globalIDAttr">The GlobalID attribute of element</param>
        /// <returns>The element's GlobalID</returns>
        private static Guid GetOrCreateElementGlobalID(XAttribute globalIDAttr)
        {
            // A missing or unparsable attribute yields Guid.NewGuid(), so two calls for the same
            // element give different values; the attribute itself is never written.
            Guid elementGlobalID;
            return globalIDAttr == null || !Guid.TryParse(globalIDAttr.Value, out elementGlobalID) ? Guid.NewGuid() : elementGlobalID;
        }

        /// <summary>
        /// Gets the name of the SFC action or transition that contains the target element.
        /// </summary>
        /// <param name="pou">The POU element</param>
        /// <param name="targetElement">The target element</param>
        /// <returns>The member name, or an empty string for other languages</returns>
        private static string GetSFCMemberName(XElement pou, XElement targetElement)
        {
            // Stays empty unless the POU has an Actions or Transitions child, which is how an SFC
            // POU is recognised here.
            string memberName = string.Empty;

            if (pou.Element(PLCopenXMLTag.Actions) != null || pou.Element(PLCopenXMLTag.Transitions) != null)
            {
                // The nearest enclosing Action wins; a Transition is only looked for when there is
                // none.
                var actionAncestors = targetElement.Ancestors(PLCopenXMLTag.Action).FirstOrDefault();
                if (actionAncestors != null)
                {
                    // Null when the action has no Name attribute.
                    memberName = actionAncestors.Attribute(PLCopenXMLTag.Name)?.Value;
                }
                else
                {
                    var transitionAncestors = targetElement.Ancestors(PLCopenXMLTag.Transition).FirstOrDefault();
                    if (transitionAncestors != null)
                    {
                        memberName = transitionAncestors.Attribute(PLCopenXMLTag.Name)?.Value;
                    }
                }
            }
            return memberName;
        }

        /// <summary>
        /// Convert register notation for ST.
        /// </summary>
        /// <param name="bodyInST">The body. The child node is code segment element</param>
        private void ConvertRegisterNotationForST(XElement bodyInST)
        {
            // Value joins every text node under the body, so the offsets below refer to that
            // combined text.
            string sourceText = bodyInST.Value;
            // Comment tokens of the ST code; a match inside one is skipped and left as written.
            var stTokens = (new StScanner()).GetCommentHiddenTokens(sourceText);
            // Matches are found in the original text, and lengthDiff shifts their indexes as
            // earlier matches are rewritten, as in the inline ST case.
            var matchs = Regex.Matches(sourceText, this._searchRegexPattern, RegexOptions.IgnoreCase);
            int lengthDiff = 0;
            // Reset for each match below.
            var isMatchComment = false;

            foreach (Match match in matchs)
            {
                isMatchComment = false;

                // Without comment tokens every match is converted.
                if (stTokens != null && stTokens.Any())
                {
                    // Start of the match in the edited text.
                    var matchIndex = match.Index + lengthDiff;
                    var matchEndIndex = matchIndex + match.Value.Length - 1 + lengthDiff;

                    // Only support has ttributes are Text and StartIndex.
                    foreach (var token in stTokens)
                    {
                        // Token positions are shifted the same way as the match positions before
                        // the two spans are compared.
                        var tokenIndex = token.StartIndex + lengthDiff;
                        var tokenEndIndex = tokenIndex + token.Text.Length - 1 + lengthDiff;

                        // The content is match matched
                        if (matchIndex >= tokenIndex && matchEndIndex <= tokenEndIndex)
                        {
                            // The match lies inside a comment, so the remaining tokens need not be
                            // checked.
                            isMatchComment = true;
                            break;
                        }
                    }

                    if (isMatchComment)
                    {
                        // Comment text is neither converted nor reported.
                        continue;
                    }
                }

                // Each match is converted from its own text.
                if (this.TryConvertRegisterNotation(match.Value, out string result))
                {
                    // if no convert, do not add report message
                    if (match.Value != result)
                    {
                        // Splice point in the edited text.
                        int index = match.Index + lengthDiff;
                        // Replaces the match in place.
                        sourceText = sourceText.Remove(index, match.Length).Insert(index, result);
                        // Later matches move by the change in length.
                        lengthDiff += result.Length - match.Length;
                        // Information message whose offset and address refer to the converted
                        // text, with description "old -> new".
                        this.AddReportMessagesForST(bodyInST, index, result, string.Format(_registerConvertedFormat, match.Value, result), ErrorListItemType.Information);
                    }
                }
                else
                {
                    // Warning for text that matched the pattern but can't become a valid address;
                    // the source keeps that text.
                    this.AddReportMessagesForST(bodyInST, match.Index + lengthDiff, match.Value, match.Value, ErrorListItemType.Warning);
                }
            }

            // Written only when changed; setting Value replaces all content of the body element
            // with one text node.
            if (sourceText != bodyInST.Value)
            {
                bodyInST.Value = sourceText;
            }
        }

        /// <summary>
        /// Try convert register notation.
        /// </summary>
        /// <param name="value">The result search from text</param>
        /// <param name="result">The result convert by.</param>
        /// <returns>The result of convert.True is convert success, else is convert fail.</returns>
        private bool TryConvertRegisterNotation(string value, out string result)
        {
            // Starts as the input, so the directions that don't convert still have a value to
            // validate.
            result = value;
            if (this._type == ConvertRegisterNotationType.DecimalToOct)
            {
                result = this._project.AddressManager.ConvertRegisterDecimalToOct(value);
            }
            else if (this._type == ConvertRegisterNotationType.OctToDecimal)
            {
                result = this._project.AddressManager.ConvertRegisterOctToDecimal(value);
            }

            // Success needs both a valid address from the address manager and an '@' suffix within
            // range; callers then compare result with the input to tell a real change from a
            // no-op.
            return this._project.AddressManager.IsValidAddress(result) && ValidateDecoratingRange(result);
        }

        /// <summary>
        /// Checks the number after an '@' in a converted address against EDecoratingMaxValue.
        /// </summary>
        private static bool ValidateDecoratingRange(string result)
        {
            // Position of the first '@', or -1 when there is none.
            int decoratingIndex = result.IndexOf('@');
            // No '@', or an '@' as the very first character, passes without any range check.
            if (decoratingIndex > 0)
            {
                // One or two digits anywhere after the '@'.
                const string regexPattern = @"[\d]{1,2}";
                // Text from the '@' to the end, for example "@12" taken from "D100@12".
                var decoratingStr = result.Substring(decoratingIndex, result.Length - decoratingIndex);
                if (!string.IsNullOrEmpty(decoratingStr))
                {
                    // First run of up to two digits: "@12" gives 12 and "@123" also gives 12, so
                    // both pass; "@15" gives 15 and fails.
                    var decoratingValueStr = Regex.Match(decoratingStr, regexPattern);
                    if (decoratingValueStr != null)
                    {
                        int decoratingValue;
                        // With no digits after the '@' the match value is empty, TryParse fails
                        // and the method returns false.
                        if (int.TryParse(decoratingValueStr.Value, out decoratingValue))
                        {
                            // Accepts 0 up to EDecoratingMaxValue inclusive.
                            if (decoratingValue <= EDecoratingMaxValue)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                return true;
            }

            // Reached when an '@' is present but no digits follow it or the number is too large.
            return false;
        }

        /// <summary>
        /// Gets the converted task config which has concerted task setting and merged other task element such as POUInstance element.
        /// </summary>
        /// <param name="taskFileReader">The object provides to read TaskFile.xml</param>
        /// <param name="oldTasks">The olds tasks. Executor PLC read right now</param>
        /// <param name="result">The converted task element collection .</param>
        /// <returns>The result of reading TaskFile.xml by TaskFileReader.TryGetTaskXDocument()</returns>
        private bool GetConvertedTaskConfig(TaskFileReader taskFileReader, IEnumerable<XElement> oldTasks, out IEnumerable<XElement> result)
        {
            // Stays null unless TaskFile.xml is read.
            result = null;

            XDocument taskXDocument;
            if (taskFileReader.TryGetTaskXDocument(out taskXDocument))
            {
                // Task elements directly under the task document's root.
                var newTasks = taskXDocument.Root.Elements(PLCopenXMLTag.Task);

                // Each old task has its Active flag and POU instances carried over to the new task
                // that has the same priority.
                foreach (var oldTask in oldTasks)
                {
                    // Matched on the Priority attribute, which every old and new task must carry;
                    // the first new task with the same value is used, or null when there is none.
                    var newTask = newTasks.FirstOrDefault(t => t.Attribute(PLCopenXMLTag.Priority).Value == oldTask.Attribute(PLCopenXMLTag.Priority).Value);
                    // Runs before the instance sync; both helpers accept a null new task.
                    SyncTaskSettingsActive(oldTask, newTask);
                    this.SyncTaskPouInstances(oldTask, newTask);
                }

                // Returned as a lazy query over the task document; the caller's Add puts copies of
                // these elements into the clone.
                result = newTasks;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sync the task pou instances. Executor PLC read right now should merge to project element.
        /// </summary>
        /// <param name="oldTask">The old task. Executor PLC read right now</param>
        /// <param name="newTask">The new tsak.</param>
        private void SyncTaskPouInstances(XElement oldTask, XElement newTask)
        {
            // POU instances listed under the old task.
            var pous = oldTask.Elements(PLCopenXMLTag.POUInstance);
            // A task with no instances adds no message.
            if (pous.Any())
            {
                var errorListItemType = ErrorListItemType.Warning;
                if (newTask != null)
                {
                    // The instances still belong to the old task, so Add places copies of them in
                    // the new task.
                    newTask.Add(pous);
                    // A carried-over instance is reported as Failed and an orphaned one as
                    // Warning; the orphan is lost once ConvertTaskConfig removes the old tasks.
                    errorListItemType = ErrorListItemType.Failed;
                }
                else
                {
                    errorListItemType = ErrorListItemType.Warning;
                }
                foreach (var pou in pous)
                {
                    // One message per instance: Description is the old task's Name and Source is
                    // the instance's Name, and both attributes must exist.
                    this.ReportMessages.Add(new UpdateDeviceReportMessage()
                    {
                        SummaryType = UpdateDeviceReportSummaryType.Tasks,
                        SourceType = SourceType.Task,
                        Description = oldTask.Attribute(PLCopenXMLTag.Name).Value,
                        ItemType = errorListItemType,
                        Source = pou.Attribute(PLCopenXMLTag.Name).Value
                    });
                }
            }
        }

        /// <summary>
        /// Sync the task setting which has Active attribute.
        /// </summary>
        /// <param name="oldTask">The olds tasks. Executor PLC read right now</param>
        /// <param name="newTask">The new tsak.</param>
        private static void SyncTaskSettingsActive(XElement oldTask, XElement newTask)
        {
            // Nothing happens when no new task shares the old task's priority.
            if (newTask != null)
            {
                var oldTaskSetting = oldTask.Element(PLCopenXMLTag.TaskSetting);
                var newTaskSetting = newTask.Element(PLCopenXMLTag.TaskSetting);

                // If either side has no TaskSetting, the flag isn't copied.
                if (oldTaskSetting != null && newTaskSetting != null)
                {
                    // The old TaskSetting must carry Active; its value is copied as text.
                    var activeValue = oldTaskSetting.Attribute(PLCopenXMLTag.Active).Value;
                    // Adds the attribute when the new setting lacks it, and overwrites it
                    // otherwise.
                    if (newTaskSetting.Attribute(PLCopenXMLTag.Active) == null)
                    {
                        newTaskSetting.Add(new XAttribute(PLCopenXMLTag.Active, activeValue));
                    }
                    else
                    {
                        newTaskSetting.Attribute(PLCopenXMLTag.Active).Value = activeValue;
                    }
                }
            }
        }

        /// <summary>
        /// Convert register notation in body.
        /// </summary>
        /// <param name="element">The POU element will be converted</param>
        private void ConvertRegisterNotationInBody(XElement element)
        {
            // The first child element of Body names the language; the POU must have a Body, and a
            // Body without child elements is skipped.
            var bodyInFBD = element.Element(PLCopenXMLTag.Body).Elements().FirstOrDefault();
            if (bodyInFBD != null)
            {
                // The element's name, namespace included, must equal a ProgrammingLanguage member
                // name exactly, or Enum.Parse throws.
                ProgrammingLanguage resourceType = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), bodyInFBD.Name.ToString());

                // Languages other than LD, ST, SFC and CFC are left unconverted.
                if (resourceType == ProgrammingLanguage.LD)
                {
                    this.ConvertRegisterNotationForLD(bodyInFBD);
                }
                else if (resourceType == ProgrammingLanguage.ST)
                {
                    this.ConvertRegisterNotationForST(bodyInFBD);
                }
                else if (resourceType == ProgrammingLanguage.SFC)
                {
                    // Transition conditions in the SFC chart are converted first, then every
                    // action and transition body through the POU path, local variables included.
                    this.ConvertRegisterNotationForSFC(element, bodyInFBD);

                    // Null when the POU has no Actions element; ConvertRegisterNotationInPOUs
                    // ignores null.
                    var actions = element.Element(PLCopenXMLTag.Actions)?.Elements(PLCopenXMLTag.Action);
                    var transitions = element.Element(PLCopenXMLTag.Transitions)?.Elements(PLCopenXMLTag.Transition);
                    this.ConvertRegisterNotationInPOUs(actions);
                    this.ConvertRegisterNotationInPOUs(transitions);
                }
                else if (resourceType == ProgrammingLanguage.CFC)
                {
                    this.ConvertRegisterNotationForCFC(bodyInFBD);
                }
            }
        }

        /// <summary>
        /// Convert register notation for SFC.
        /// </summary>  
        /// <param name="element">The element</param>
        /// <param name="firstElementInBody">The element which hava transitions. The child node of body</param>
        private void ConvertRegisterNotationForSFC(XElement element, XElement firstElementInBody)
        {
            // Direct Transition children of the SFC body.
            foreach (var transition in firstElementInBody.Elements(PLCopenXMLTag.Transition))
            {
                // Only a condition given as a Reference is converted here.
                var variable = transition.Element(PLCopenXMLTag.Condition)?.Element(PLCopenXMLTag.Reference);

                if (variable != null)
                {
                    var nameAttr = variable.Attribute(PLCopenXMLTag.Name);

                    // Unanchored, case-insensitive match on the referenced name.
                    if (nameAttr != null && Regex.IsMatch(nameAttr.Value, this._searchRegexPattern, RegexOptions.IgnoreCase))
                    {
                        if (this.TryConvertRegisterNotation(nameAttr.Value, out string result))
                        {
                            // A valid name that converts to itself adds nothing.
                            if (nameAttr.Value != result)
                            {
                                string message = string.Format(_registerConvertedFormat, nameAttr.Value, result);
                                // Reported before the attribute changes, because the message takes
                                // the old value from nameAttr.
                                this.AddReportMessageForTransitionInSFC(transition, message, result, ErrorListItemType.Information);
                                // The reference now names the converted register.
                                nameAttr.Value = result;
                            }
                        }
                        else
                        {
                            // Warning whose description and position both show the unconverted
                            // name.
                            this.AddReportMessageForTransitionInSFC(transition, nameAttr.Value, nameAttr.Value, ErrorListItemType.Warning);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add report message for transition in SFC.
        /// </summary>
        /// <param name="transition">The transition in SFC.</param>
        /// <param name="description">The original register of this transition.</param>
        /// <param name="position">The POU's transition name</param>
        /// <param name="status">The status. Success is Information, faild is warning.</param>
        private void AddReportMessageForTransitionInSFC(XElement transition, string description, string position, ErrorListItemType status)
        {
            // Name of the enclosing POU, or null when the transition has no POU ancestor or that
            // POU has no Name.
            var pou = transition.Ancestors(PLCopenXMLTag.POU).FirstOrDefault()?.Attribute(PLCopenXMLTag.Name)?.Value;
            // The transition's GlobalID, or a new GUID.
            var globalId = GetOrCreateElementGlobalID(transition.Attribute(PLCopenXMLTag.GlobalID));
            // Always filed under Programs, whatever the POU type.
            var message = this.GetBasicReportMessage(UpdateDeviceReportSummaryType.Programs, status, SourceType.Pou, pou, description);
            message.Guid = globalId;
            // Position carries the converted register, or for a warning the original text.
            message.Position = position;
            this.ReportMessages.Add(message);
        }

        /// <summary>
        /// Convert register notation in local variables.
        /// </summary>
        /// <param name="pouElement">The POU element. This is POU element for cloned.</param>
        private void ConvertRegisterNotationInLocalVars(XElement pouElement)
        {
            // A POU without an Interface gives null variables, which the callee ignores.
            var interfaceElement = pouElement.Element(PLCopenXMLTag.Interface);
            // Every Variable below the Interface, across all its variable sections.
            var variables = interfaceElement?.Descendants(PLCopenXMLTag.Variable);
            // The POU must carry a Name attribute.
            this.ConvertRegisterNotationForVariables(variables, pouElement.Attribute(PLCopenXMLTag.Name).Value, SourceType.LocalVar);
        }

        /// <summary>
        /// Convert register notation in variables collection.
        /// </summary>
        /// <param name="variables">The variables collection</param>
        /// <param name="source">The source location of variable</param>
        /// <param name="sourceType">The type of source location</param>
        private void ConvertRegisterNotationForVariables(IEnumerable<XElement> variables, string source, SourceType sourceType)
        {
            // Null or empty input adds nothing.
            if (variables != null && variables.Any())
            {
                // 1-based row counter, advanced for every variable.
                var lineToken = 1;
                foreach (var variable in variables)
                {
                    var addressAttr = variable.Attribute(PLCopenXMLTag.Address);
                    var name = variable.Attribute(PLCopenXMLTag.Name)?.Value;
                    string newAddress;
                    // Converted means valid and changed, ConvertFail means matched but invalid
                    // after conversion, and NotConvert means no address, no match, or a valid
                    // address that stays the same.
                    var result = this.IsConvertRegisterNotation(addressAttr, out newAddress);

                    if (result == UpdateDeviceConvertResult.Converted)
                    {
                        // For a variable V whose address A converts to B, the description is "V(A
                        // -> B)".
                        var originalAddress = name + '(' + string.Format(_registerConvertedFormat, addressAttr.Value, newAddress) + ')';
                        this.ReportMessages.Add(this.GetVariableReportMessage(ErrorListItemType.Information, source, sourceType, lineToken, originalAddress));
                        // The attribute is rewritten after the message has taken the old value.
                        addressAttr.Value = newAddress;
                    }
                    else if (result == UpdateDeviceConvertResult.ConvertFail)
                    {
                        // The warning keeps the address as it was.
                        var originalAddress = name + '(' + addressAttr.Value + ')';
                        this.ReportMessages.Add(this.GetVariableReportMessage(ErrorListItemType.Warning, source, sourceType, lineToken, originalAddress));
                    }
                    else if (result == UpdateDeviceConvertResult.NotConvert)
                    {
                        // NotConvert also covers variables without an Address attribute, so the
                        // null-conditional reduces the text to the name alone; each such variable
                        // is reported as Failed.
                        string content = string.IsNullOrEmpty(addressAttr?.Value) ? name : name + '(' + addressAttr.Value + ')';
                        this.ReportMessages.Add(this.GetVariableReportMessage(ErrorListItemType.Failed, source, sourceType, lineToken, content));
                    }

                    // Keeps the row number in step with the variable list.
                    lineToken++;
                }
            }
        }

        /// <summary>
        /// Get the update device report message of variable.
        /// </summary>
        /// <param name="messageType">The type of message</param>
        /// <param name="source">The source location of variable</param>
        /// <param name="sourceType">The type of source location</param>
        /// <param name="line">The line in the list</param>
        /// <param name="description">The content showed in update device report.</param>
        /// <returns>The update device report message object</returns>
        private UpdateDeviceReportMessage GetVariableReportMessage(ErrorListItemType messageType, string source, SourceType sourceType, int line, string description)
        {
            // Variable messages are filed under the Variables summary.
            UpdateDeviceReportMessage message = this.GetBasicReportMessage(UpdateDeviceReportSummaryType.Variables, messageType, sourceType, source, description);
            // Line and Position both hold the variable's 1-based row.
            message.Line = line;
            message.Position = line.ToString();
            return message;
        }

        /// <summary>
        /// Gets the basic update device report meesage with parameter.
        /// </summary>
        /// <param name="summaryType">The summary type of message shows in update device report.</param>
        /// <param name="status">The status of message</param>
        /// <param name="sourceType">The source type of message</param>
        /// <param name="source">The source of message</param>
        /// <param name="description">The description of message</param>
        /// <returns>The update device report message object</returns>
        private UpdateDeviceReportMessage GetBasicReportMessage(UpdateDeviceReportSummaryType summaryType, ErrorListItemType status, SourceType sourceType, string source, string description)
        {
            // Sets only the five common fields; callers add Guid, Position, Member, Line, Net or
            // Suggestion as needed.
            return new UpdateDeviceReportMessage()
            {
                SummaryType = summaryType,
                ItemType = status,
                SourceType = sourceType,
                Source = source,
                Description = description
            };
        }

        /// <summary>
        /// Add POU report messages.
        /// </summary>
        private void AddPouReportMessages()
        {
            // Programs first, then function blocks, so their messages come in that order.
            var POUCollection = new List<POU>();
            POUCollection.AddRange(this._project.PouManager.GetProgramPouList());
            POUCollection.AddRange(this._project.PouManager.GetFbPouList());

            foreach (var pou in POUCollection)
            {
                // ST POUs are not read here, because ConvertRegisterNotationForST added their
                // messages while converting.
                if (pou.CodeLanguage == ProgrammingLanguage.LD)
                {
                    // For an LD POU the code work sheet must be an LDWorkSheet.
                    this.HandleReportMessagesForLD(pou, pou.CodeBody.CodeWorkSheet as LDWorkSheet);
                }
                else if (pou.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    // Reads the LD work sheets of each action and transition.
                    this.AddReportMessagesForSFC(pou);
                }
                else if (pou.CodeLanguage == ProgrammingLanguage.CFC)
                {
                    // Reads the conversion state stored on the CFC graphics.
                    this.AddReportMessagesForCFC(pou);
                }
            }
        }
        /// <summary>
        /// Builds the WPL-to-DVP3 messages from the convert data of each program and function
        /// block. An LD POU gets a task message and one message per tip; in an SFC POU the same
        /// happens for each LD action and transition, so the task message is added once per LD
        /// member.
        /// </summary>
        private void AddPoutRegisterAndAPIReportMessages(ErrorCodeDefinitionManager errorCodeDefManager, String CSV_DevName, Dictionary<string, string> POUName2TaskNameMap, List<string> DeletedSyvoNiaFBName)
        {
            // Programs first, then function blocks.
            var POUCollection = new List<POU>();
            POUCollection.AddRange(this._project.PouManager.GetProgramPouList());
            POUCollection.AddRange(this._project.PouManager.GetFbPouList());

            foreach (var pou in POUCollection)
            {
                if (pou.CodeLanguage == ProgrammingLanguage.LD)
                {
                    // Adds the interrupt or external task message for this POU, if one applies.
                    this.ShowConvertInterruptPouToErrorList(pou, errorCodeDefManager, CSV_DevName, POUName2TaskNameMap);
                    // Then one message per conversion tip in the POU body.
                    this.HandleoutRegisterAndAPIReportMessagesForLD(pou, pou.CodeBody.CodeWorkSheet as LDWorkSheet, errorCodeDefManager, DeletedSyvoNiaFBName);
                }
                if (pou.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    ObservableCollection<SfcAction> actionInPOU = pou?.ActionManager?.ActionList;
                    ObservableCollection<Transition> transitionInPOU = pou?.TransitionManager?.TransitionList;
                    // An SFC POU must have both managers; a null list makes foreach throw.
                    foreach (var item in actionInPOU)
                    {
                        if (item.CodeLanguage == ProgrammingLanguage.LD)
                        {
                            // Repeated for every LD action, so one SFC POU can get several
                            // identical task messages.
                            this.ShowConvertInterruptPouToErrorList(pou, errorCodeDefManager, CSV_DevName, POUName2TaskNameMap);
                            // The member name identifies the action in each message.
                            this.HandleoutRegisterAndAPIReportMessagesForLD(pou, item.CodeBody.CodeWorkSheet as LDWorkSheet, errorCodeDefManager, DeletedSyvoNiaFBName, item.Name);
                        }
                    }

                    foreach (var item in transitionInPOU)
                    {
                        item.CodeBody.AppendXml();

                        // Only LD transitions are reported.
                        if (item.CodeLanguage == ProgrammingLanguage.LD)
                        {
                            this.ShowConvertInterruptPouToErrorList(pou, errorCodeDefManager, CSV_DevName, POUName2TaskNameMap);
                            this.HandleoutRegisterAndAPIReportMessagesForLD(pou, item.CodeBody.CodeWorkSheet as LDWorkSheet, errorCodeDefManager, DeletedSyvoNiaFBName, item.Name);
                        }
                    }
                }
                
            }
        }


        /// <summary>
        /// Turns a reference column into a list: the text after the first ':' and up to the next
        /// one, with ';' replaced by ','. "Ref:A;B" gives "A,B", and text without ':' gives an
        /// empty string; the argument must not be null.
        /// </summary>
        private string GetReferenceMsg(string RefString)
        {
            string rtnMsg = "";
            string[] tmpArray = RefString.Split(new char[] { ':' });
            // Only the second ':'-separated part is used.
            if (tmpArray.Length > 1)
            {
                string[] ref_val = tmpArray[1].Split(new char[] { ';' });
                rtnMsg = string.Join(",", ref_val);
            }
            return rtnMsg;
        }

        /// <summary>
        /// Adds one Tasks message when the POU runs in a task other than the cyclic one, or is an
        /// interrupt program in a WPL project. The task rule table is read from disk on every call.
        /// </summary>
        private void ShowConvertInterruptPouToErrorList(POU pou, ErrorCodeDefinitionManager errorCodeDefManager, String CSV_DevName, Dictionary<string, string> POUName2TaskNameMap)
        {
            // Keyed by the Original Task column.
            Dictionary<string, DVP2AS_Task> dvp2as_task_map = this.GetDVP2AS_Task_MAP(CSV_DevName);

            String taskName = String.Empty;
            String msg_Key = "";
            string errorCode = "";

            // A "CallByWPL" entry equal to "NULL" switches to deriving the task key from the POU
            // name instead of reading the map.
            if ((POUName2TaskNameMap.ContainsKey("CallByWPL")) && (POUName2TaskNameMap["CallByWPL"] == "NULL"))
            {
                string interruptPrg = @"[I][\d]";
                if (Regex.IsMatch(pou.Name, interruptPrg, RegexOptions.IgnoreCase))
                {
                    bool isNormalType = false;
                    // Six listed device names use a different key for the first interrupt group.
                    if ((CSV_DevName == "ES/EC") || (CSV_DevName == "EX") || (CSV_DevName == "SS") || (CSV_DevName == "SA") || (CSV_DevName == "SC") || (CSV_DevName == "SX"))
                    {
                        isNormalType = false;
                    }
                    else
                    {
                        isNormalType = true;
                    }

                    if ((pou.Name.Contains("I00") || pou.Name.Contains("I10") || pou.Name.Contains("I20") || pou.Name.Contains("I30") || pou.Name.Contains("I40") || pou.Name.Contains("I50")))
                    {
                        if (isNormalType == true)
                        {
                            taskName = pou.Name.Substring(0, 3) + "X";             //I0X
                        }
                        else
                        {
                            taskName = pou.Name.Substring(0, 3) + "1";             //I01
                        }
                    }
                    else if (pou.Name == "I600" || pou.Name == "I601" || pou.Name == "I700" || pou.Name == "I701" || pou.Name.Contains("I90") || pou.Name.Contains("I91") || pou.Name.Contains("I92")
                        || pou.Name.Contains("I93") || pou.Name.Contains("I94") || pou.Name.Contains("I95") || pou.Name.Contains("I96") || pou.Name.Contains("I97"))
                    {
                        // I600, I601, I700, I701 and names containing I90 to I97 keep three
                        // characters plus "X": "I600" gives "I60X" and "I925" gives "I92X".
                        taskName = pou.Name.Substring(0, 3) + "X";            // I0X
                    }
                    else if (pou.Name.Contains("I6") || pou.Name.Contains("I7") || pou.Name.Contains("I8"))
                    {
                        // Other names containing I6, I7 or I8 keep two characters plus "XX", so
                        // "I612" gives "I6XX".
                        taskName = pou.Name.Substring(0, 2) + "XX";           // I6XX
                    }
                    else
                    {
                        // Any other interrupt name is used as it is.
                        taskName = pou.Name;
                    }
                }
            }
            else if ((POUName2TaskNameMap.ContainsKey(pou.Name)) && (POUName2TaskNameMap[pou.Name] != "Cyclic"))
            {
                // Without the WPL flag, the POU's task name from the map is used unless it is
                // "Cyclic".
                taskName = POUName2TaskNameMap[pou.Name];
            }

            // No task key means no message.
            if (taskName != String.Empty)
            {
                // The key must be an Original Task value in the CSV; the indexer throws otherwise.
                msg_Key = "PRG_E_TASK_EXTERNAL_" + dvp2as_task_map[taskName].Lang_key;
                errorCode = dvp2as_task_map[taskName].ErrorCode;

                var summaryType_InPOU = UpdateDeviceReportSummaryType.Tasks;
                var listItemType = ErrorListItemType.Warning;
                var errorItemName = pou.Name;

                var msg_Value_InPOU = "";

                string ErrorInfo_SourceText_InPOU;
                string ErrorInfo_ReferenceText_InPOU;

                // An empty error code leaves the suggestion with only the reference list.
                if (errorCode != String.Empty)
                {
                    if (errorCodeDefManager.TryGetDefinition(errorCode, out ErrorInfo_SourceText_InPOU, out ErrorInfo_ReferenceText_InPOU) == true)
                    {
                        // The definition's source text is itself a language key, resolved here.
                        msg_Value_InPOU = UIFrameworkManager.LanguageManager.GetString(ErrorInfo_SourceText_InPOU);
                    }
                }

                var globalId = pou.GlobalId;

                // The key text is passed as the description and gets a prefix below, so the final
                // description ends in the key itself.
                UpdateDeviceReportMessage message_InPOU = this.GetReportMessageForLD(pou, listItemType, msg_Key, null);
                // Overrides the summary that GetReportMessageForLD derived from the POU type.
                message_InPOU.SummaryType = summaryType_InPOU;
                message_InPOU.Guid = globalId;
                message_InPOU.Position = pou.Name;
                // Localized definition text, a space, then the reference list from the CSV.
                message_InPOU.Suggestion = msg_Value_InPOU + " " + GetReferenceMsg(dvp2as_task_map[taskName].Reference);
                message_InPOU.Description = UIFrameworkManager.LanguageManager.GetString("PRG_Program") + " \"" + pou.Name + "\" " + UIFrameworkManager.LanguageManager.GetString("PRG_E_WAS_APPLIED_ON_TASK") + " : " + message_InPOU.Description;
                this.ReportMessages.Add(message_InPOU);
            }
        }
        /// <summary>
        /// Walks the LD convert data in document order and reports every tip, tracking the network
        /// number as it goes.
        /// </summary>
        private void HandleoutRegisterAndAPIReportMessagesForLD(POU pou, LDWorkSheet ldWorkSheet, ErrorCodeDefinitionManager errorCodeDefManager, List<string> DeletedSyvoNiaFBName, string memberName = null)
        {
            // Flat list of converted objects, in which network entries mark where each network
            // begins.
            var convertItemCollection = ldWorkSheet.ProgrammingDataLoader.GetConvertDataList();

            Dictionary<string, Guid> NotSupportedAPItoGuidMap = new Dictionary<string, Guid>();

            // First pass: remembers the GUID of each block whose whole error code string is
            // "3800"; a later block with the same type name overwrites an earlier one.
            foreach (var item in convertItemCollection)
            {
                if (item is Block && item.ConvertedErrorCode == "3800")
                {
                    // An empty GlobalID becomes Guid.Empty; a non-empty one must parse, or
                    // Guid.Parse throws.
                    Guid globalId = string.IsNullOrEmpty(item.GlobalID) ? Guid.Empty : Guid.Parse(item.GlobalID);

                    NotSupportedAPItoGuidMap[(item as Block).TypeName] = globalId;
                }
            }

            // -1 until the first network entry; Position shows networkIndex + 1.
            int networkIndex = -1;
            foreach (var item in convertItemCollection)
            {
                // In and out variable macros are expanded so that each variable gets its own
                // messages.
                if (item.Name == PLCopenXMLTag.InVariablesMarco || item.Name == PLCopenXMLTag.OutVariablesMarco)
                {
                    System.Collections.Generic.IEnumerable<IspConvertData> variableCollection = null;

                    if (item is InVariablesMacro)
                    {
                        variableCollection = (item as InVariablesMacro).InVarList;
                    }
                    else if (item is OutVariablesMacro)
                    {
                        variableCollection = (item as OutVariablesMacro).OutVarList;
                    }

                    if (variableCollection != null)
                    {
                        // Reported with the network index that is current at the macro.
                        foreach (var variable in variableCollection)
                        {
                            this.AddRegisterAndAPIReportMessagesForLD(pou, variable, errorCodeDefManager, networkIndex, memberName, NotSupportedAPItoGuidMap, DeletedSyvoNiaFBName);
                        }
                    }
                }
                else if (item is Block || item is ContactData || item is CoilData)
                {
                    // Blocks, contacts and coils are reported directly, and all other objects are
                    // skipped.
                    this.AddRegisterAndAPIReportMessagesForLD(pou, item, errorCodeDefManager, networkIndex, memberName, NotSupportedAPItoGuidMap, DeletedSyvoNiaFBName);
                }
                else if (item.Name == PLCopenXMLTag.LDNetwork)
                {
                    // Each network entry starts the next network.
                    networkIndex += 1;
                }
            }
        }

        /// <summary>
        /// Adds the messages for one converted object: first a warning for each deleted library
        /// block name it matches, then one message per stored tip.
        /// </summary>
        private void AddRegisterAndAPIReportMessagesForLD(POU pou, IspConvertData item, ErrorCodeDefinitionManager errorCodeDefManager, int networkIndex, string memberName, Dictionary<string, Guid> NotSupportedAPItoGuidMap, List<string> DeletedSyvoNiaFBName)
        {
            if (item is Block)
            {
                string blockName = (item as Block).TypeName; // Ex RESETDIR
                string instanceName = (item as Block).InstanceName; // Ex temp096_RESETDIR_2

                // A null list skips the deleted-block check.
                if (DeletedSyvoNiaFBName != null)
                {
                    // One warning per matching list entry, so a name listed twice gives two
                    // warnings.
                    for (int i = 0; i < DeletedSyvoNiaFBName.Count; i++)
                    {
                        if (blockName == DeletedSyvoNiaFBName[i])
                        {
                            // Description is the instance name, ": ", then localized text.
                            string msg = instanceName + ": " + UIFrameworkManager.LanguageManager.GetString("PRG_E_LIBRARY_NOT_SUPPORT_HAS_BEEN_DELETED");
                            var messageTmp = this.GetReportMessageForLD(pou, ErrorListItemType.Warning, msg, memberName);
                            messageTmp.Guid = string.IsNullOrEmpty(item.GlobalID) ? Guid.Empty : Guid.Parse(item.GlobalID);
                            // Position "Network n, TypeName", with n counted from 1.
                            messageTmp.Position = string.Format("Network {0}, {1}", networkIndex + 1, blockName);
                            messageTmp.Net = networkIndex;
                            messageTmp.Suggestion = UIFrameworkManager.LanguageManager.GetString("PRG_E_LD_CONVERT_API_NOT_SUPPORTED");
                            this.ReportMessages.Add(messageTmp);
                        }
                    }
                }
            }
            // Objects without a status carry no tips.
            if (!string.IsNullOrEmpty(item.ConvertedStatus))
            {
                // An empty GlobalID becomes Guid.Empty.
                var globalId = string.IsNullOrEmpty(item.GlobalID) ? Guid.Empty : Guid.Parse(item.GlobalID);
                // Contacts and coils use their variable; the cases below replace it for in/out
                // variables and blocks.
                string address = item.Variable;

                if (item is InVariable)
                {
                    address = (item as InVariable).Expression;
                }
                else if (item is OutVariable)
                {
                    address = (item as OutVariable).Expression;
                }
                else if (item is Block)
                {
                    address = (item as Block).TypeName;
                }

                // One tip per "#@%#" segment, in the order the tips were written.
                var errorTips = this.GetErrorTips(item);

                foreach (var errorTip in errorTips)
                {
                    // Each status segment must be an ErrorListItemType name.
                    var listItemType = (ErrorListItemType)Enum.Parse(typeof(ErrorListItemType), errorTip.convertedStatus);

                    string sourceText = "";
                    string referenceText = string.Empty;
                    string msg_Value = "";

                    string errorCode = errorTip.convertedErrorCode;

                    // A tip without a code: Information shows "last -> address" with definition
                    // 3802 as suggestion text, and any other status shows only the address.
                    if (errorCode == String.Empty)
                    {
                        if (listItemType == ErrorListItemType.Information)
                        {
                            errorCode = string.Format(_registerConvertedFormat, errorTip.lastValue, address);

                            if (errorCodeDefManager.TryGetDefinition("3802", out sourceText, out referenceText) == true)
                            {
                                msg_Value = UIFrameworkManager.LanguageManager.GetString(sourceText);
                            }
                        }
                        else
                        {
                            errorCode = address;
                        }
                    }
                    else
                    {
                        // A tip with a code takes its suggestion from that code's definition.
                        if (errorCodeDefManager.TryGetDefinition(errorCode, out sourceText, out referenceText) == true)
                        {
                            msg_Value = UIFrameworkManager.LanguageManager.GetString(sourceText);
                        }

                        // The description shows a change only when the tip's last value differs
                        // from the current address.
                        if (errorTip.lastValue != address)
                        {
                            // API tips already store "old -> new" in lastValue, so it is shown as
                            // it is; register tips get the text built here.
                            if (errorTip.lastValue.Contains("->"))
                            {
                                errorCode = errorTip.lastValue;
                            }
                            else
                            {
                                errorCode = string.Format(_registerConvertedFormat, errorTip.lastValue, address);
                            }
                        }
                        else
                        {
                            // The value is unchanged, so only the address is shown.
                            errorCode = address;
                        }
                    }

                    // A tip tagged with an unsupported API name is pointed at that block instead.
                    if (!string.IsNullOrEmpty(errorTip.convertedUnSupportedAPIName))
                    {
                        // Appends "(API name ...)" built from two localized strings.
                        errorCode = errorCode + " (API " + errorTip.convertedUnSupportedAPIName + " " + UIFrameworkManager.LanguageManager.GetString("PRG_E_LD_CONVERT_API_NOT_SUPPORTED") + " " + UIFrameworkManager.LanguageManager.GetString("PRG_E_PIN_HAS_BEEN_DELETED") + ")";

                        address = errorTip.convertedUnSupportedAPIName;
                        // The sheet must hold a block of that type with error code 3800, or the
                        // indexer throws.
                        globalId = NotSupportedAPItoGuidMap[errorTip.convertedUnSupportedAPIName];
                    }

                    // The summary is chosen from the POU type.
                    var message = this.GetReportMessageForLD(pou, listItemType, errorCode, memberName);
                    message.Guid = globalId;
                    // The address is the block name when redirected, otherwise the variable or
                    // expression.
                    message.Position = string.Format("Network {0}, {1}", networkIndex + 1, address);
                    message.Net = networkIndex;
                    // Definition text, a space, then the tip's reference message; a tip with
                    // neither still gets the single space.
                    message.Suggestion = msg_Value + " " + errorTip.convertedRefColumnMsg;
                    this.ReportMessages.Add(message);
                }


            }
        }

        /// <summary>
        /// Handles the report messages for LD with convert data list.
        /// </summary>
        /// <param name="pou">The POU which has LD Work sheet</param>
        /// <param name="ldWorkSheet">The LD work sheet.</param>
        /// <param name="memberName">The name of member ex: Step Name or Transition Name</param>
        private void HandleReportMessagesForLD(POU pou, LDWorkSheet ldWorkSheet, string memberName = null)
        {
            // Same walk as the WPL path, without the API and deleted-block handling.
            var convertItemCollection = ldWorkSheet.ProgrammingDataLoader.GetConvertDataList();
            // -1 until the first network entry.
            int networkIndex = -1;
            foreach (var item in convertItemCollection)
            {
                if (item.Name == PLCopenXMLTag.InVariablesMarco || item.Name == PLCopenXMLTag.OutVariablesMarco)
                {
                    System.Collections.Generic.IEnumerable<IspConvertData> variableCollection = null;

                    if (item is InVariablesMacro)
                    {
                        variableCollection = (item as InVariablesMacro).InVarList;
                    }
                    else if (item is OutVariablesMacro)
                    {
                        variableCollection = (item as OutVariablesMacro).OutVarList;
                    }

                    if (variableCollection != null)
                    {
                        foreach (var variable in variableCollection)
                        {
                            this.AddReportMessagesForLD(pou, variable, networkIndex, memberName);
                        }
                    }
                }
                else if (item.Name == PLCopenXMLTag.LDNetwork)
                {
                    // Each network entry moves on to the next network.
                    networkIndex += 1;
                }
                else
                {
                    // Every other object goes to AddReportMessagesForLD, which ignores objects
                    // without a status.
                    this.AddReportMessagesForLD(pou, item, networkIndex, memberName);
                }
            }
        }

        /// <summary>
        /// Add update device report messages for LD.
        /// </summary>
        /// <param name="pou">The POU which has LD Work sheet</param>
        /// <param name="item">The LD work sheet item element. This is converted object.</param>
        /// <param name="networkIndex">The index of network in LD work sheet.</param>
        /// <param name="memberName">The name of member</param>
        private void AddReportMessagesForLD(POU pou, IspConvertData item, int networkIndex, string memberName)
        {
            // Objects without a status carry no tips.
            if (!string.IsNullOrEmpty(item.ConvertedStatus))
            {
                var globalId = string.IsNullOrEmpty(item.GlobalID) ? Guid.Empty : Guid.Parse(item.GlobalID);
                // Block and contact objects use their Variable, and in/out variables use their
                // Expression.
                string address = item.Variable;

                if (item is InVariable)
                {
                    address = (item as InVariable).Expression;
                }
                else if (item is OutVariable)
                {
                    address = (item as OutVariable).Expression;
                }

                // One message per stored tip.
                var errorTips = this.GetErrorTips(item);

                foreach (var errorTip in errorTips)
                {
                    var listItemType = (ErrorListItemType)Enum.Parse(typeof(ErrorListItemType), errorTip.convertedStatus);
                    // Information shows "last -> address"; Warning and Failed show only the
                    // address.
                    var content = (listItemType == ErrorListItemType.Information) ? string.Format(_registerConvertedFormat, errorTip.lastValue, address) : address;
                    var message = this.GetReportMessageForLD(pou, listItemType, content, memberName);
                    message.Guid = globalId;
                    // The network number is shown from 1, while Net keeps the 0-based index.
                    message.Position = string.Format("Network {0}, {1}", networkIndex + 1, address);
                    message.Net = networkIndex;
                    this.ReportMessages.Add(message);
                }
            }
        }

        /// <summary>
        /// Get the LD update device report message object.
        /// </summary>
        /// <param name="pou">The POU which has LD Work sheet</param>
        /// <param name="messageType">The type of messate, which has Error, warning and information.</param>
        /// <param name="description">The message descriptioin.</param>
        /// <param name="memberName">The member name.</param>
        /// <returns>The LD update device report message object.</returns>
        private UpdateDeviceReportMessage GetReportMessageForLD(POU pou, ErrorListItemType messageType, string description, string memberName)
        {
            // Any POU type other than PROGRAM and FUNCTION_BLOCK falls under Tasks.
            var summaryType = UpdateDeviceReportSummaryType.Tasks;
            if (pou.PouType == PouType.PROGRAM)
            {
                summaryType = UpdateDeviceReportSummaryType.Programs;
            }
            else if (pou.PouType == PouType.FUNCTION_BLOCK)
            {
                summaryType = UpdateDeviceReportSummaryType.FunctionBlocks;
            }

            UpdateDeviceReportMessage message = this.GetBasicReportMessage(summaryType, messageType, SourceType.Pou, pou.Name, description);
            // Null for POU bodies, or an action or transition name for SFC members.
            message.Member = memberName;
            return message;
        }

        /// <summary>
        /// Add update device report error, warning and information message for ST.
        /// </summary>
        /// <param name="bodyInST">The ST body.</param>
        /// <param name="textIndex">The text index start from source code.</param>
        /// <param name="address">The address</param>
        /// <param name="description">The converted text and origin text.</param>
        /// <param name="messageType">The type of messate, which has Error, warning and information.</param>
        private void AddReportMessagesForST(XElement bodyInST, int textIndex, string address, string description, ErrorListItemType messageType)
        {
            // ST bodies outside a POU element add nothing.
            var pou = bodyInST.Ancestors(PLCopenXMLTag.POU).FirstOrDefault();

            if (pou != null)
            {
                // The POU must carry both Name and POUType attributes.
                var pouName = pou.Attribute(PLCopenXMLTag.Name).Value;
                var pouType = pou.Attribute(PLCopenXMLTag.POUType).Value;
                // Action or transition name when the body belongs to an SFC member.
                string memberName = GetSFCMemberName(pou, bodyInST);
                // FunctionBlocks for function block POUs, Programs for everything else.
                var summaryType = pouType == PLCopenXMLTag.FunctionBlock ? UpdateDeviceReportSummaryType.FunctionBlocks : UpdateDeviceReportSummaryType.Programs;

                // Offset and Length locate the address in the body text as it stands after earlier
                // edits.
                this.ReportMessages.Add(new UpdateDeviceReportMessage()
                {
                    Description = description,
                    ItemType = messageType,
                    Source = pouName,
                    SourceType = SourceType.Pou,
                    SummaryType = summaryType,
                    Member = memberName,
                    Position = address,
                    Offset = textIndex,
                    Length = address.Length
                });
            }
        }

        /// <summary>
        /// Add report messages for SFC all elements.
        /// </summary>
        /// <param name="pou">The POU which is SFC.</param>
        /// <param name="codeWorkSheet">The code work sheet which has LD work sheet.</param>  
        /// <param name="elementName">The name of element in SFC. Ex transition name or action name.</param>
        private void AddReportMessagesForSFCElements(POU pou, ICodeWorkSheet codeWorkSheet, string elementName)
        {
            // Only LD members are read; ST members were reported while they were converted.
            if (codeWorkSheet.CodeLanguage == ProgrammingLanguage.LD)
            {
                this.HandleReportMessagesForLD(pou, codeWorkSheet as LDWorkSheet, elementName);
            }
        }

        /// <summary>
        /// Add report messages for SFC.
        /// </summary>
        /// <param name="pou">The POU which is SFC.</param>
        private void AddReportMessagesForSFC(POU pou)
        {
            // Actions first, then transitions; each message names its member.
            foreach (var action in pou.ActionManager.ActionList)
            {
                this.AddReportMessagesForSFCElements(pou, action.CodeWorkSheet, action.Name);
            }

            foreach (var transition in pou.TransitionManager.TransitionList)
            {
                this.AddReportMessagesForSFCElements(pou, transition.CodeWorkSheet, transition.Name);
            }
        }

        /// <summary>
        /// Add update device report messages for CFC.
        /// </summary>
        /// <param name="pou">The POU which has CFC Work sheet</param>
        private void AddReportMessagesForCFC(POU pou)
        {
            // Work sheets that aren't CFC work sheets add nothing.
            var cfcWorkSheet = pou.CodeWorkSheet as SolsaVel.Programming.CFC.CFCWorkSheetEx;
            if (cfcWorkSheet == null)
            {
                return;
            }

            var cfcVariableCollection = cfcWorkSheet.CfcVariableList;
            foreach (var graph in cfcVariableCollection)
            {
                // Graphics that carry no conversion state are skipped.
                if (!(graph is SolsaVel.Programming.CFC.GraphicObject.IConvertData))
                {
                    continue;
                }
                var item = (SolsaVel.Programming.CFC.GraphicObject.IConvertData)graph;

                // Only graphics with a status are reported, one message each.
                if (!string.IsNullOrEmpty(item.ConvertedStatus))
                {
                    
                    // GlobalId of the graphic, used as the message's Guid.
                    var globalId = graph.GlobalId;
                    string address = string.Empty;
                    
                    // In and out variables supply their Expression; any other graphic leaves the
                    // address empty.
                    var inVar = graph as SolsaVel.Programming.CFC.GraphicObject.InVariable;
                    if (Object.ReferenceEquals(inVar, null))
                    {
                        var outVar = graph as SolsaVel.Programming.CFC.GraphicObject.OutVariable;
                        if (!Object.ReferenceEquals(outVar, null))
                        {
                            address = outVar.Expression;
                        }
                    }
                    else
                    {
                        address = inVar.Expression;
                    }


                    // The status is parsed whole, not split by "#@%#", so it must be a single
                    // ErrorListItemType name.
                    var listItemType = (ErrorListItemType)Enum.Parse(typeof(ErrorListItemType), item.ConvertedStatus);
                    // Information shows "last -> address", and the other statuses show only the
                    // address.
                    var content = (listItemType == ErrorListItemType.Information) ? string.Format(_registerConvertedFormat, item.LastValue, address) : address;
                    var message = this.GetReportMessageForLD(pou, listItemType, content, string.Empty);
                    message.Guid = globalId;
                    // Position shows the graphic's coordinates as "(X,Y)".
                    message.Position = "(" + graph.GraphPosition.X.ToString() + "," + graph.GraphPosition.Y.ToString() + ")";
                    this.ReportMessages.Add(message);
                }
            }
        }

        #region For Addresss Comment

        /// <summary>
        /// Handles the address comment.
        /// </summary>
        /// <param name="newAddresses">The converted new address comment collection</param>
        /// <param name="address">The address element of convert</param>
        private void HandleAddressComment(List<XElement> newAddresses, XElement address)
        {
            // The Name attribute holds the register.
            var addressAttr = address.Attribute("Name");
            string newAddress;
            // Only a Converted result changes anything; failures and unchanged names stay where
            // they are.
            var result = this.IsConvertRegisterNotation(addressAttr, out newAddress);

            if (result == UpdateDeviceConvertResult.Converted)
            {
                // Renamed before it is copied below, so the copy carries the new name.
                addressAttr.Value = newAddress;
                // The part before the first '.' names the parent; a name without '.' is its own
                // parent, so both "B" and "B.3" end up under a new Address named "B".
                var addresNames = newAddress.Split('.');
                if (addresNames.Length != 0)
                {
                    string parentAddressValue = addresNames[0];
                    var decimalAddressNode = new XElement(DecimalAddress);
                    // The address still sits in its group, so Add places a copy of it in the new
                    // DecimalAddress element; the original is removed at the end.
                    decimalAddressNode.Add(address);
                    // Looks only among the parents created in this call, so each parent is built
                    // once per group.
                    var parentAddressNode = newAddresses.FirstOrDefault(a => a.Attribute("Name").Value == parentAddressValue);
                    if (parentAddressNode == null)
                    {
                        // A new parent gets the parent register as its Name, an empty Comment, and
                        // the DecimalAddress holding the copy.
                        var newAddressNode = new XElement("Address");
                        newAddressNode.Add(new XAttribute("Name", parentAddressValue), new XElement("Comment", string.Empty));
                        newAddressNode.Add(decimalAddressNode);
                        newAddresses.Add(newAddressNode);
                    }
                    else
                    {
                        // An existing parent gets the copy in its DecimalAddress, which is created
                        // when missing.
                        var parentDecimalAddress = parentAddressNode.Element(DecimalAddress);
                        if (parentDecimalAddress == null)
                        {
                            parentAddressNode.Add(decimalAddressNode);
                        }
                        else
                        {
                            parentDecimalAddress.Add(address);
                        }
                    }
                }
                // The original leaves the group; its copy lives on under the parent.
                address.Remove();
            }
        }

        /// <summary>
        /// Handles the address comment with decimal address.
        /// </summary>
        /// <param name="targetCollection">The target collection element for reset the addresses.</param>
        /// <param name="address">The address element of convert</param>
        /// <param name="decimalAddressElement">The decimal address</param>
        private void HandleAddressCommentWithDecimalAddress(XElement targetCollection, XElement address, XElement decimalAddressElement)
        {
            // ToArray takes a snapshot because items are removed while the loop runs.
            foreach (var item in decimalAddressElement.Elements("Address").ToArray())
            {
                var addressAttr = item.Attribute("Name");
                string newAddress;
                var result = this.IsConvertRegisterNotation(addressAttr, out newAddress);
                // A converted child is renamed, and a copy is added straight to the group, since
                // Add copies an element that still has a parent.
                if (result == UpdateDeviceConvertResult.Converted)
                {
                    addressAttr.Value = newAddress;
                    targetCollection.Add(item);
                }
                else if (result == UpdateDeviceConvertResult.ConvertFail)
                {
                    // A child that fails to convert is dropped; one that doesn't match or doesn't
                    // change stays inside DecimalAddress.
                    item.Remove();
                }
            }

            // A parent without comment text is removed with everything it holds; otherwise only
            // its DecimalAddress goes and the comment stays.
            if (string.IsNullOrEmpty(address.Element("Comment")?.Value))
            {
                address.Remove();
            }
            else
            {
                decimalAddressElement.Remove();
            }
        }

        /// <summary>
        /// Determines whether the address attribute of element is convert register notation.
        /// </summary>
        /// <param name="addressAttr">The address attribute of element</param>
        /// <param name="newAddress">The new converted address</param>
        /// <returns>True is convert success</returns>
        private UpdateDeviceConvertResult IsConvertRegisterNotation(XAttribute addressAttr, out string newAddress)
        {
            // Stays null unless the attribute matches; after a failed conversion it holds the
            // invalid converted text.
            newAddress = null;
            // Result for a null, empty or non-matching attribute.
            UpdateDeviceConvertResult convertResult = UpdateDeviceConvertResult.NotConvert;
            // The pattern is anchored with ^ and $, so the whole value must be a register.
            if (addressAttr != null && !string.IsNullOrEmpty(addressAttr.Value) && Regex.IsMatch(addressAttr.Value, "^" + this._searchRegexPattern + "$", RegexOptions.IgnoreCase))
            {
                if (this.TryConvertRegisterNotation(addressAttr.Value, out newAddress))
                {
                    // A valid value that converts to itself stays NotConvert.
                    if (addressAttr.Value != newAddress)
                    {
                        convertResult = UpdateDeviceConvertResult.Converted;
                    }
                }
                else
                {
                    // Matched, but the result isn't a valid address or its '@' suffix is out of
                    // range.
                    convertResult = UpdateDeviceConvertResult.ConvertFail;
                }
            }
            return convertResult;
        }

        #endregion

        #region For Remove POUs

        /// <summary>
        /// Remove target POUs which is used by projects configuration and resouce element in clone data.
        /// </summary>
        /// <param name="projectElement">The project element</param>
        /// <param name="pouElements">The target POUs which will be remove</param>
        private static void RemovePOUs(XElement projectElement, XElement[] pouElements)
        {
            // Each POU's references are removed before the POU itself.
            foreach (var pouElement in pouElements)
            {
                // Every POU must carry a Name.
                string pouName = pouElement.Attribute(PLCopenXMLTag.Name).Value;
                // Folder entries anywhere under FolderLayout with the same name; FolderLayout must
                // exist.
                projectElement.Element(FolderLayout).Descendants(VirtualPou).Where(e => e.Attribute(PLCopenXMLTag.Name).Value == pouName).Remove();
                // POU instances with the same name in every task of the resource.
                projectElement.Element(PLCopenXMLTag.Instances).Element(PLCopenXMLTag.Configurations).Element(PLCopenXMLTag.Configuration).Element(PLCopenXMLTag.Resource).Elements(PLCopenXMLTag.Task).Elements(PLCopenXMLTag.POUInstance).Where(p => p.Attribute(PLCopenXMLTag.Name).Value == pouName).Remove();
                // The POU element goes last.
                pouElement.Remove();
            }
        }

        #endregion

        #region For Replace All API And Register From WPL To DVP3
        /// <summary>
        /// Replaces SD/SM/API notation from WPL to DVP3.
        /// </summary> 
        /// <param name="pouManager">POU Manager</param>
        /// <param name="pouReader">POU Reader</param>
        /// <param name="CSV_DevName">Device name column in the rule files</param>
        /// <param name="devName">Target device name</param>
        private void ReplaceAllAPIAndSRegisterNotationFromWPLToDVP3(PouManager pouManager, PouReader pouReader, String CSV_DevName, String devName)
        {
            // API rules are keyed by DVP API name; SD and SM rules come from the DVP2ES3 tables,
            // filtered by the CSV_DevName column.
            Dictionary<string, DVP2AS_API> dvp2as_api_map = this.GetDVP2AS_API_MAP();

            Dictionary<string, List<DVP2ES3_SD>> dvp2as_sd_map = this.GetDVP2ES3_SD_MAP(CSV_DevName);
            Dictionary<string, List<DVP2ES3_SM>> dvp2as_sm_map = this.GetDVP2ES3_SM_MAP(CSV_DevName);

            //***** Convert POU
            this.ReplacePOUAllAPIAndSRegisterNotationFromWPLToDVP3(pouManager.GetProgramPouList(), pouReader, dvp2as_api_map, dvp2as_sd_map, dvp2as_sm_map, false, devName);
            // Function blocks run with isFB true, which changes several API outcomes and adds edge
            // contact warnings.
            this.ReplacePOUAllAPIAndSRegisterNotationFromWPLToDVP3(pouManager.GetFbPouList(), pouReader, dvp2as_api_map, dvp2as_sd_map, dvp2as_sm_map, true, devName);

            //***** Convert GlobalVariables
            this.ConvertAndAddGlobarVarsReportMessages();

            //***** Convert LocalVariables
            this.ConvertAndAddLocalVarsReportMessages();
        }

        /// <summary>
        /// Replaces POU SD/SM/API notation from WPL to DVP3.
        /// </summary> 
        /// <param name="pouCollection">POU Collection</param>   
        /// <param name="pouReader">POU Reader</param>
        /// <param name="apiMap">API Dictionary Map</param>
        /// <param name="sdMap">SD Dictionary Map</param>
        /// <param name="smMap">SM Dictionary Map</param>
        /// <param name="isFB">Is Function Block ? </param>
        /// <param name="devName">Target device name</param>
        private void ReplacePOUAllAPIAndSRegisterNotationFromWPLToDVP3(ObservableCollection<POU> pouCollection, PouReader pouReader, Dictionary<string, DVP2AS_API> apiMap, Dictionary<string, List<DVP2ES3_SD>> sdMap, Dictionary<string, List<DVP2ES3_SM>> smMap, bool isFB, String devName)
        {
            // Each POU's code body XML is rewritten and then given back to the PouReader.
            foreach (var pou in pouCollection)
            {
                // XML of the current code body; edits go into this tree before it is handed back.
                XElement body = pou.CodeBody.AppendXml();
                // Only LD bodies are rewritten, but other languages are still passed back below.
                if (pou.CodeLanguage == ProgrammingLanguage.LD)
                {
                    // The body itself when it is an LD element, plus every LD below it.
                    foreach (XElement element in body.DescendantsAndSelf(PLCopenXMLTag.LD))
                    {
                        // Tips are appended in call order, so a contact tagged both here and by
                        // the edge check holds the register segment first.
                        this.ConvertSpecialRegisterNotationForLD(pou, element, sdMap, smMap);
                        this.ConvertAPIForLD(pou, element, apiMap, isFB, devName);
                        if (isFB == true)
                        {
                            // Edge contacts are only flagged in function blocks.
                            this.ConvertLDPCommandForLD(element);
                        }
                    }
                }
                // Descendants excludes the body itself, so the first nested LD is used when one
                // exists, otherwise the whole body.
                IEnumerable<XElement> ldList = body.Descendants(PLCopenXMLTag.LD);
                XElement targetLD;
                if (ldList.Count() > 0)
                {
                    targetLD = ldList.First();
                }
                else
                {
                    targetLD = body;
                }
                // Called for every POU, whatever its language.
                pouReader.ReplaceCodeBody(pou, targetLD);

                // SFC actions and transitions written in LD get the same register and API
                // conversion, but no edge check.
                if (pou.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    ObservableCollection<SfcAction> actionInPOU = pou?.ActionManager?.ActionList;
                    ObservableCollection<Transition> transitionInPOU = pou?.TransitionManager?.TransitionList;

                    foreach (var item in actionInPOU)
                    {
                        // The code body XML is built for every action, but only LD actions are
                        // rewritten and handed back.
                        XElement actionBody = item.CodeBody.AppendXml();

                        if (item.CodeLanguage == ProgrammingLanguage.LD)
                        {
                            foreach (XElement element in actionBody.DescendantsAndSelf(PLCopenXMLTag.LD))
                            {
                                this.ConvertSpecialRegisterNotationForLD(pou, element, sdMap, smMap);
                                this.ConvertAPIForLD(pou, element, apiMap, isFB, devName);
                            }

                            IEnumerable<XElement> ldList2 = actionBody.Descendants(PLCopenXMLTag.LD);
                            XElement targetLD2;
                            if (ldList2.Count() > 0)
                            {
                                targetLD2 = ldList2.First();
                            }
                            else
                            {
                                targetLD2 = actionBody;
                            }

                            // The member's work sheet must be an LDWorkSheet.
                            pouReader.ReplaceCodeBodyLDInSFC((item.CodeWorkSheet as LDWorkSheet), targetLD2);
                        }
                    }

                    foreach (var item in transitionInPOU)
                    {
                        XElement transitionBody = item.CodeBody.AppendXml();

                        if (item.CodeLanguage == ProgrammingLanguage.LD)
                        {
                            foreach (XElement element in transitionBody.DescendantsAndSelf(PLCopenXMLTag.LD))
                            {
                                this.ConvertSpecialRegisterNotationForLD(pou, element, sdMap, smMap);
                                this.ConvertAPIForLD(pou, element, apiMap, isFB, devName);
                            }

                            IEnumerable<XElement> ldList3 = transitionBody.Descendants(PLCopenXMLTag.LD);
                            XElement targetLD3;
                            if (ldList3.Count() > 0)
                            {
                                targetLD3 = ldList3.First();
                            }
                            else
                            {
                                targetLD3 = transitionBody;
                            }

                            // Same hand-back as for actions.
                            pouReader.ReplaceCodeBodyLDInSFC((item.CodeWorkSheet as LDWorkSheet), targetLD3);
                        }
                    }
                    
                }

            }
        }

        /// <summary>
        /// Marks every rising or falling edge contact in the given LD with a warning tip; nothing
        /// is renamed.
        /// </summary>
        private void ConvertLDPCommandForLD(XElement firstElementInBody)
        {

            foreach (var network in firstElementInBody.DescendantsAndSelf(PLCopenXMLTag.LDNetwork))
            {
                var elements = network.Descendants().Where(e => e.Name == PLCopenXMLTag.Variable || e.Name == PLCopenXMLTag.Expression);
                // Contacts at any depth under each RootLink of the network.
                var conllector = network.DescendantsAndSelf(PLCopenXMLTag.RootLink)?.DescendantsAndSelf(PLCopenXMLTag.Contact);

                foreach (XElement ur in conllector)
                {
                    // Edge attribute, or null for a plain contact.
                    string tmpElem = ur.Attribute(PLCopenXMLTag.Edge)?.Value;
                    // Every contact must contain a Variable element.
                    string tmpVal = ur.Element(PLCopenXMLTag.Variable).Value;

                    if ((tmpElem == "falling") || (tmpElem == "rising"))
                    {
                        ErrorTip errorTip;
                        errorTip = new ErrorTip();

                        errorTip.convertedStatus = ErrorListItemType.Warning.ToString();
                        if (tmpElem == "rising")
                        {
                            // Rising edges get code 3820 and falling edges 3821; the tip's
                            // lastValue is the contact's variable.
                            errorTip.convertedErrorCode = "3820";
                        }
                        else
                        {
                            errorTip.convertedErrorCode = "3821";
                        }

                        errorTip.lastValue = tmpVal;
                        errorTip.convertedRefColumnMsg = "";
                        errorTip.convertedUnSupportedAPIName = "";

                        this.AddNewErrorTipAttribute(ur, errorTip);
                    }
                }
            }
        }

        /// <summary>
        /// Renames or flags API blocks in one LD tree using the API rule map. Each block whose type
        /// is in the map gets a tip chosen from the rule's State, ErrorCode and Reference and from
        /// isFB; blocks with a different target name are renamed, and their API number is updated.
        /// </summary>
        private void ConvertAPIForLD(POU pou, XElement firstElementInBody, Dictionary<string, DVP2AS_API> apiMap, bool isFB, String devName)
        {

            foreach (var network in firstElementInBody.DescendantsAndSelf(PLCopenXMLTag.LDNetwork))
            {
                var elements = network.Descendants().Where(e => e.Name == PLCopenXMLTag.Variable || e.Name == PLCopenXMLTag.Expression);
                // Blocks at any depth under each OutLink of the network.
                var blocks = network.DescendantsAndSelf(PLCopenXMLTag.OutLink)?.DescendantsAndSelf(PLCopenXMLTag.Block);

                foreach (XElement ur in blocks)
                {
                    // Every block must carry a TypeName, because ContainsKey throws on null.
                    var nameAttr = ur.Attribute(PLCopenXMLTag.TypeName)?.Value;

                    // Blocks whose type isn't in the API rules are left untouched.
                    if (apiMap.ContainsKey(nameAttr))
                    {
                        string t1 = apiMap[nameAttr].AS_API_Name;
                        string t2 = apiMap[nameAttr].AS_API_Num;
                        string t3 = apiMap[nameAttr].State;
                        string t4 = apiMap[nameAttr].ErrorCode;
                        string t5 = apiMap[nameAttr].Reference;
                        // Existing API number, used only to decide whether to overwrite it.
                        string t6 = ur.Element(PLCopenXMLTag.API)?.Attribute(PLCopenXMLTag.Number)?.Value;

                        ErrorTip errorTip;
                        errorTip = new ErrorTip();

                        // A rule with a target name leads to a flag, a rename or a kept name; a
                        // rule without one is handled in the else branch further down.
                        if (t1 != String.Empty)
                        {
                            if (isFB == true && (t5.Contains("APIP") == true))
                            {
                                // In a function block, a rule whose Reference mentions APIP gives
                                // a Warning with the rule's code and leaves the block as it is.
                                errorTip.convertedStatus = ErrorListItemType.Warning.ToString();
                                errorTip.convertedErrorCode = t4;
                                errorTip.lastValue = nameAttr;
                                errorTip.convertedRefColumnMsg = "";
                                errorTip.convertedUnSupportedAPIName = "";

                                this.AddNewErrorTipAttribute(ur, errorTip);
                            }
                            else
                            {
                                // The target name differs, so the block is renamed after its tip
                                // is written.
                                if ((nameAttr != t1))
                                {
                                    // This "old -> new" text becomes lastValue, and the report
                                    // shows it as it is.
                                    string tmpApiCvt = nameAttr + " -> " + t1;
                                    // Any State other than PASS counts as a usable rename.
                                    if (t3 != "PASS")
                                    {
                                        // No code or a WARN state gives Information; a code with
                                        // any other state gives Warning.
                                        if ((t4 == string.Empty) || (t3 == "WARN"))
                                        {
                                            errorTip.convertedStatus = ErrorListItemType.Information.ToString();
                                            errorTip.convertedErrorCode = t4;
                                            errorTip.lastValue = tmpApiCvt;
                                            errorTip.convertedRefColumnMsg = "";
                                            errorTip.convertedUnSupportedAPIName = "";

                                            this.AddNewErrorTipAttribute(ur, errorTip);
                                        }
                                        else
                                        {
                                            errorTip.convertedStatus = ErrorListItemType.Warning.ToString();
                                            errorTip.convertedErrorCode = t4;
                                            errorTip.lastValue = tmpApiCvt;
                                            errorTip.convertedRefColumnMsg = "";
                                            errorTip.convertedUnSupportedAPIName = "";

                                            this.AddNewErrorTipAttribute(ur, errorTip);
                                        }
                                    }
                                    else
                                    {
                                        // PASS combined with a rename gives Failed.
                                        errorTip.convertedStatus = ErrorListItemType.Failed.ToString();

                                        // Function blocks with APIP were handled above, so this
                                        // gives 3802 whenever the code is empty or the reference
                                        // mentions APIP, and the rule's code otherwise.
                                        if (((t4 != string.Empty) && (isFB == false) && (t5.Contains("APIP") == true)) || (t4 == string.Empty))
                                        {
                                            errorTip.convertedErrorCode = "3802";
                                        }
                                        else
                                        {
                                            errorTip.convertedErrorCode = t4;
                                        }

                                        errorTip.lastValue = tmpApiCvt;
                                        errorTip.convertedRefColumnMsg = "";
                                        errorTip.convertedUnSupportedAPIName = "";

                                        this.AddNewErrorTipAttribute(ur, errorTip);
                                    }
                                    // The new type name is written after the tip, which recorded
                                    // the old one.
                                    ur.Attribute(PLCopenXMLTag.TypeName).Value = t1;
                                    // The API number is overwritten only when the block already
                                    // had a non-empty one.
                                    if (!string.IsNullOrEmpty(t6))
                                    {
                                        ur.Element(PLCopenXMLTag.API).Attribute(PLCopenXMLTag.Number).Value = t2;
                                    }
                                }
                                else
                                {
                                    // Same name on both sides: the block keeps its type and only
                                    // the tip depends on State, with missing codes becoming 3802.
                                    if (t3 == "PASS")
                                    {
                                        errorTip.convertedStatus = ErrorListItemType.Failed.ToString();

                                        if (t4 != string.Empty)
                                        {
                                            errorTip.convertedErrorCode = t4;
                                        }
                                        else
                                        {
                                            errorTip.convertedErrorCode = "3802";
                                        }
                                    }
                                    else if (t3 == "WARN")
                                    {
                                        // WARN gives Information.
                                        errorTip.convertedStatus = ErrorListItemType.Information.ToString();

                                        if (t4 != string.Empty)
                                        {
                                            errorTip.convertedErrorCode = t4;
                                        }
                                        else
                                        {
                                            errorTip.convertedErrorCode = "3802";
                                        }
                                    }
                                    else if (t3.StartsWith("AUTO") == true)
                                    {
                                        // For an AUTO state, the in-variable macro just before the
                                        // block and the out-variable macro just after it are
                                        // looked up among its siblings.
                                        XElement inVarMacro = ur.ElementsBeforeSelf(PLCopenXMLTag.InVariablesMarco).LastOrDefault();
                                        XElement outVarMacro = ur.ElementsAfterSelf(PLCopenXMLTag.OutVariablesMarco).FirstOrDefault();
                                        // Without both macros nothing is rebuilt.
                                        if ((inVarMacro != null) && (outVarMacro != null))
                                        {
                                            // When the out macro is empty, each inVariable becomes
                                            // an outVariable with the same attributes and
                                            // children, the in macro is cleared, and the new out
                                            // macro replaces the old one.
                                            if (!outVarMacro.HasElements)
                                            {
                                                XElement newOutMacro = new XElement("outVariablesMarco");
                                                foreach (var inVar in inVarMacro.Elements())
                                                {
                                                    if (inVar.Name == "inVariable")
                                                    {
                                                        XElement outVar = new XElement("outVariable", inVar.Attributes(), inVar.Elements());
                                                        newOutMacro.Add(outVar);
                                                    }
                                                }
                                                // RemoveAll drops the macro's attributes as well as
                                                // its children.
                                                inVarMacro.RemoveAll();
                                                outVarMacro.ReplaceWith(newOutMacro);
                                            }
                                            else if (!inVarMacro.HasElements)
                                            {
                                                // Mirror case: an empty in macro is filled from the
                                                // out macro's variables.
                                                XElement newInMacro = new XElement("inVariablesMarco");
                                                foreach (var outVar in outVarMacro.Elements())
                                                {
                                                    if (outVar.Name == "outVariable")
                                                    {
                                                        XElement inVar = new XElement("inVariable", outVar.Attributes(), outVar.Elements());
                                                        newInMacro.Add(inVar);
                                                    }
                                                }
                                                outVarMacro.RemoveAll();
                                                inVarMacro.ReplaceWith(newInMacro);
                                            }

                                            // Either way the block is tagged Failed, with the
                                            // rule's code or 3802.
                                            errorTip.convertedStatus = ErrorListItemType.Failed.ToString();

                                            if (t4 != string.Empty)
                                            {
                                                errorTip.convertedErrorCode = t4;
                                            }
                                            else
                                            {
                                                errorTip.convertedErrorCode = "3802";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Other states give Failed with 3802 when there is no code
                                        // or the reference mentions APIP, and a Warning with the
                                        // rule's code otherwise.
                                        if (((t4 != string.Empty) && (isFB == false) && (t5.Contains("APIP") == true)) || (t4 == string.Empty))
                                        {
                                            errorTip.convertedStatus = ErrorListItemType.Failed.ToString();
                                            errorTip.convertedErrorCode = "3802";
                                        }
                                        else
                                        {
                                            errorTip.convertedStatus = ErrorListItemType.Warning.ToString();
                                            errorTip.convertedErrorCode = t4;
                                        }
                                    }

                                    // lastValue is the block's own name, since it isn't renamed.
                                    errorTip.lastValue = nameAttr;
                                    errorTip.convertedRefColumnMsg = "";
                                    errorTip.convertedUnSupportedAPIName = "";

                                    this.AddNewErrorTipAttribute(ur, errorTip);

                                    // The API number is still replaced with the rule's number when
                                    // the block has one.
                                    if (!string.IsNullOrEmpty(t6))
                                    {
                                        ur.Element(PLCopenXMLTag.API).Attribute(PLCopenXMLTag.Number).Value = t2;
                                    }
                                }
                            }
                        }
                        else
                        {
                            //********* No Found Mapping API but existed in API Error Code List - Add for DVP-SV3 and DVP-SX3 : return WPL error code
                            if ((devName == "DVP-SV3") || (devName == "DVP-SX3"))
                            {
                                // For the two listed device names, a DSPA block without a target
                                // name is tagged Failed with 3802, and the rest of this branch is
                                // skipped.
                                if (nameAttr == "DSPA")
                                {
                                    errorTip.convertedStatus = ErrorListItemType.Failed.ToString();
                                    errorTip.convertedErrorCode = "3802";
                                    errorTip.lastValue = nameAttr;
                                    errorTip.convertedRefColumnMsg = "";
                                    errorTip.convertedUnSupportedAPIName = "";

                                    this.AddNewErrorTipAttribute(ur, errorTip);

                                    continue;
                                }
                            }

                            // A rule with a code but no target name gives a Warning that names the
                            // block.
                            if ((t4 != String.Empty) && (nameAttr != String.Empty))     //WPL API Error Code Return Target Specific [WPL Code and WPL function Name]
                            {
                                errorTip.convertedStatus = ErrorListItemType.Warning.ToString();
                                errorTip.convertedErrorCode = t4;
                                errorTip.lastValue = nameAttr;
                                errorTip.convertedRefColumnMsg = "";
                                errorTip.convertedUnSupportedAPIName = "";

                                this.AddNewErrorTipAttribute(ur, errorTip);
                            }

                            // Code 3800 also tags the variables wired to the block, except for the
                            // four names listed below.
                            if (t4 == "3800")     //WPL API Error Code Return Target Default Error Code , Converted Error List, Device OL
                            {
                                bool IsFreightPass = false;

                                //***** For FB CMD API , FREIGHTPASS , FBSTOP
                                //***** DOUT P1 YOUT(POU) , DIN P1 XCMP(POU) , FMOV P1 MMOVP(POU) , IST Line(Block)

                                if ((nameAttr == "YOUT") ||
                                    (nameAttr == "XCMP") ||
                                    (nameAttr == "MMOVP") ||
                                     (nameAttr == "CANRS"))
                                {
                                    // These four names skip the variable tagging.
                                    IsFreightPass = true;
                                }

                                if ((t4 == "3800") && (IsFreightPass == false))
                                {
                                    //******** Modify for Show In Variable Name
                                    XElement ur_ins = ur.PreviousNode as XElement;
                                    // InVariable elements of the macro just before the block; the
                                    // previous node must be an element.
                                    var ur_inVarMacro = ur_ins.DescendantsAndSelf(PLCopenXMLTag.InVariablesMarco)?.DescendantsAndSelf(PLCopenXMLTag.InVariable);

                                    foreach (XElement ur_in in ur_inVarMacro)
                                    {
                                        // The tag is written directly, outside
                                        // AddNewErrorTipAttribute, and SetValue replaces any
                                        // earlier tag value in every segment.
                                        var in_cvtAttr = ur_in.Attribute("convertedUnSupportedAPIName");
                                        
                                        if(in_cvtAttr != null)
                                        {
                                            // Every segment is replaced by the block name, so the
                                            // number of segments still matches the other tip
                                            // attributes.
                                            in_cvtAttr.SetValue(string.Join("#@%#", in_cvtAttr.Value.Split(new string[] { "#@%#" }, StringSplitOptions.None).Select(s => nameAttr)));
                                        }
                                        else
                                        {
                                            // A variable without the attribute gets it, holding
                                            // the block name.
                                            ur_in.Add(new XAttribute("convertedUnSupportedAPIName", nameAttr));
                                        }
                                    }

                                    //******** Modify for Show Out Variable Name
                                    XElement ur_outs = ur.NextNode as XElement;
                                    // OutVariable elements of the macro just after the block; the
                                    // next node must be an element.
                                    var ur_outVarMacro = ur_outs.DescendantsAndSelf(PLCopenXMLTag.OutVariablesMarco)?.DescendantsAndSelf(PLCopenXMLTag.OutVariable);

                                    foreach (XElement ur_out in ur_outVarMacro)
                                    {
                                        var out_cvtAttr = ur_out.Attribute("convertedUnSupportedAPIName");

                                        if (out_cvtAttr != null)
                                        {
                                            // Same segment-by-segment replacement as for the
                                            // inputs.
                                            out_cvtAttr.SetValue(string.Join("#@%#", out_cvtAttr.Value.Split(new string[] { "#@%#" }, StringSplitOptions.None).Select(s => nameAttr)));
                                        }
                                        else
                                        {
                                            ur_out.Add(new XAttribute("convertedUnSupportedAPIName", nameAttr));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each Variable or Expression in the LD tree, maps SD and SM registers through the
        /// rule tables, then flags values of the K-digit form.
        /// </summary>
        private void ConvertSpecialRegisterNotationForLD(POU pou, XElement firstElementInBody, Dictionary<string, List<DVP2ES3_SD>> sdMap, Dictionary<string, List<DVP2ES3_SM>> smMap)
        {
            var networks = firstElementInBody.DescendantsAndSelf(PLCopenXMLTag.LDNetwork);
            int networkIndex = 0;
            foreach (var network in networks)
            {
                var elements = network.Descendants().Where(e => e.Name == PLCopenXMLTag.Variable || e.Name == PLCopenXMLTag.Expression);

                foreach (var e in elements)
                {
                    // A D or M followed by a digit anywhere in the value, in either case.
                    string sdPattern = @"[DM][\d]";

                    ErrorTip errorTip;
                    // The same tip value is reused for the K check below, which sets every field
                    // it writes.
                    errorTip = new ErrorTip();
                    if (!string.IsNullOrEmpty(e.Value) && Regex.IsMatch(e.Value, sdPattern, RegexOptions.IgnoreCase))
                    {
                        string result;
                        string tmpErrorCode;
                        string tmpRefMsg = String.Empty;
                        string combineTmp = string.Empty;
                        string preserveMask = e.Value;

                        // The text after the first '@' is kept aside and appended back after
                        // conversion; only the part before it is looked up.
                        if (preserveMask.Contains("@") == true)
                        {
                            // Only the second '@'-separated part is kept, so "A@B@C" keeps "B".
                            combineTmp = preserveMask.Split(new char[] { '@' })[1];
                            preserveMask = preserveMask.Split(new char[] { '@' })[0];
                        }

                        // Looks the value up; TryConvertSpecialRegisterNotation decides between no
                        // change, a new register and a code without a register.
                        if (this.TryConvertSpecialRegisterNotation(preserveMask, out result, out tmpErrorCode, out tmpRefMsg, sdMap, smMap))
                        {
                            // A different, non-empty target gives an Information tip with the
                            // original text, then the value is rewritten: "A@2" becomes "B@2" when
                            // the table maps A to B.
                            if ((preserveMask != result) && (result != String.Empty))
                            {
                                errorTip.convertedStatus = ErrorListItemType.Information.ToString();
                                errorTip.convertedErrorCode = tmpErrorCode;
                                errorTip.lastValue = e.Value;
                                errorTip.convertedRefColumnMsg = tmpRefMsg;
                                errorTip.convertedUnSupportedAPIName = "";

                                // The tip is written before the value changes, so lastValue keeps
                                // the original.
                                this.AddNewErrorTipAttribute(e.Parent, errorTip);

                                if (combineTmp != String.Empty)
                                {
                                    e.Value = result + "@" + combineTmp;
                                }
                                else
                                {
                                    e.Value = result;
                                }
                            }
                            else if (result == String.Empty)
                            {
                                // An empty target means the rule has no equivalent: Warning, and
                                // the value is unchanged.
                                errorTip.convertedStatus = ErrorListItemType.Warning.ToString();
                                errorTip.convertedErrorCode = tmpErrorCode;
                                errorTip.lastValue = e.Value;
                                errorTip.convertedRefColumnMsg = tmpRefMsg;
                                errorTip.convertedUnSupportedAPIName = "";

                                this.AddNewErrorTipAttribute(e.Parent, errorTip);
                            }
                        }
                        else
                        {
                            // A rule with neither target nor code, or a value containing neither
                            // upper-case M nor D, gives a Warning.
                            errorTip.convertedStatus = ErrorListItemType.Warning.ToString();
                            errorTip.convertedErrorCode = tmpErrorCode;
                            errorTip.lastValue = e.Value;
                            errorTip.convertedRefColumnMsg = tmpRefMsg;
                            errorTip.convertedUnSupportedAPIName = "";

                            this.AddNewErrorTipAttribute(e.Parent, errorTip);
                        }
                    }
                    // K, a digit, one of M, S, X or Y, then a digit, anywhere in the value and in
                    // either case; "K2Y0" matches.
                    string kPattern = @"[K][\d][MSXY][\d]";
                    // Checked on the value after any rewrite above.
                    if (!string.IsNullOrEmpty(e.Value) && Regex.IsMatch(e.Value, kPattern, RegexOptions.IgnoreCase))
                    {
                        errorTip.convertedStatus = ErrorListItemType.Warning.ToString();
                        // Warning with code 3825; its lastValue is the current value.
                        errorTip.convertedErrorCode = "3825";
                        errorTip.lastValue = e.Value;
                        errorTip.convertedRefColumnMsg = "";
                        errorTip.convertedUnSupportedAPIName = "";

                        this.AddNewErrorTipAttribute(e.Parent, errorTip);
                    }
                }
                networkIndex += 1;
            }
        }

        /// <summary>
        /// Try convert SD/SM notation.
        /// </summary>
        /// <param name="value"> The result search from text </param>
        /// <param name="result"> The converted format</param>
        /// <param name="errorCode"> The output error Code</param>
        /// <param name="RefMsg"> The output reference message</param>
        /// <param name="sdMap"> SD Map</param>
        /// <param name="smMap"> SM Map</param>
        /// <returns> Convert SD Result </returns>
        private bool TryConvertSpecialRegisterNotation(string value, out string result, out string errorCode, out string RefMsg, Dictionary<string, List<DVP2ES3_SD>> sdMap, Dictionary<string, List<DVP2ES3_SM>> smMap)
        {
            // Starts as the input, so an unknown register returns true with an unchanged result,
            // and the caller does nothing.
            result = value;
            errorCode = String.Empty;
            RefMsg = String.Empty;

            // The M test comes first and is case-sensitive; a lower-case value reaches neither
            // branch and returns false.
            if (value.Contains("M") == true)
            {
                // A register without a rule counts as success with no change.
                if (!smMap.ContainsKey(value))
                {
                    return (true);
                }

                // Only the first rule stored under the key is used.
                result = smMap[value].First().AS_SM;
                errorCode = smMap[value].First().ErrorCode;
                RefMsg = GetReferenceMsg(smMap[value].First().Reference);

                // A target register counts as success.
                if (result != String.Empty)
                {
                    return (true);
                }
                else if ((result == String.Empty) && (errorCode != String.Empty))
                {
                    // No target but an error code also counts as success; the caller then issues a
                    // Warning with that code.
                    return (true);
                }
            }
            else if (value.Contains("D") == true)
            {
                // Same lookup in the SD table for values that contain D but no M.
                if (!sdMap.ContainsKey(value))
                {
                    return (true);
                }

                result = sdMap[value].First().AS_SR;
                errorCode = sdMap[value].First().ErrorCode;
                RefMsg = GetReferenceMsg(sdMap[value].First().Reference);

                if (result != String.Empty)
                {
                    return (true);
                }
                else if ((result == String.Empty) && (errorCode != String.Empty))
                {
                    return (true);
                }
            }

            // Reached for a rule with neither target nor code, or for a value containing neither
            // letter.
            return (false);
        }

        /// <summary>
        /// Get DVP2AS API Dictionary Map.
        /// </summary>   
        /// <returns> Dictionary Map</returns>
        public Dictionary<string, DVP2AS_API> GetDVP2AS_API_MAP()
        {

            // Keyed by the DVP API name column.
            Dictionary<string, DVP2AS_API> dvp2as_api_map = new Dictionary<string, DVP2AS_API>();

            // Fixed path under the application base directory.
            string csvPath = AppDomain.CurrentDomain.BaseDirectory + @"Programming\Resource\DVP2AS_API.csv";
            List<string[]> lstFileRowText = new List<string[]>();

            try
            {
                // Read with code page 950; a missing file or a bad row ends up in the catch.
                using (StreamReader swCsv = new StreamReader(csvPath, Encoding.GetEncoding(950)))
                {
                    // Counts non-empty lines; 0 is the header row.
                    int ii = 0;
                    var header = new DVP2AS_API();

                    while (!swCsv.EndOfStream)
                    {
                        string strLineValue = swCsv.ReadLine();

                        // Empty lines are skipped without being counted, so the header is the
                        // first non-empty line.
                        if (strLineValue == String.Empty)
                        {
                            continue;
                        }

                        // Plain comma split with no quoting, so a comma inside a field splits that
                        // field.
                        string[] strLine = strLineValue.Split(',');
                        List<int> tmpListLength = new List<int>();

                        // Header row: records where each known column is. A header that isn't
                        // found leaves its position at 0, so that field is read from the first
                        // column.
                        if (ii == 0)
                        {
                            var iii = 0;

                            foreach (string uu in strLine)
                            {
                                if (uu.Equals("DVP API Num"))
                                {
                                    header.DVP_API_Num_Pos = iii;
                                }
                                if (uu.Equals("DVP API"))
                                {
                                    header.DVP_API_Name_Pos = iii;
                                }
                                if (uu.Equals("AS API Num"))
                                {
                                    header.AS_API_Num_Pos = iii;
                                }
                                if (uu.Equals("AS API"))
                                {
                                    header.AS_API_Name_Pos = iii;
                                }
                                if (uu.Equals("State"))
                                {
                                    header.State_Pos = iii;
                                }
                                if (uu.Equals("Scope"))
                                {
                                    header.Scope_Pos = iii;
                                }
                                // This header is matched with its leading space.
                                if (uu.Equals(" Error Code"))
                                {
                                    header.ErrorCode_Pos = iii;
                                }
                                if (uu.Equals("Reference"))
                                {
                                    header.Reference_Pos = iii;
                                }
                                if (uu.Equals("Message"))
                                {
                                    header.Message_Pos = iii;
                                }
                                iii++;
                            }
                        }
                        else
                        {
                            var iii = 0;
                            DVP2AS_API api = new DVP2AS_API();

                            // Each cell goes to every field whose header position equals its
                            // index.
                            foreach (string uu in strLine)
                            {
                                if (iii == header.AS_API_Name_Pos)
                                {
                                    api.AS_API_Name = uu;
                                    api.AS_API_Name_Pos = iii;
                                }
                                if (iii == header.AS_API_Num_Pos)
                                {
                                    api.AS_API_Num = uu;
                                    api.AS_API_Num_Pos = iii;
                                }
                                if (iii == header.DVP_API_Name_Pos)
                                {
                                    api.DVP_API_Name = uu;
                                    api.DVP_API_Name_Pos = iii;
                                }
                                if (iii == header.DVP_API_Num_Pos)
                                {
                                    api.DVP_API_Num = uu;
                                    api.DVP_API_Num_Pos = iii;
                                }
                                if (iii == header.ErrorCode_Pos)
                                {
                                    api.ErrorCode = uu;
                                    api.ErrorCode_Pos = iii;
                                }
                                if (iii == header.Reference_Pos)
                                {
                                    api.Reference = uu;
                                    api.Reference_Pos = iii;
                                }
                                if (iii == header.Message_Pos)
                                {
                                    api.Message = uu;
                                    api.Message_Pos = iii;
                                }
                                if (iii == header.Reference_Pos)
                                {
                                    api.Reference = uu;
                                    api.Reference_Pos = iii;
                                }
                                if (iii == header.State_Pos)
                                {
                                    api.State = uu;
                                    api.State_Pos = iii;
                                }
                                if (iii == header.Scope_Pos)
                                {
                                    api.Scope = uu;
                                    api.Scope_Pos = iii;
                                }
                                iii++;
                            }

                            // Add throws on a repeated or missing DVP API name; the catch shows a
                            // message box, and the rows read so far are kept.
                            dvp2as_api_map.Add(api.DVP_API_Name, api);
                        }
                        ii++;
                    }
                    swCsv.Close();
                }
            }
            catch (Exception e)
            {
                // The error is shown to the user, and the method still returns the partial map.
                MessageBoxService.Show(String.Format("Read migrate API rule error : {0}", e.Message));
            }
            return (dvp2as_api_map);
        }

        /// <summary>
        /// Get DVP2AS Task Dictionary Map.
        /// </summary>
        /// <param name="DeviceType"> Target Device Type </param>
        /// <returns> Dictionary Map </returns>
        public Dictionary<string, DVP2AS_Task> GetDVP2AS_Task_MAP(String DeviceType)
        {
            // Keyed by the Original Task column.
            Dictionary<string, DVP2AS_Task> dvp2as_task_map = new Dictionary<string, DVP2AS_Task>();

            string csvPath;

            // Two groups of device types use different task files; unknown types fall back to the
            // first file.
            switch (DeviceType)
            {
                case "EX":
                case "ES":
                case "SS":
                case "SA":
                case "SC":
                case "SX":
                case "EH":
                case "EH2":
                case "SV":
                case "EH2L":
                case "EH3":
                case "EH3L":
                case "SV2":
                    csvPath = AppDomain.CurrentDomain.BaseDirectory + @"Programming\Resource\DVP2ES3_Task_1.csv";
                    break;
                case "ES2":
                case "EX2":
                case "SS2":
                case "SX2":
                case "SA2":
                case "MC":
                case "SE":
                case "EC5":
                    csvPath = AppDomain.CurrentDomain.BaseDirectory + @"Programming\Resource\DVP2ES3_Task_2.csv";
                    break;
                default:
                    csvPath = AppDomain.CurrentDomain.BaseDirectory + @"Programming\Resource\DVP2ES3_Task_1.csv";
                    break;
            }

            List<string[]> lstFileRowText = new List<string[]>();

            try
            {
                // Same reading rules as the API table: code page 950, empty lines skipped, plain
                // comma split.
                using (StreamReader swCsv = new StreamReader(csvPath, Encoding.GetEncoding(950)))
                {
                    int ii = 0;
                    var header = new DVP2AS_Task();

                    while (!swCsv.EndOfStream)
                    {
                        string strLineValue = swCsv.ReadLine();

                        if (strLineValue == String.Empty)
                        {
                            continue;
                        }

                        string[] strLine = strLineValue.Split(',');
                        List<int> tmpListLength = new List<int>();

                        if (ii == 0)
                        {
                            var iii = 0;

                            foreach (string uu in strLine)
                            {
                                // The five columns after "Original Task" are taken in fixed order:
                                // language key, new task, warning, error code, reference.
                                if (uu.Equals("Original Task"))
                                {
                                    header.DVP_Ori_Task_Pos = iii;
                                    header.Lang_key_Pos = iii + 1;
                                    header.DVP_New_Task_Pos = iii + 2;
                                    header.Warn_Pos = iii + 3;
                                    header.ErrorCode_Pos = iii + 4;
                                    header.Reference_Pos = iii + 5;
                                }

                                iii++;
                            }
                        }
                        else
                        {
                            var iii = 0;
                            DVP2AS_Task Task = new DVP2AS_Task();

                            foreach (string uu in strLine)
                            {
                                if (iii == header.DVP_Ori_Task_Pos)
                                {
                                    Task.DVP_Ori_Task = uu;
                                    Task.DVP_Ori_Task_Pos = iii;
                                }

                                if (iii == header.Lang_key_Pos)
                                {
                                    Task.Lang_key = uu;
                                    Task.Lang_key_Pos = iii;
                                }

                                if (iii == header.DVP_New_Task_Pos)
                                {
                                    Task.DVP_New_Task = uu;
                                    Task.DVP_New_Task_Pos = iii;
                                }

                                if (iii == header.Warn_Pos)
                                {
                                    Task.Warn = uu;
                                    Task.Warn_Pos = iii;
                                }

                                if (iii == header.ErrorCode_Pos)
                                {
                                    Task.ErrorCode = uu;
                                    Task.ErrorCode_Pos = iii;
                                }

                                if (iii == header.Reference_Pos)
                                {
                                    Task.Reference = uu;
                                    Task.Reference_Pos = iii;
                                }

                                iii++;
                            }

                            // Add throws on a repeated Original Task; the catch keeps the rows
                            // read so far.
                            dvp2as_task_map.Add(Task.DVP_Ori_Task, Task);
                        }
                        ii++;
                    }
                    swCsv.Close();
                }
            }
            catch (Exception e)
            {
                // The partial map is still returned.
                MessageBoxService.Show(String.Format("Read migrate Task rule error : {0}", e.Message));
            }

            return (dvp2as_task_map);

        }

        /// <summary>
        /// Get DVP2AS SD Dictionary Map.
        /// </summary>
        /// <param name="DeviceType"> Target Device Type </param>
        /// <returns> Dictionary Map </returns>
        public Dictionary<string, List<DVP2AS_SD>> GetDVP2AS_SD_MAP(String DeviceType)
        {
            // Keyed by the DVP register name; each key holds one or more rows.
            Dictionary<string, List<DVP2AS_SD>> dvp2as_sd_map = new Dictionary<string, List<DVP2AS_SD>>();

            string csvPath = AppDomain.CurrentDomain.BaseDirectory + @"Programming\Resource\DVP2AS_SD.csv";
            List<string[]> lstFileRowText = new List<string[]>();

            try
            {
                using (StreamReader swCsv = new StreamReader(csvPath, Encoding.GetEncoding(950)))
                {
                    // Column of the header cell equal to DeviceType; -1 when there is none, which
                    // skips every data row.
                    int Device_Type_Pos = -1;
                    int ii = 0;
                    var header = new DVP2AS_SD();

                    while (!swCsv.EndOfStream)
                    {
                        string strLineValue = swCsv.ReadLine();

                        if (strLineValue == String.Empty)
                        {
                            continue;
                        }

                        string[] strLine = strLineValue.Split(',');
                        List<int> tmpListLength = new List<int>();

                        if (ii == 0)
                        {
                            var iii = 0;

                            foreach (string uu in strLine)
                            {
                                // The DVP register is always column 0; the target register is in
                                // the "SR" column, and state, code, reference and message follow
                                // it.
                                if (uu.Equals("SR"))
                                {
                                    header.DVP_SD_Pos = 0;
                                    header.AS_SR_Pos = iii;
                                    header.State_Pos = iii + 1;
                                    header.ErrorCode_Pos = iii + 2;
                                    header.Reference_Pos = iii + 3;
                                    header.Message_Pos = iii + 4;
                                }

                                // Exact, case-sensitive match with the device type.
                                if (uu == DeviceType)
                                {
                                    Device_Type_Pos = iii;
                                }

                                iii++;
                            }
                        }
                        else
                        {
                            var iii = 0;
                            DVP2AS_SD SD = new DVP2AS_SD();
                            int tmpSD_start = 0;
                            int tmpSD_end = 0;

                            bool IsSR_Range = false;
                            bool IsEmptyContinue = false;

                            // A row is kept only when its device column holds exactly "○"; a row
                            // too short for that column throws, and the catch ends the read.
                            if ((Device_Type_Pos == -1) || (strLine[Device_Type_Pos] != "○"))
                            {
                                continue;
                            }

                            foreach (string uu in strLine)
                            {
                                if (iii == header.AS_SR_Pos)
                                {
                                    SD.AS_SR = uu;
                                    SD.AS_SR_Pos = iii;
                                }

                                // Column 0 holds either a single register or a range written with
                                // '~'.
                                if (iii == header.DVP_SD_Pos)
                                {
                                    if (uu == String.Empty)
                                    {
                                        // An empty column 0 drops the row.
                                        IsEmptyContinue = true;
                                        break;
                                    }

                                    // Range: the numbers on both sides, with D removed, bound an
                                    // inclusive range, and a side that doesn't parse counts as 0.
                                    // "D10~D12" gives 10 and 12.
                                    if (uu.Contains("~") == true)
                                    {
                                        IsSR_Range = true;

                                        string SD_Str_Start = uu.Substring(0, uu.IndexOf("~"));
                                        string SD_Str_End = uu.Substring(uu.IndexOf("~") + 1, uu.Length - (uu.IndexOf("~") + 1));

                                        if (SD_Str_Start.Contains("D") == true)
                                        {
                                            int.TryParse(SD_Str_Start.Replace("D", ""), out tmpSD_start);
                                        }
                                        else
                                        {
                                            int.TryParse(SD_Str_Start, out tmpSD_start);

                                        }

                                        if (SD_Str_End.Contains("D") == true)
                                        {
                                            int.TryParse(SD_Str_End.Replace("D", ""), out tmpSD_end);
                                        }
                                        else
                                        {
                                            int.TryParse(SD_Str_End, out tmpSD_end);
                                        }
                                    }
                                    else
                                    {
                                        // A single register is used as the key exactly as written.
                                        SD.DVP_SD = uu;
                                    }
                                    SD.DVP_SD_Pos = iii;
                                }

                                if (iii == header.ErrorCode_Pos)
                                {
                                    SD.ErrorCode = uu;
                                    SD.ErrorCode_Pos = iii;
                                }

                                if (iii == header.Message_Pos)
                                {
                                    SD.Message = uu;
                                    SD.Message_Pos = iii;
                                }

                                if (iii == header.Reference_Pos)
                                {
                                    SD.Reference = uu;
                                    SD.Reference_Pos = iii;
                                }

                                if (iii == header.State_Pos)
                                {
                                    SD.State = uu;
                                    SD.State_Pos = iii;
                                }

                                iii++;
                            }

                            // Dropped rows add nothing.
                            if(IsEmptyContinue == false)
                            {
                                if (IsSR_Range == false)
                                {
                                    // Rows sharing a key are kept in file order, and callers use
                                    // the first.
                                    if (!dvp2as_sd_map.ContainsKey(SD.DVP_SD))
                                    {
                                        dvp2as_sd_map.Add(SD.DVP_SD, new List<DVP2AS_SD>() { SD });
                                    }
                                    else
                                    {
                                        dvp2as_sd_map[SD.DVP_SD].Add(SD);
                                    }
                                }
                                else
                                {
                                    // Each number in the range becomes a key "D" + number, so the
                                    // example gives D10, D11 and D12; an existing key keeps its
                                    // rows.
                                    for (int jj = tmpSD_start; jj <= tmpSD_end; jj++)
                                    {
                                        if (!dvp2as_sd_map.ContainsKey("D" + jj.ToString()))
                                        {
                                            var tmpSD = new DVP2AS_SD();

                                            // Assigning the struct copies it, so each key gets its
                                            // own row with its own DVP_SD.
                                            tmpSD = SD;
                                            tmpSD.DVP_SD = "D" + jj.ToString();

                                            dvp2as_sd_map.Add(tmpSD.DVP_SD, new List<DVP2AS_SD>() { tmpSD });
                                        }
                                    }
                                }
                            }
                        }
                        ii++;
                    }
                    swCsv.Close();
                }
            }
            catch (Exception e)
            {
                // The partial map is returned after the message.
                MessageBoxService.Show(String.Format("Read migrate SD rule error : {0}", e.Message));
            }

            return (dvp2as_sd_map);
        }

        /// <summary>
        /// Get DVP2AS SM Dictionary Map.
        /// </summary>
        /// <param name="DeviceType"> Target Device Type </param>
        /// <returns> Dictionary Map </returns>
        public Dictionary<string, List<DVP2AS_SM>> GetDVP2AS_SM_MAP(String DeviceType)
        {
            // SM table read by the same rules as the SD table, keyed by DVP M register.
            Dictionary<string, List<DVP2AS_SM>> dvp2as_sm_map = new Dictionary<string, List<DVP2AS_SM>>();

            string csvPath = AppDomain.CurrentDomain.BaseDirectory + @"Programming\Resource\DVP2AS_SM.csv";
            List<string[]> lstFileRowText = new List<string[]>();

            try
            {
                using (StreamReader swCsv = new StreamReader(csvPath, Encoding.GetEncoding(950)))
                {
                    int Device_Type_Pos = -1;
                    int ii = 0;
                    var header = new DVP2AS_SM();

                    while (!swCsv.EndOfStream)
                    {
                        string strLineValue = swCsv.ReadLine();

                        if (strLineValue == String.Empty)
                        {
                            continue;
                        }

                        string[] strLine = strLineValue.Split(',');
                        List<int> tmpListLength = new List<int>();

                        if (ii == 0)
                        {
                            var iii = 0;

                            foreach (string uu in strLine)
                            {
                                // The DVP register is column 0; the target is the "SM" column,
                                // followed by four more.
                                if (uu.Equals("SM"))
                                {
                                    header.DVP_SM_Pos = 0;
                                    header.AS_SM_Pos = iii;
                                    header.State_Pos = iii + 1;
                                    header.ErrorCode_Pos = iii + 2;
                                    header.Reference_Pos = iii + 3;
                                    header.Message_Pos = iii + 4;
                                }

                                if (uu == DeviceType)
                                {
                                    Device_Type_Pos = iii;
                                }

                                iii++;
                            }
                        }
                        else
                        {
                            var iii = 0;
                            DVP2AS_SM SM = new DVP2AS_SM();
                            int tmpSM_start = 0;
                            int tmpSM_end = 0;

                            bool IsSM_Range = false;
                            bool IsEmptyContinue = false;

                            // A row needs exactly "○" in the device column.
                            if ((Device_Type_Pos == -1) || (strLine[Device_Type_Pos] != "○"))
                            {
                                continue;
                            }

                            foreach (string uu in strLine)
                            {
                                if (iii == header.AS_SM_Pos)
                                {
                                    SM.AS_SM = uu;
                                    SM.AS_SM_Pos = iii;
                                }

                                if (iii == header.DVP_SM_Pos)
                                {
                                    if (uu == String.Empty)
                                    {
                                        IsEmptyContinue = true;
                                        break;
                                    }

                                    // A range such as "M5~M7" expands to M5, M6 and M7; a side
                                    // that doesn't parse counts as 0.
                                    if (uu.Contains("~") == true)
                                    {
                                        IsSM_Range = true;

                                        string SM_Str_Start = uu.Substring(0, uu.IndexOf("~"));
                                        string SM_Str_End = uu.Substring(uu.IndexOf("~") + 1, uu.Length - (uu.IndexOf("~") + 1));

                                        if (SM_Str_Start.Contains("M") == true)
                                        {
                                            int.TryParse(SM_Str_Start.Replace("M", ""), out tmpSM_start);
                                        }
                                        else
                                        {
                                            int.TryParse(SM_Str_Start, out tmpSM_start);

                                        }

                                        if (SM_Str_End.Contains("M") == true)
                                        {
                                            int.TryParse(SM_Str_End.Replace("M", ""), out tmpSM_end);
                                        }
                                        else
                                        {
                                            int.TryParse(SM_Str_End, out tmpSM_end);
                                        }
                                    }
                                    else
                                    {
                                        SM.DVP_SM = uu;
                                    }
                                    SM.DVP_SM_Pos = iii;
                                }

                                if (iii == header.ErrorCode_Pos)
                                {
                                    SM.ErrorCode = uu;
                                    SM.ErrorCode_Pos = iii;
                                }

                                if (iii == header.Message_Pos)
                                {
                                    SM.Message = uu;
                                    SM.Message_Pos = iii;
                                }

                                if (iii == header.Reference_Pos)
                                {
                                    SM.Reference = uu;
                                    SM.Reference_Pos = iii;
                                }

                                if (iii == header.State_Pos)
                                {
                                    SM.State = uu;
                                    SM.State_Pos = iii;
                                }

                                iii++;
                            }

                            if(IsEmptyContinue == false)
                            {
                                if (IsSM_Range == false)
                                {
                                    if (!dvp2as_sm_map.ContainsKey(SM.DVP_SM))
                                    {
                                        dvp2as_sm_map.Add(SM.DVP_SM, new List<DVP2AS_SM>() { SM });
                                    }
                                    else
                                    {
                                        dvp2as_sm_map[SM.DVP_SM].Add(SM);
                                    }
                                }
                                else
                                {
                                    // Each number becomes a key "M" + number; existing keys keep
                                    // their rows.
                                    for (int jj = tmpSM_start; jj <= tmpSM_end; jj++)
                                    {
                                        if (!dvp2as_sm_map.ContainsKey("M" + jj.ToString()))
                                        {
                                            var tmpSM = new DVP2AS_SM();

                                            // Struct assignment copies the row, so each key's
                                            // entry is independent.
                                            tmpSM = SM;
                                            tmpSM.DVP_SM = "M" + jj.ToString();

                                            dvp2as_sm_map.Add(tmpSM.DVP_SM, new List<DVP2AS_SM>() { tmpSM });
                                        }

                                    }
                                }
                            }
                        }
                        ii++;
                    }
                    swCsv.Close();
                }
            }
            catch (Exception e)
            {
                MessageBoxService.Show(String.Format("Read migrate SM rule error : {0}", e.Message));
            }

            return (dvp2as_sm_map);
        }

        /// <summary>
        /// Add new error tip attribute into target element.
        /// </summary>
        /// <param name="sourceElement"> The target element </param>
        /// <param name="errorTip"> New error tip attribute </param>
        private void AddNewErrorTipAttribute(XElement sourceElement, ErrorTip errorTip)
        {
            // The five attributes are read together. Whether a tip already exists is judged by
            // convertedStatus alone, so the other four must exist whenever it does.
            var tmpConvertedStatusAttr = sourceElement.Attribute("convertedStatus");
            var tmpConvertedErrorCodeAttr = sourceElement.Attribute("convertedErrorCode");
            var tmpLastValueAttr = sourceElement.Attribute("lastValue");
            var tmpConvertedRefColumnMsgAttr = sourceElement.Attribute("convertedRefColumnMsg");
            var tmpConvertedUnSupportedAPINameAttr = sourceElement.Attribute("convertedUnSupportedAPIName");

            // Later tips append "#@%#" and the new value to each attribute, keeping the i-th
            // segments of all five together: after an Information tip and then a Warning tip,
            // convertedStatus reads "Information#@%#Warning".
            if (tmpConvertedStatusAttr != null)
            {
                string tmpConvertedStatus = tmpConvertedStatusAttr.Value;
                tmpConvertedStatus = tmpConvertedStatus + "#@%#" + errorTip.convertedStatus;
                tmpConvertedStatusAttr.SetValue(tmpConvertedStatus);

                string tmpConvertedErrorCode = tmpConvertedErrorCodeAttr.Value;
                tmpConvertedErrorCode = tmpConvertedErrorCode + "#@%#" + errorTip.convertedErrorCode;
                tmpConvertedErrorCodeAttr.SetValue(tmpConvertedErrorCode);

                string tmpLastValue = tmpLastValueAttr.Value;

                tmpLastValue = tmpLastValue + "#@%#" + errorTip.lastValue;
                tmpLastValueAttr.SetValue(tmpLastValue);

                string tmpConvertedRefColumnMsg = tmpConvertedRefColumnMsgAttr.Value;
                tmpConvertedRefColumnMsg = tmpConvertedRefColumnMsg + "#@%#" + errorTip.convertedRefColumnMsg;
                tmpConvertedRefColumnMsgAttr.SetValue(tmpConvertedRefColumnMsg);

                string tmpConvertedUnSupportedAPIName = tmpConvertedUnSupportedAPINameAttr.Value;
                tmpConvertedUnSupportedAPIName = tmpConvertedUnSupportedAPIName + "#@%#" + errorTip.convertedUnSupportedAPIName;
                tmpConvertedUnSupportedAPINameAttr.SetValue(tmpConvertedUnSupportedAPIName);
            }
            else
            {
                // First tip on this element creates the five attributes; XAttribute rejects a null
                // value, so every ErrorTip field must be set.
                sourceElement.Add(new XAttribute("convertedStatus", errorTip.convertedStatus));
                sourceElement.Add(new XAttribute("convertedErrorCode", errorTip.convertedErrorCode));
                sourceElement.Add(new XAttribute("lastValue", errorTip.lastValue));
                sourceElement.Add(new XAttribute("convertedRefColumnMsg", errorTip.convertedRefColumnMsg));
                sourceElement.Add(new XAttribute("convertedUnSupportedAPIName", errorTip.convertedUnSupportedAPIName));
            }
        }

        /// <summary>
        /// Get convert error collection from converted data
        /// </summary>
        /// <param name="ispConvertData"> The convert data object </param>
        /// <returns> Collection of error tips </returns>
        private List<ErrorTip> GetErrorTips(IspConvertData ispConvertData)
        {
            // One tip per segment of ConvertedStatus.
            var ret = new List<ErrorTip>();

            string convertedStatus = ispConvertData.ConvertedStatus;
            string convertedErrorCode = ispConvertData.ConvertedErrorCode;
            string lastValue = ispConvertData.LastValue;
            string convertedRefColumnMsg = ispConvertData.ConvertedRefColumnMsg;
            string convertedUnSupportedAPIName = ispConvertData.ConvertedUnSupportedAPIName;

            // Same separator that AddNewErrorTipAttribute writes.
            string[] splitStr = new string[] { "#@%#" };

            // StringSplitOptions.None keeps empty segments, so empty codes or values stay in their
            // slots and the indexes line up; none of the five properties may be null.
            var convertedStatusArray = convertedStatus.Split(splitStr, StringSplitOptions.None);
            var convertedErrorCodeArray = convertedErrorCode.Split(splitStr, StringSplitOptions.None);
            var lastValueArray = lastValue.Split(splitStr, StringSplitOptions.None);
            var convertedRefColumnMsgArray = convertedRefColumnMsg.Split(splitStr, StringSplitOptions.None);
            var convertedUnSupportedAPINameArray = convertedUnSupportedAPIName.Split(splitStr, StringSplitOptions.None);

            // The other four arrays are indexed by the status index, so each needs at least as
            // many segments. Status "Information#@%#Warning" with lastValue "A#@%#B" gives two
            // tips whose last values are "A" and "B".
            for (int i = 0; i < convertedStatusArray.Length; ++i)
            {
                ErrorTip tip;
                tip = new ErrorTip();
                tip.convertedStatus = convertedStatusArray[i];
                tip.convertedErrorCode = convertedErrorCodeArray[i];
                tip.lastValue = lastValueArray[i];
                tip.convertedRefColumnMsg = convertedRefColumnMsgArray[i];
                tip.convertedUnSupportedAPIName = convertedUnSupportedAPINameArray[i];
                ret.Add(tip);
            }
            
            return ret;
        }
        #endregion

        #region For Convert SR Task... Register

        /// <summary>
        /// Get DVP2ES3 SD Dictionary Map.
        /// </summary>
        /// <param name="DeviceType"> Target Device Type </param>
        /// <returns> Dictionary Map </returns>
        public Dictionary<string, List<DVP2ES3_SD>> GetDVP2ES3_SD_MAP(String DeviceType)
        {
            // Same reading rules as GetDVP2AS_SD_MAP, but from DVP2ES3_SD.csv; this map is the one
            // ReplaceAllAPIAndSRegisterNotationFromWPLToDVP3 uses.
            Dictionary<string, List<DVP2ES3_SD>> dvp2as_sd_map = new Dictionary<string, List<DVP2ES3_SD>>();

            string csvPath = AppDomain.CurrentDomain.BaseDirectory + @"Programming\Resource\DVP2ES3_SD.csv";
            List<string[]> lstFileRowText = new List<string[]>();

            try
            {
                using (StreamReader swCsv = new StreamReader(csvPath, Encoding.GetEncoding(950)))
                {
                    int Device_Type_Pos = -1;
                    int ii = 0;
                    var header = new DVP2ES3_SD();

                    while (!swCsv.EndOfStream)
                    {
                        string strLineValue = swCsv.ReadLine();

                        if (strLineValue == String.Empty)
                        {
                            continue;
                        }

                        string[] strLine = strLineValue.Split(',');
                        List<int> tmpListLength = new List<int>();

                        if (ii == 0)
                        {
                            var iii = 0;

                            foreach (string uu in strLine)
                            {
                                // Register in column 0, target at the "SR" column, and four
                                // columns after it.
                                if (uu.Equals("SR"))
                                {
                                    header.DVP_SD_Pos = 0;
                                    header.AS_SR_Pos = iii;
                                    header.State_Pos = iii + 1;
                                    header.ErrorCode_Pos = iii + 2;
                                    header.Reference_Pos = iii + 3;
                                    header.Message_Pos = iii + 4;
                                }

                                if (uu == DeviceType)
                                {
                                    Device_Type_Pos = iii;
                                }

                                iii++;
                            }
                        }
                        else
                        {
                            var iii = 0;
                            DVP2ES3_SD SD = new DVP2ES3_SD();
                            int tmpSD_start = 0;
                            int tmpSD_end = 0;

                            bool IsSR_Range = false;
                            bool IsEmptyContinue = false;

                            // Rows without exactly "○" in the device column are skipped, and so is
                            // every row when no header cell matched the device.
                            if ((Device_Type_Pos == -1) || (strLine[Device_Type_Pos] != "○"))
                            {
                                continue;
                            }

                            foreach (string uu in strLine)
                            {
                                if (iii == header.AS_SR_Pos)
                                {
                                    SD.AS_SR = uu;
                                    SD.AS_SR_Pos = iii;
                                }

                                if (iii == header.DVP_SD_Pos)
                                {
                                    if (uu == String.Empty)
                                    {
                                        IsEmptyContinue = true;
                                        break;
                                    }

                                    // Range entries expand to one "D" key per number.
                                    if (uu.Contains("~") == true)
                                    {
                                        IsSR_Range = true;

                                        string SD_Str_Start = uu.Substring(0, uu.IndexOf("~"));
                                        string SD_Str_End = uu.Substring(uu.IndexOf("~") + 1, uu.Length - (uu.IndexOf("~") + 1));

                                        if (SD_Str_Start.Contains("D") == true)
                                        {
                                            int.TryParse(SD_Str_Start.Replace("D", ""), out tmpSD_start);
                                        }
                                        else
                                        {
                                            int.TryParse(SD_Str_Start, out tmpSD_start);

                                        }

                                        if (SD_Str_End.Contains("D") == true)
                                        {
                                            int.TryParse(SD_Str_End.Replace("D", ""), out tmpSD_end);
                                        }
                                        else
                                        {
                                            int.TryParse(SD_Str_End, out tmpSD_end);
                                        }
                                    }
                                    else
                                    {
                                        SD.DVP_SD = uu;
                                    }
                                    SD.DVP_SD_Pos = iii;
                                }

                                if (iii == header.ErrorCode_Pos)
                                {
                                    SD.ErrorCode = uu;
                                    SD.ErrorCode_Pos = iii;
                                }

                                if (iii == header.Message_Pos)
                                {
                                    SD.Message = uu;
                                    SD.Message_Pos = iii;
                                }

                                if (iii == header.Reference_Pos)
                                {
                                    SD.Reference = uu;
                                    SD.Reference_Pos = iii;
                                }

                                if (iii == header.State_Pos)
                                {
                                    SD.State = uu;
                                    SD.State_Pos = iii;
                                }

                                iii++;
                            }

                            if (IsEmptyContinue == false)
                            {
                                if (IsSR_Range == false)
                                {
                                    // Single keys collect every row in file order, and
                                    // TryConvertSpecialRegisterNotation reads only the first.
                                    if (!dvp2as_sd_map.ContainsKey(SD.DVP_SD))
                                    {
                                        dvp2as_sd_map.Add(SD.DVP_SD, new List<DVP2ES3_SD>() { SD });
                                    }
                                    else
                                    {
                                        dvp2as_sd_map[SD.DVP_SD].Add(SD);
                                    }
                                }
                                else
                                {
                                    // Expanded keys never overwrite existing ones, so the first
                                    // row naming a register wins.
                                    for (int jj = tmpSD_start; jj <= tmpSD_end; jj++)
                                    {
                                        if (!dvp2as_sd_map.ContainsKey("D" + jj.ToString()))
                                        {
                                            var tmpSD = new DVP2ES3_SD();

                                            // Struct copy per key, each with its own DVP_SD.
                                            tmpSD = SD;
                                            tmpSD.DVP_SD = "D" + jj.ToString();

                                            dvp2as_sd_map.Add(tmpSD.DVP_SD, new List<DVP2ES3_SD>() { tmpSD });
                                        }
                                    }
                                }
                            }
                        }
                        ii++;
                    }
                    swCsv.Close();
                }
            }
            catch (Exception e)
            {
                MessageBoxService.Show(String.Format("Read migrate SD rule error : {0}", e.Message));
            }

            return (dvp2as_sd_map);
        }

        /// <summary>
        /// Get DVP2ES3 SM Dictionary Map.
        /// </summary>
        /// <param name="DeviceType"> Target Device Type </param>
        /// <returns> Dictionary Map </returns>
        public Dictionary<string, List<DVP2ES3_SM>> GetDVP2ES3_SM_MAP(String DeviceType)
        {
            // SM counterpart of GetDVP2ES3_SD_MAP, read from DVP2ES3_SM.csv and used by the
            // WPL-to-DVP3 path.
            Dictionary<string, List<DVP2ES3_SM>> dvp2as_sm_map = new Dictionary<string, List<DVP2ES3_SM>>();
            string csvPath = AppDomain.CurrentDomain.BaseDirectory + @"Programming\Resource\DVP2ES3_SM.csv";
            List<string[]> lstFileRowText = new List<string[]>();

            try
            {
                using (StreamReader swCsv = new StreamReader(csvPath, Encoding.GetEncoding(950)))
                {
                    int Device_Type_Pos = -1;
                    int ii = 0;
                    var header = new DVP2ES3_SM();

                    while (!swCsv.EndOfStream)
                    {
                        string strLineValue = swCsv.ReadLine();

                        if (strLineValue == String.Empty)
                        {
                            continue;
                        }

                        string[] strLine = strLineValue.Split(',');
                        List<int> tmpListLength = new List<int>();

                        if (ii == 0)
                        {
                            var iii = 0;

                            foreach (string uu in strLine)
                            {
                                // Same column layout, found through the "SM" header.
                                if (uu.Equals("SM"))
                                {
                                    header.DVP_SM_Pos = 0;
                                    header.AS_SM_Pos = iii;
                                    header.State_Pos = iii + 1;
                                    header.ErrorCode_Pos = iii + 2;
                                    header.Reference_Pos = iii + 3;
                                    header.Message_Pos = iii + 4;
                                }

                                if (uu == DeviceType)
                                {
                                    Device_Type_Pos = iii;
                                }

                                iii++;
                            }
                        }
                        else
                        {
                            var iii = 0;
                            DVP2ES3_SM SM = new DVP2ES3_SM();
                            int tmpSM_start = 0;
                            int tmpSM_end = 0;

                            bool IsSM_Range = false;
                            bool IsEmptyContinue = false;

                            // Device filter as in the SD table.
                            if ((Device_Type_Pos == -1) || (strLine[Device_Type_Pos] != "○"))
                            {
                                continue;
                            }

                            foreach (string uu in strLine)
                            {
                                if (iii == header.AS_SM_Pos)
                                {
                                    SM.AS_SM = uu;
                                    SM.AS_SM_Pos = iii;
                                }

                                if (iii == header.DVP_SM_Pos)
                                {
                                    if (uu == String.Empty)
                                    {
                                        IsEmptyContinue = true;
                                        break;
                                    }

                                    if (uu.Contains("~") == true)
                                    {
                                        // "M"-prefixed ranges expand to one key per number.
                                        IsSM_Range = true;

                                        string SM_Str_Start = uu.Substring(0, uu.IndexOf("~"));
                                        string SM_Str_End = uu.Substring(uu.IndexOf("~") + 1, uu.Length - (uu.IndexOf("~") + 1));

                                        if (SM_Str_Start.Contains("M") == true)
                                        {
                                            int.TryParse(SM_Str_Start.Replace("M", ""), out tmpSM_start);
                                        }
                                        else
                                        {
                                            int.TryParse(SM_Str_Start, out tmpSM_start);

                                        }

                                        if (SM_Str_End.Contains("M") == true)
                                        {
                                            int.TryParse(SM_Str_End.Replace("M", ""), out tmpSM_end);
                                        }
                                        else
                                        {
                                            int.TryParse(SM_Str_End, out tmpSM_end);
                                        }
                                    }
                                    else
                                    {
                                        SM.DVP_SM = uu;
                                    }
                                    SM.DVP_SM_Pos = iii;
                                }

                                if (iii == header.ErrorCode_Pos)
                                {
                                    SM.ErrorCode = uu;
                                    SM.ErrorCode_Pos = iii;
                                }

                                if (iii == header.Message_Pos)
                                {
                                    SM.Message = uu;
                                    SM.Message_Pos = iii;
                                }

                                if (iii == header.Reference_Pos)
                                {
                                    SM.Reference = uu;
                                    SM.Reference_Pos = iii;
                                }

                                if (iii == header.State_Pos)
                                {
                                    SM.State = uu;
                                    SM.State_Pos = iii;
                                }

                                iii++;
                            }

                            if (IsEmptyContinue == false)
                            {
                                if (IsSM_Range == false)
                                {
                                    if (!dvp2as_sm_map.ContainsKey(SM.DVP_SM))
                                    {
                                        dvp2as_sm_map.Add(SM.DVP_SM, new List<DVP2ES3_SM>() { SM });
                                    }
                                    else
                                    {
                                        dvp2as_sm_map[SM.DVP_SM].Add(SM);
                                    }
                                }
                                else
                                {
                                    // Expanded keys don't overwrite earlier ones.
                                    for (int jj = tmpSM_start; jj <= tmpSM_end; jj++)
                                    {
                                        if (!dvp2as_sm_map.ContainsKey("M" + jj.ToString()))
                                        {
                                            var tmpSM = new DVP2ES3_SM();

                                            tmpSM = SM;
                                            tmpSM.DVP_SM = "M" + jj.ToString();

                                            dvp2as_sm_map.Add(tmpSM.DVP_SM, new List<DVP2ES3_SM>() { tmpSM });
                                        }

                                    }
                                }
                            }
                        }
                        ii++;
                    }
                    swCsv.Close();
                }
            }
            catch (Exception e)
            {
                // The partial map is returned after the message.
                MessageBoxService.Show(String.Format("Read migrate SM rule error : {0}", e.Message));
            }

            return (dvp2as_sm_map);
        }
        #endregion
        #endregion
    }
}
