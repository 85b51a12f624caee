namespace SolsaVel.Language {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Message_EtherCAT {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Message_EtherCAT() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolsaVel.Language.Message_EtherCAT", typeof(Message_EtherCAT).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ErrorDeviceTypeShouldGreaterEqual {
            get {
                return ResourceManager.GetString("ErrorDeviceTypeShouldGreaterEqual", resourceCulture);
            }
        }
        
        public static string ErrorDeviceTypeShouldLessEqual {
            get {
                return ResourceManager.GetString("ErrorDeviceTypeShouldLessEqual", resourceCulture);
            }
        }
        public static string AskToInsertLess {
            get {
                return ResourceManager.GetString("AskToInsertLess", resourceCulture);
            }
        }
        
        public static string ErrorAddGroupWithExistGroup {
            get {
                return ResourceManager.GetString("ErrorAddGroupWithExistGroup", resourceCulture);
            }
        }
        
        public static string ErrorCanNotFindTheSlave {
            get {
                return ResourceManager.GetString("ErrorCanNotFindTheSlave", resourceCulture);
            }
        }
        
        public static string ErrorCannotConnectPortHaveConnectedDevice {
            get {
                return ResourceManager.GetString("ErrorCannotConnectPortHaveConnectedDevice", resourceCulture);
            }
        }
        
        public static string ErrorCannotCopyMasterDevice {
            get {
                return ResourceManager.GetString("ErrorCannotCopyMasterDevice", resourceCulture);
            }
        }
        
        public static string ErrorCannotCopySubDevice {
            get {
                return ResourceManager.GetString("ErrorCannotCopySubDevice", resourceCulture);
            }
        }
        
        public static string ErrorCannotEditNonFixGroup {
            get {
                return ResourceManager.GetString("ErrorCannotEditNonFixGroup", resourceCulture);
            }
        }
        
        public static string ErrorCannotFindConnectPort {
            get {
                return ResourceManager.GetString("ErrorCannotFindConnectPort", resourceCulture);
            }
        }
        
        public static string ErrorCannotFindCorrespondingEsiFile {
            get {
                return ResourceManager.GetString("ErrorCannotFindCorrespondingEsiFile", resourceCulture);
            }
        }
        
        public static string ErrorCannotFindEsiDeviceIdByDiaDeviceId {
            get {
                return ResourceManager.GetString("ErrorCannotFindEsiDeviceIdByDiaDeviceId", resourceCulture);
            }
        }
        
        public static string ErrorCannotFindNode {
            get {
                return ResourceManager.GetString("ErrorCannotFindNode", resourceCulture);
            }
        }
        
        public static string ErrorCannotFindNodeByNodeId {
            get {
                return ResourceManager.GetString("ErrorCannotFindNodeByNodeId", resourceCulture);
            }
        }
        
        public static string ErrorCannotFindPortFromNode {
            get {
                return ResourceManager.GetString("ErrorCannotFindPortFromNode", resourceCulture);
            }
        }
        
        public static string ErrorCannotFindPortInNode {
            get {
                return ResourceManager.GetString("ErrorCannotFindPortInNode", resourceCulture);
            }
        }
        
        public static string ErrorCannotInsertDeviceIntoJunction {
            get {
                return ResourceManager.GetString("ErrorCannotInsertDeviceIntoJunction", resourceCulture);
            }
        }
        
        public static string ErrorCannotMoveMaster {
            get {
                return ResourceManager.GetString("ErrorCannotMoveMaster", resourceCulture);
            }
        }
        
        public static string ErrorCannotRemoveSubDevice {
            get {
                return ResourceManager.GetString("ErrorCannotRemoveSubDevice", resourceCulture);
            }
        }
        
        public static string ErrorConnect {
            get {
                return ResourceManager.GetString("ErrorConnect", resourceCulture);
            }
        }
        
        public static string ErrorDatagramExceedLimit1536 {
            get {
                return ResourceManager.GetString("ErrorDatagramExceedLimit1536", resourceCulture);
            }
        }
        
        public static string ErrorDuplicateIdentificationValue {
            get {
                return ResourceManager.GetString("ErrorDuplicateIdentificationValue", resourceCulture);
            }
        }
        
        public static string ErrorDuplicatedGroupName {
            get {
                return ResourceManager.GetString("ErrorDuplicatedGroupName", resourceCulture);
            }
        }
        
        public static string ErrorEmptyGroupName {
            get {
                return ResourceManager.GetString("ErrorEmptyGroupName", resourceCulture);
            }
        }
        
        public static string ErrorEmptyNewDevice {
            get {
                return ResourceManager.GetString("ErrorEmptyNewDevice", resourceCulture);
            }
        }
        
        public static string ErrorEmptyPreviousNode {
            get {
                return ResourceManager.GetString("ErrorEmptyPreviousNode", resourceCulture);
            }
        }
        
        public static string ErrorFindPhysicsInNewDevice {
            get {
                return ResourceManager.GetString("ErrorFindPhysicsInNewDevice", resourceCulture);
            }
        }
        
        public static string ErrorGetSlavesFailed {
            get {
                return ResourceManager.GetString("ErrorGetSlavesFailed", resourceCulture);
            }
        }
        
        public static string ErrorHotConnectMemberCount {
            get {
                return ResourceManager.GetString("ErrorHotConnectMemberCount", resourceCulture);
            }
        }
        
        public static string ErrorIdentificationValueZero {
            get {
                return ResourceManager.GetString("ErrorIdentificationValueZero", resourceCulture);
            }
        }
        
        public static string ErrorJunctionDeviceNotSupportMutipleJoin {
            get {
                return ResourceManager.GetString("ErrorJunctionDeviceNotSupportMutipleJoin", resourceCulture);
            }
        }
        
        public static string ErrorNotCreateGroup {
            get {
                return ResourceManager.GetString("ErrorNotCreateGroup", resourceCulture);
            }
        }
        
        public static string ErrorOnlyWorkWithMiiInput {
            get {
                return ResourceManager.GetString("ErrorOnlyWorkWithMiiInput", resourceCulture);
            }
        }
        
        public static string ErrorPhysicsCountShouldBeTwo {
            get {
                return ResourceManager.GetString("ErrorPhysicsCountShouldBeTwo", resourceCulture);
            }
        }
        
        public static string ErrorPhysicsDifferent {
            get {
                return ResourceManager.GetString("ErrorPhysicsDifferent", resourceCulture);
            }
        }
        
        public static string ErrorPortAlreadyConnectedToDevice {
            get {
                return ResourceManager.GetString("ErrorPortAlreadyConnectedToDevice", resourceCulture);
            }
        }
        
        public static string ErrorQuantityAccumulation {
            get {
                return ResourceManager.GetString("ErrorQuantityAccumulation", resourceCulture);
            }
        }
        
        public static string ErrorRenameOnlyOnHeader {
            get {
                return ResourceManager.GetString("ErrorRenameOnlyOnHeader", resourceCulture);
            }
        }
        
        public static string ErrorSlavesCountExceedsLimit {
            get {
                return ResourceManager.GetString("ErrorSlavesCountExceedsLimit", resourceCulture);
            }
        }
        
        public static string ErrorTargetNodeNotExist {
            get {
                return ResourceManager.GetString("ErrorTargetNodeNotExist", resourceCulture);
            }
        }
        
        public static string WarningEsiInconsistency {
            get {
                return ResourceManager.GetString("WarningEsiInconsistency", resourceCulture);
            }
        }
        

        public static string ECAT_SLAVE_ORDER_RULE {
            get {
                return ResourceManager.GetString("ECAT_SLAVE_ORDER_RULE", resourceCulture);
            }
        }

        public static string ECAT_SLAVE_ORDER_RULE_ASFECAT {
            get {
                return ResourceManager.GetString("ECAT_SLAVE_ORDER_RULE_ASFECAT", resourceCulture);
            }
        }

        public static string ECAT_WHITE_LIST_HINT_50MC {
            get {
                return ResourceManager.GetString("ECAT_WHITE_LIST_HINT_50MC", resourceCulture);
            }
        }

        public static string ECAT_WHITE_LIST_HINT_FECAT {
            get {
                return ResourceManager.GetString("ECAT_WHITE_LIST_HINT_FECAT", resourceCulture);
            }
        }

        public static string ErrorSlavesCountofDeviceTypeExceedsLimit {
            get {
                return ResourceManager.GetString("ErrorSlavesCountofDeviceTypeExceedsLimit", resourceCulture);
            }
        }

        public static string ErrorSlavesShouldGreaterEqual {
            get {
                return ResourceManager.GetString("ErrorSlavesShouldGreaterEqual", resourceCulture);
            }
        }

        public static string ErrorSlavesShouldLessEqual {
            get {
                return ResourceManager.GetString("ErrorSlavesShouldLessEqual", resourceCulture);
            }
        }

        public static string HintModifyGroupDeleteDevice {
            get {
                return ResourceManager.GetString("HintModifyGroupDeleteDevice", resourceCulture);
            }
        }

        public static string HotConnect {
            get {
                return ResourceManager.GetString("HotConnect", resourceCulture);
            }
        }

        public static string WillRemoveDevice {
            get {
                return ResourceManager.GetString("WillRemoveDevice", resourceCulture);
            }
        }
        
        public static string EcatOnlineCompareFail {
            get {
                return ResourceManager.GetString("EcatOnlineCompareFail", resourceCulture);
            }
        }
    }
}
