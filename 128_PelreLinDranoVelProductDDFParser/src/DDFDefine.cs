/*
 * Holds the element names, attribute names and XPath strings of the description file as shared
 * read-only strings. CommunicationInfo uses ORIGINAL_VERSION to find the block that holds the
 * firmware version and the port, baud, format and mode lists.
 */
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    /// <summary>
    /// Has default internal access, so these names are visible only inside this assembly.
    /// </summary>
    class DDFDefine
    {
        public static readonly string PRODUCT = "Product";
        public static readonly string PARAMETER = "Parameter";
        public static readonly string COMMUNICATION = "Communication";
        public static readonly string REGISTER = "Register";
        public static readonly string EXCEPTION = "Exception";
        public static readonly string USER_DEFINE = "UserDefine";

        /// <summary>
        /// Several values here, such as CURRENT_FIRMWARE_VERSION and ID, equal literals that the
        /// parsing classes write inline, so changing a value here does not change those lookups.
        /// </summary>
        public static readonly string ORIGINAL_VERSION = "OrigVersion";
        public static readonly string VERSION = "Version";
        public static readonly string INSTALL_LIMIT = "InstallLimit";
        public static readonly string PRODUCT_IDENTITY = "ProdIdent";
        public static readonly string FIRMWARE_VERSION = "FWVer";
        public static readonly string CURRENT_FIRMWARE_VERSION = "CurrentFWVer";
        public static readonly string PRODUCT_CLASS = "ProdClass";
        public static readonly string PRODUCT_CODE = "ProdCode";
        public static readonly string PRODUCT_TYPE = "ProdType";
        public static readonly string REF = "Ref";
        public static readonly string ID = "Id";

        public static readonly string CORNER = "Corner";
        public static readonly string CORNERID = "CornerId";
        public static readonly string REQUIREDLIB = "RequiredLib";
        public static readonly string DEPENDENCYPATH = "DependencyPath";
        public static readonly string COMPILER = "Compiler";
        public static readonly string CONFIGPATH = "ConfigPath";

        public static readonly string VARIABLETYPE = "VariableType";
        public static readonly string ITEM = "Item";
        public static readonly string VARTYPE = "VarType";
        public static readonly string TYPE = "Type";
        public static readonly string NUMBER = "Number";

        public static readonly string AXISSETTING = "AxisSetting";
        public static readonly string IIOT = "IIoT";
        public static readonly string PLC = "PLC";

        /// <summary>
        /// The // steps are descendant axes, so this matches ProdIdent at any depth below
        /// OrigVersion, which may itself sit at any depth below Product.
        /// </summary>
        public static readonly string PRODIDENT_XPATH = "//Product//OrigVersion//ProdIdent";
        /// <summary>
        /// Matches every Communication element anywhere in the document, not only a top-level one.
        /// </summary>
        public static readonly string COMMUNICATION_XPATH = "//Communication";
    }
}
