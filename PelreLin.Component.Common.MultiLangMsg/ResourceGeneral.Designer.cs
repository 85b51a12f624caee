namespace PelreLin.Component.Common.MultiLangMsg
{
    /// <summary>
    /// Strongly typed access to the ResourceGeneral texts. The texts themselves are not in the tree:
    /// ResourceGeneral.resx is an empty placeholder, so every lookup returns null.
    /// </summary>
    public class ResourceGeneral
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ResourceGeneral()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("PelreLin.Component.Common.MultiLangMsg.ResourceGeneral", typeof(ResourceGeneral).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Comma => ResourceManager.GetString("Comma", resourceCulture);

        public static string Confirm => ResourceManager.GetString("Confirm", resourceCulture);

        public static string DialogSelectColors => ResourceManager.GetString("DialogSelectColors", resourceCulture);

        public static string ExportFail => ResourceManager.GetString("ExportFail", resourceCulture);

        public static string ExportFile => ResourceManager.GetString("ExportFile", resourceCulture);

        public static string ExportSuccess => ResourceManager.GetString("ExportSuccess", resourceCulture);

        public static string IdentifierName => ResourceManager.GetString("IdentifierName", resourceCulture);

        public static string ImportFail => ResourceManager.GetString("ImportFail", resourceCulture);

        public static string ImportFile => ResourceManager.GetString("ImportFile", resourceCulture);

        public static string ImportSuccess => ResourceManager.GetString("ImportSuccess", resourceCulture);

        public static string Loading => ResourceManager.GetString("Loading", resourceCulture);

        public static string MenuItemCollapse => ResourceManager.GetString("MenuItemCollapse", resourceCulture);

        public static string MenuItemExpand => ResourceManager.GetString("MenuItemExpand", resourceCulture);

        public static string MenuItemFullCollapse => ResourceManager.GetString("MenuItemFullCollapse", resourceCulture);

        public static string MenuItemFullExpand => ResourceManager.GetString("MenuItemFullExpand", resourceCulture);

        public static string NotDoubleFormat => ResourceManager.GetString("NotDoubleFormat", resourceCulture);

        public static string NotIntegerFormat => ResourceManager.GetString("NotIntegerFormat", resourceCulture);

        public static string NotSupportPasteObject => ResourceManager.GetString("NotSupportPasteObject", resourceCulture);

        public static string PLCTypeNotConsistent => ResourceManager.GetString("PLCTypeNotConsistent", resourceCulture);

        public static string PleaseEnterTextToSearch => ResourceManager.GetString("PleaseEnterTextToSearch", resourceCulture);

        public static string PleaseInputValidIdentifierName => ResourceManager.GetString("PleaseInputValidIdentifierName", resourceCulture);

        public static string PasswordIsIncorrect => ResourceManager.GetString("PasswordIsIncorrect", resourceCulture);

        public static string PasswordsDoNotMatch => ResourceManager.GetString("PasswordsDoNotMatch", resourceCulture);

        public static string PositionAt => ResourceManager.GetString("PositionAt", resourceCulture);

        public static string TheDeviceIsIncompatibleNotAllowdToSwitchDevice => ResourceManager.GetString("TheDeviceIsIncompatibleNotAllowdToSwitchDevice", resourceCulture);

        public static string TheFileNotExist => ResourceManager.GetString("TheFileNotExist", resourceCulture);

        public static string TheIdentifierCanNotBeEmpty => ResourceManager.GetString("TheIdentifierCanNotBeEmpty", resourceCulture);

        public static string TheIdentifierNameIsRepeat => ResourceManager.GetString("TheIdentifierNameIsRepeat", resourceCulture);

        public static string TheIdentifierNameRuleIsInvalid => ResourceManager.GetString("TheIdentifierNameRuleIsInvalid", resourceCulture);

        public static string ThePasswordHasBeenLifted => ResourceManager.GetString("ThePasswordHasBeenLifted", resourceCulture);

        public static string ThePasswordHasBeenSet => ResourceManager.GetString("ThePasswordHasBeenSet", resourceCulture);

        public static string TheValueRange => ResourceManager.GetString("TheValueRange", resourceCulture);

        public static string Wait => ResourceManager.GetString("Wait", resourceCulture);

        public static string Warning => ResourceManager.GetString("Warning", resourceCulture);

        public static System.Drawing.Bitmap cancel_16x16 => (System.Drawing.Bitmap)ResourceManager.GetObject("cancel_16x16", resourceCulture);
    }
}
