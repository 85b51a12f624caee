/*
 * Gathers the name strings that match elements and attributes of PLCopen TC6 XML project files,
 * such as project, fileHeader, pou, interface and localVars. It adds further names for axes,
 * ladder networks, compilation data and download settings. Default string comparison is
 * case-sensitive, so each value must equal the document text exactly. The dictionaries at the end
 * pair an element name with the one attribute name looked up for it. They are built from the
 * fields above them during static initialization.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Programming.Utility.Xml
{
    /// <summary>
    /// The fields are static readonly rather than const. So they cannot serve as switch case labels
    /// or attribute arguments, and a referencing assembly reads each value at run time instead of
    /// copying it in at build time.
    /// </summary>
    public static class PLCopenXMLTag
    {
        /// <summary>
        /// Casing varies between names: fileVersion is camel case, but SwVersion starts upper case.
        /// An ordinal comparison treats "swVersion" as a different name.
        /// </summary>
        public static readonly string FileVersion = "fileVersion";
        public static readonly string SwVersion = "SwVersion";
        public static readonly string ApplicationSecurityID = "appSecurityId";
        public static readonly string Body = "body";

        /// <summary>
        /// The language names are upper case. They differ from the lower-case fbd, ld and sfc
        /// fields further down, which case-sensitive lookups treat as separate names.
        /// </summary>
        public static readonly string ST = "ST";
        public static readonly string IL = "IL";
        public static readonly string LD = "LD";
        public static readonly string FBD = "FBD";
        public static readonly string SFC = "SFC";
        public static readonly string CFC = "CFC";
        /// <summary>
        /// Unlike the other values, this one carries the prefix "xhtml" and a colon before the
        /// local name "p". So it matches only a name written with that same prefix.
        /// </summary>
        public static readonly string XHTML = "xhtml:p";

        public static readonly string Program = "program";
        public static readonly string FunctionBlock = "functionBlock";
        public static readonly string Function = "function";
        public static readonly string Class = "class";
        public static readonly string CResource = "cResource";
        public static readonly string CAddressMap = "cAddressMap";
        public static readonly string CDataExchangeStartNumber = "cDataExchangeStartNumber";

        public static readonly string Name = "name";
        /// <summary>
        /// In PLCopen XML a baseType or type element wraps one type child, such as array, derived,
        /// struct or enum. An array in turn holds dimension children with lower and upper
        /// attributes.
        /// </summary>
        public static readonly string BaseType = "baseType";
        public static readonly string Struct = "struct";
        public static readonly string Enum = "enum";
        public static readonly string Type = "type";
        public static readonly string Array = "array";
        public static readonly string Derived = "derived";

        public static readonly string AxisRef = "axisRef";//reference type of Motion, include Axis and Axes group
        public static readonly string LocalAxisRef = "localAxisRef";//reference type of Motion, include Axis only
        public static readonly string ECAMAxesRef = "ecamAxesRef";//reference type of ECAM, include Axes Group only
        public static readonly string SCARAAxesRef = "scaraAxesRef";//reference type of SCARA, include Axes Group only
        public static readonly string Dimension = "dimension";
        public static readonly string Lower = "lower";
        public static readonly string Upper = "upper";

        public static readonly string Values = "values";
        public static readonly string Value = "value";

        /// <summary>
        /// These are the variable section names of the PLCopen format. Each section holds variable
        /// elements, named by the Variable field further down.
        /// </summary>
        public static readonly string LocalVars = "localVars";
        public static readonly string InputVars = "inputVars";
        public static readonly string OutputVars = "outputVars";
        public static readonly string InOutVars = "inOutVars";
        public static readonly string GlobalVars = "globalVars";
        public static readonly string TempVars = "tempVars";//temporary variable
        public static readonly string AccessVars = "accessVars";
        public static readonly string ExternalVars = "externalVars";

        /// <summary>
        /// Axis and AxesGroup are the two kinds that the reference types above are described as
        /// including.
        /// </summary>
        public static readonly string AxesVars = "axesVars";
        public static readonly string AxisType = "axisType";
        public static readonly string AxisID = "axisID";
        public static readonly string AxisUsingState = "axisUsingState";
        /// <summary>
        /// The field name and its value differ: AxisHWNodeID holds "nodeID", so matching must use
        /// the value, not the field name.
        /// </summary>
        public static readonly string AxisHWNodeID = "nodeID";
        public static readonly string AxisDisplayNameNodeID = "axisDisplayNameNodeID";
        public static readonly string Axis = "axis";
        public static readonly string AxesGroup = "axesGroup";

        public static readonly string ConfigVars = "configVars";

        public static readonly string Retain = "retain";
        public static readonly string AliasFor = "aliasFor";
        public static readonly string BaseTag = "baseTag";
        public static readonly string Address = "address";
        public static readonly string InitialValue = "initialValue";

        public static readonly string Documentation = "documentation";
        public static readonly string SubComment = "subCmt";

        public static readonly string NameSpace = "nameSpace";
        public static readonly string IsUsedNameSpace = "isUsedNameSpace";

        /// <summary>
        /// P_Version and P_En_Eno use upper case and underscores, so they never equal the
        /// camel-case EnEno value "enEno" declared later.
        /// </summary>
        public static readonly string P_Version = "P_Version";
        public static readonly string P_En_Eno = "P_En_Eno";
        public static readonly string Interface = "interface";
        public static readonly string POU = "pou";
        public static readonly string POUType = "pouType";
        public static readonly string HasPassword = "hasPassword";
        public static readonly string Password = "password";
        /// <summary>
        /// POUParameter and the later PouParameter both hold "pouParameter". They are separate
        /// fields, but either one yields the same text.
        /// </summary>
        public static readonly string POUParameter = "pouParameter";
        public static readonly string Task = "task";

        /// <summary>
        /// These names follow the nesting of a PLCopen project document. types holds dataTypes and
        /// pous, instances holds configurations, and each configuration holds resources.
        /// </summary>
        public static readonly string Project = "project";
        public static readonly string Instances = "instances";
        public static readonly string Configurations = "configurations";
        public static readonly string Configuration = "configuration";
        public static readonly string Resource = "resource";

        public static readonly string Types = "types";
        public static readonly string POUs = "pous";

        public static readonly string DataTypes = "dataTypes";

        public static readonly string Active = "active";
        public static readonly string ExternalImplement = "externalImplement";
        public static readonly string IsFoldingIn = "isFoldingIn";
        /// <summary>
        /// GlobalID is the attribute name that most of the dictionaries at the end of the class map
        /// their elements to.
        /// </summary>
        public static readonly string GlobalID = "globalId";
        public static readonly string InstanceID = "instanceId";

        public static readonly string POUInstance = "pouInstance";

        public static readonly string TypeName = "typeName";

        public static readonly string CodeSection = "codeSection";
        //String
        public static readonly string STRING = "string";
        public static readonly string Length = "length";

        /// <summary>
        /// These names come from the PLCopen contentHeader. Besides name, version,
        /// modificationDateTime, organization, author and language, it holds coordinateInfo. That
        /// element has pageSize and per-language fbd, ld and sfc children, each carrying a scaling
        /// with x and y.
        /// </summary>
        public static readonly string ContentHeader = "contentHeader";
        public static readonly string Version = "version";
        public static readonly string ModificationDateTime = "modificationDateTime";
        public static readonly string Organization = "organization";
        public static readonly string Author = "author";
        public static readonly string Language = "language";
        public static readonly string Scaling = "scaling";

        public static readonly string X = "x";
        public static readonly string Y = "y";

        /// <summary>
        /// Attribute names of the PLCopen fileHeader element.
        /// </summary>
        public static readonly string FileHeader = "fileHeader";
        public static readonly string CompanyName = "companyName";
        public static readonly string ProductName = "productName";
        public static readonly string ProductVersion = "productVersion";
        public static readonly string CreationDateTime = "creationDateTime";
        public static readonly string CompanyURL = "companyURL";
        public static readonly string ProductRelease = "productRelease";
        public static readonly string ContentDescription = "contentDescription";

        public static readonly string Security = "security";
        public static readonly string OnlineChangeId = "onlineChangeId";
        public static readonly string ProgID = "progID";
        public static readonly string SubRoutineID = "subRoutineID";
        public static readonly string ProjectPassword = "projectPassword";
        public static readonly string ProjectPasswordCount = "projectPasswordCount";

        public static readonly string Device = "device";
        public static readonly string TypeCode = "typeCode";
        public static readonly string TaskSetting = "taskSetting";
        public static readonly string Parameter = "parameter";
        public static readonly string DataType = "dataType";
        public static readonly string ReturnType = "returnType";
        public static readonly string PouParameter = "pouParameter";
        public static readonly string EnEno = "enEno";
        public static readonly string Priority = "priority";

        /// <summary>
        /// Names used by graphical bodies. Each graphical element carries a localId, and a
        /// connection points back to its source element through refLocalId, with formalParameter
        /// naming the pin when needed.
        /// </summary>
        public static readonly string Variable = "variable";
        public static readonly string Position = "position";
        public static readonly string RelPosition = "relPosition";
        public static readonly string Connection = "connection";
        public static readonly string RefLocalID = "refLocalId";
        public static readonly string FormalParameter = "formalParameter";
        public static readonly string Comment = "comment";
        public static readonly string Error = "error";
        public static readonly string Connector = "connector";
        public static readonly string Continuation = "continuation";
        public static readonly string ActionBlock = "actionBlock";

        /// <summary>
        /// Height and Width are also the attribute names that DownloadKeyObjNames1 and
        /// DownloadKeyObjNames2 return.
        /// </summary>
        public static readonly string LocalID = "localId";
        public static readonly string Height = "height";
        public static readonly string Width = "width";
        public static readonly string Content = "content";
        public static readonly string Negated = "negated";
        /// <summary>
        /// executionOrderId is a separate attribute from localId. In PLCopen it sets the evaluation
        /// order of elements in FBD bodies.
        /// </summary>
        public static readonly string ExecutionOrderID = "executionOrderId";
        public static readonly string Inline = "inline";
        public static readonly string Reference = "reference";
        public static readonly string ConnectionPointIn = "connectionPointIn";
        public static readonly string ConnectionPointOut = "connectionPointOut";
        public static readonly string ConnectionPointOutAction = "connectionPointOutAction";
        public static readonly string Expression = "expression";
        /// <summary>
        /// WorksheetName starts upper case, unlike its neighbours, so its value must be matched
        /// exactly as "WorksheetName".
        /// </summary>
        public static readonly string WorksheetName = "WorksheetName";
        public static readonly string Action = "action";
        /// <summary>
        /// Quilifier and the later Qualifier hold different strings, "quilifier" and "qualifier",
        /// so each matches only its own spelling.
        /// </summary>
        public static readonly string Quilifier = "quilifier";
        public static readonly string Duration = "duration";
        public static readonly string Indicator = "indicator";
        public static readonly string Contact = "contact";
        public static readonly string Coil = "coil";
        /// <summary>
        /// These are ladder names. Contacts and coils sit between a leftPowerRail and a
        /// rightPowerRail, and the Negated, Edge and Storage names above are attributes that
        /// contacts and coils carry.
        /// </summary>
        public static readonly string LeftPowerRail = "leftPowerRail";
        public static readonly string RightPowerRail = "rightPowerRail";
        public static readonly string Edge = "edge";
        public static readonly string Storage = "storage";
        /// <summary>
        /// STCode has a capital prefix and is a different string from ST, the language name.
        /// </summary>
        public static readonly string STCode = "STCode";
        public static readonly string Block = "block";
        public static readonly string InVariable = "inVariable";
        public static readonly string OutVariable = "outVariable";
        public static readonly string InOutVariable = "inOutVariable";
        public static readonly string InVariables = "inVariables";
        public static readonly string OutVariables = "outVariables";
        public static readonly string InOutVariables = "inOutVariables";
        public static readonly string Label = "label";
        public static readonly string Jump = "jump";
        public static readonly string Return = "return";
        public static readonly string InstanceName = "instanceName";
        public static readonly string OwnerName = "ownerName";
        /// <summary>
        /// EN and ENO are upper case, the IEC 61131-3 names for the enable input and output of a
        /// block.
        /// </summary>
        public static readonly string EN = "EN";
        public static readonly string ENO = "ENO";
        /// <summary>
        /// NegatedIn through StorageOut split the negated, edge and storage names into separate
        /// forms for inputs and for outputs.
        /// </summary>
        public static readonly string NegatedIn = "negatedIn";
        public static readonly string EdgeIn = "edgeIn";
        public static readonly string StorageIn = "storageIn";
        public static readonly string NegatedOut = "negatedOut";
        public static readonly string EdgeOut = "edgeOut";
        public static readonly string StorageOut = "storageOut";

        public static readonly string Actions = "actions";
        public static readonly string Transition = "transition";
        public static readonly string Transitions = "transitions";
        public static readonly string Method = "method";
        public static readonly string Methods = "methods";
        public static readonly string Interfaces = "interfaces";

        /// <summary>
        /// RegionLogicCommand and Marco are also keys in the dictionaries below. Changing their
        /// values changes which elements those tables match.
        /// </summary>
        public static readonly string RegionLogicCommand = "regionLogicCommand";
        public static readonly string RegionLogicCommandType = "regionLogicCommandType";
        public static readonly string EmptyObject = "emptyObject";
        public static readonly string Marco = "marco";
        public static readonly string MacroType = "macroType";
        public static readonly string RowCount = "rowCount";
        public static readonly string ColumnCount = "columnCount";
        public static readonly string LDNetwork = "ldNetwork";
        public static readonly string RootLink = "rootLink";
        public static readonly string OutLink = "outLink";
        public static readonly string VerticalLine = "verticalLine";
        public static readonly string API = "api";
        public static readonly string Number = "number";
        public static readonly string InVariablesMarco = "inVariablesMarco";
        public static readonly string OutVariablesMarco = "outVariablesMarco";

        /// <summary>
        /// Initial-value forms: simpleValue, arrayValue and structValue, where Member names a
        /// struct member.
        /// </summary>
        public static readonly string SimpleValue = "simpleValue";
        public static readonly string ArrayValue = "arrayValue";
        public static readonly string StructValue = "structValue";
        public static readonly string Member = "member";

        public static readonly string Qualifier = "qualifier";
        public static readonly string ObjectType = "objectType";
        public static readonly string AssignedTask = "assignedTask";
        public static readonly string Scope = "scope";
        /// <summary>
        /// String holds the same text as the earlier STRING field, "string". WString holds
        /// "wstring".
        /// </summary>
        public static readonly string String = "string";
        public static readonly string WString = "wstring";

        /// <summary>
        /// SFC structure names: steps, jumps, and the divergence or convergence of selection and
        /// simultaneous branches, with condition naming a transition's guard.
        /// </summary>
        public static readonly string Step = "step";
        public static readonly string MacroStep = "macroStep";
        public static readonly string JumpStep = "jumpStep";
        public static readonly string SelectionDivergence = "selectionDivergence";
        public static readonly string SelectionConvergence = "selectionConvergence";
        public static readonly string SimultaneousDivergence = "simultaneousDivergence";
        public static readonly string SimultaneousConvergence = "simultaneousConvergence";
        public static readonly string Condition = "condition";
        public static readonly string InitialStep = "initialStep";

        /// <summary>
        /// InitialObject is PascalCase, while the names near it are camel case.
        /// </summary>
        public static readonly string InitialObject = "InitialObject";
        public static readonly string TargetName = "targetName";
        public static readonly string ResetDisable = "resetDisable";

        public static readonly string Event = "event";

        public static readonly string WatchDog = "watchDog";
        public static readonly string Enable = "enable";
        public static readonly string Time = "time";
        public static readonly string TimeUnit = "timeUnit";

        public static readonly string Interval = "interval";

        public static readonly string Single = "single";
        
        public static readonly string Redundant = "redundant";

        public static readonly string IoRefresh = "ioRefresh";
        public static readonly string DefaultValue = "defaultValue";
        public static readonly string Macros = "macros";
        public static readonly string Union = "union";

        public static readonly string CoordinateInfo = "coordinateInfo";
        public static readonly string PageSize = "pageSize";
        /// <summary>
        /// Lower-case fbd, ld and sfc match the coordinateInfo children named in the contentHeader
        /// group above.
        /// </summary>
        public static readonly string fbd = "fbd";
        public static readonly string ld = "ld";
        public static readonly string sfc = "sfc";

        public static readonly string Static = "static";
        public static readonly string Constant = "constant";
        public static readonly string Persistent = "persistent";
        public static readonly string Comments = "comments";

        /// <summary>
        /// Compilation data names. executionCode and ilCode are separate strings from the STCode
        /// and IL fields above.
        /// </summary>
        public static readonly string Compilation = "compilation";
        public static readonly string ExecutionCode = "executionCode";
        public static readonly string IlCode = "ilCode";
        public static readonly string Usage = "usage";
        public static readonly string ProgAddressUsage = "progAddressUsage";
        public static readonly string ProgRetainedAddressUsage = "progRetainedAddressUsage";
        public static readonly string FbAddressUsage = "fbAddressUsage";
        public static readonly string SfcAddressUsage = "sfcAddressUsage";
        public static readonly string ProgSteps = "progSteps";
        public static readonly string AccumlatorSteps = "accumlatorSteps";

        public static readonly string DebugLoctions = "debugLoctions";
        public static readonly string DebugLoction = "debugLoction";
        public static readonly string SourceName = "sourceName";
        public static readonly string MemberName = "memberName";
        public static readonly string MainLocation = "mainLocation";
        public static readonly string SubLocation = "subLocation";

        public static readonly string FbInstances = "fbInstances";
        public static readonly string FbInstance = "fbInstance";
        public static readonly string Path = "path";

        public static readonly string Title = "title";
        public static readonly string ForeverLock = "foreverLock";
        public static readonly string SourceLock = "sourceLock";

        /// <summary>
        /// These values are PascalCase, and CLanguageTag holds the single letter "C". A lower-case
        /// spelling in a document would not match any of them.
        /// </summary>
        public static readonly string Default = "Default";
        public static readonly string CanOpen = "CanOpen";
        public static readonly string CLanguageTag = "C";
        public static readonly string EipProduced = "EipProduced";
        public static readonly string EipConsumed = "EipConsumed";
        public static readonly string Opcua = "Opcua";

        public static readonly string IsEnableRename = "IsEnableRename";
        public static readonly string Location = "location";

        /// <summary>
        /// Range names are upper case with underscores, unlike the element names, so lookups must
        /// use this exact form.
        /// </summary>
        public static readonly string BitRange = "BIT_RANGE";
        public static readonly string WordRange = "WORD_RANGE";
        public static readonly string LabelRange = "LABEL_RANGE";
        public static readonly string StepRange = "STEP_RANGE";
        public static readonly string TimerRange = "TIMER_RANGE";
        public static readonly string CounterRange = "COUNTER_RANGE";
        public static readonly string Motion = "motion";
        public static readonly string Ecam = "ecam";
        public static readonly string HardwareConfiguration = "hardwareConfiguration";
        public static readonly string EtherCAT = "EtherCAT";
        public static readonly string Detect = "detect";
        public static readonly string Library = "library";
        public static readonly string AccessSpecifier = "accessSpecifier";
        /// <summary>
        /// The four access values equal the C# keywords public, protected, private and internal as
        /// text. They are plain strings with no link to C# accessibility.
        /// </summary>
        public static readonly string AccessPublic = "public";
        public static readonly string AccessProtected = "protected";
        public static readonly string AccessPrivate = "private";
        public static readonly string AccessInternal = "internal";
        public static readonly string RefTo = "refTo";
        public static readonly string IsAbstract = "isAbstract";
        public static readonly string IsFinal = "isFinal";
        public static readonly string UseExtends = "useExtends";
        public static readonly string Extends = "extends";
        public static readonly string UseImplements = "useImplements";
        public static readonly string Implements = "implements";

        /// <summary>
        /// Maps an element name to the one attribute read for it, which is globalId for every key
        /// here. Field initializers run in source order, so the fields above are already set when
        /// this runs. A duplicate or null key would make Add throw and the type fail to load.
        /// Lookups use the default ordinal, case-sensitive comparer. The field is not readonly and
        /// is shared, so any edit affects every later lookup.
        /// </summary>
        public static Dictionary<string, string> KeyObjNames = new Dictionary<string, string>()
        {
            {EmptyObject,GlobalID},
            {Contact, GlobalID },
            {Coil, GlobalID },
            {RegionLogicCommand, GlobalID },
            {Marco, GlobalID },
            {Block, GlobalID },
            {LDNetwork, GlobalID },
            {Label,GlobalID },
            {Comment,GlobalID }
        };

        /// <summary>
        /// The LDNetwork entry maps to the literal "Y", not to the Y field, whose value is
        /// lower-case "y". The other entries map to GlobalID.
        /// </summary>
        public static Dictionary<string, string> DownloadKeyObjNames = new Dictionary<string, string>()
        {
            {LDNetwork, "Y"},
            {POU, GlobalID},
            {InVariable, GlobalID },
            {OutVariable, GlobalID },
        };


        /// <summary>
        /// A dictionary holds one value per key, so the width and height names for the same nine
        /// elements live in this table and the next one.
        /// </summary>
        public static Dictionary<string, string> DownloadKeyObjNames1 = new Dictionary<string, string>()
        {
            {Contact, Width },
            {Coil, Width },
            {RegionLogicCommand, Width },
            {InVariable, Width },
            {OutVariable, Width },
            {Block, Width },
            {LDNetwork, Width },
            {Label,Width },
            {Comment,Width}

        };

        /// <summary>
        /// Same nine keys as DownloadKeyObjNames1, each mapped to "height" instead of "width".
        /// </summary>
        public static Dictionary<string, string> DownloadKeyObjNames2 = new Dictionary<string, string>()
        {
            {Contact, Height },
            {Coil, Height },
            {RegionLogicCommand, Height },
            {InVariable, Height },
            {OutVariable, Height },
            {Block, Height },
            {LDNetwork, Height },
            {Label,Height },
            {Comment,Height }
        };


        /// <summary>
        /// Both entries map to the literal "test" rather than to one of the name fields.
        /// </summary>
        public static Dictionary<string, string> DownloadKeyObjNames3 = new Dictionary<string, string>()
        {
            {InVariable, "test" },
            {OutVariable, "test" }
        };


        /// <summary>
        /// Maps five element names to globalId. Variable is a key here but in no other dictionary
        /// of this class.
        /// </summary>
        public static Dictionary<string, string> CFC_IgnoreXMLAttributes = new Dictionary<string, string>()
        {
            {Block, GlobalID },
            {Comment, GlobalID },
            {Variable, GlobalID },
            {InVariable, GlobalID },
            {OutVariable, GlobalID }
        };

        /// <summary>
        /// These fields are declared after the dictionaries. That works only because no dictionary
        /// reads them; an initializer that used a field declared below it would see null.
        /// </summary>
        public static readonly string OutPinId = "outpinId";
        public static readonly string ConnectedOutPinId = "connectedOutpinId";
        public static readonly string CompilerOption = "compilerOption";



    }
}
