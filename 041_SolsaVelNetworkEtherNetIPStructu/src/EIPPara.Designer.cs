namespace SolsaVel.Network.EtherNetIP.Structure {
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The names of the EtherNet/IP parameters and parameter groups (resource EIPPara).
    /// </summary>
    public class EIPPara {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("SolsaVel.Network.EtherNetIP.Structure.EIPPara", typeof(EIPPara).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string A_SUPV_PRE {
            get {
                return ResourceManager.GetString("A_SUPV_PRE", resourceCulture);
            }
        }

        public static string BC_INTV {
            get {
                return ResourceManager.GetString("BC_INTV", resourceCulture);
            }
        }

        public static string BC_TIMEOUT {
            get {
                return ResourceManager.GetString("BC_TIMEOUT", resourceCulture);
            }
        }

        public static string CONFIGURED {
            get {
                return ResourceManager.GetString("CONFIGURED", resourceCulture);
            }
        }

        public static string CONNECTION {
            get {
                return ResourceManager.GetString("CONNECTION", resourceCulture);
            }
        }

        public static string DLR {
            get {
                return ResourceManager.GetString("DLR", resourceCulture);
            }
        }

        public static string DLR_INFO {
            get {
                return ResourceManager.GetString("DLR_INFO", resourceCulture);
            }
        }

        public static string DUPLEX {
            get {
                return ResourceManager.GetString("DUPLEX", resourceCulture);
            }
        }

        public static string EN_SUP_MODE {
            get {
                return ResourceManager.GetString("EN_SUP_MODE", resourceCulture);
            }
        }

        public static string FAULT_DET {
            get {
                return ResourceManager.GetString("FAULT_DET", resourceCulture);
            }
        }

        public static string GADDR {
            get {
                return ResourceManager.GetString("GADDR", resourceCulture);
            }
        }

        public static string HOSTNAME {
            get {
                return ResourceManager.GetString("HOSTNAME", resourceCulture);
            }
        }

        public static string HW_FAULT {
            get {
                return ResourceManager.GetString("HW_FAULT", resourceCulture);
            }
        }

        public static string INDENTI {
            get {
                return ResourceManager.GetString("INDENTI", resourceCulture);
            }
        }

        public static string INTERSTATE {
            get {
                return ResourceManager.GetString("INTERSTATE", resourceCulture);
            }
        }

        public static string IPADDR {
            get {
                return ResourceManager.GetString("IPADDR", resourceCulture);
            }
        }

        public static string IPCONFIG {
            get {
                return ResourceManager.GetString("IPCONFIG", resourceCulture);
            }
        }

        public static string IP_SETTING {
            get {
                return ResourceManager.GetString("IP_SETTING", resourceCulture);
            }
        }

        public static string LINK_STATUS {
            get {
                return ResourceManager.GetString("LINK_STATUS", resourceCulture);
            }
        }

        public static string MAJFAULT {
            get {
                return ResourceManager.GetString("MAJFAULT", resourceCulture);
            }
        }

        public static string MATCHED {
            get {
                return ResourceManager.GetString("MATCHED", resourceCulture);
            }
        }

        public static string MINFAULT {
            get {
                return ResourceManager.GetString("MINFAULT", resourceCulture);
            }
        }

        public static string MODULE_STATUS {
            get {
                return ResourceManager.GetString("MODULE_STATUS", resourceCulture);
            }
        }

        public static string MOD_IDENT {
            get {
                return ResourceManager.GetString("MOD_IDENT", resourceCulture);
            }
        }

        public static string NEGO_STATUS {
            get {
                return ResourceManager.GetString("NEGO_STATUS", resourceCulture);
            }
        }

        public static string NODE_P1 {
            get {
                return ResourceManager.GetString("NODE_P1", resourceCulture);
            }
        }

        public static string NODE_P2 {
            get {
                return ResourceManager.GetString("NODE_P2", resourceCulture);
            }
        }

        public static string NONMACHED {
            get {
                return ResourceManager.GetString("NONMACHED", resourceCulture);
            }
        }

        public static string NW_STATUS {
            get {
                return ResourceManager.GetString("NW_STATUS", resourceCulture);
            }
        }

        public static string NW_TOPO {
            get {
                return ResourceManager.GetString("NW_TOPO", resourceCulture);
            }
        }

        public static string OWNED {
            get {
                return ResourceManager.GetString("OWNED", resourceCulture);
            }
        }

        public static string PARAM {
            get {
                return ResourceManager.GetString("PARAM", resourceCulture);
            }
        }

        public static string PARAM_NAME {
            get {
                return ResourceManager.GetString("PARAM_NAME", resourceCulture);
            }
        }

        public static string PARAM_VALUE {
            get {
                return ResourceManager.GetString("PARAM_VALUE", resourceCulture);
            }
        }

        public static string PORT {
            get {
                return ResourceManager.GetString("PORT", resourceCulture);
            }
        }

        public static string PORT_STATUS {
            get {
                return ResourceManager.GetString("PORT_STATUS", resourceCulture);
            }
        }

        public static string PROD_NAME {
            get {
                return ResourceManager.GetString("PROD_NAME", resourceCulture);
            }
        }

        public static string PROD_TYPE {
            get {
                return ResourceManager.GetString("PROD_TYPE", resourceCulture);
            }
        }

        public static string PROD_VENDOR {
            get {
                return ResourceManager.GetString("PROD_VENDOR", resourceCulture);
            }
        }

        public static string REVISION {
            get {
                return ResourceManager.GetString("REVISION", resourceCulture);
            }
        }

        public static string RING_FAULT {
            get {
                return ResourceManager.GetString("RING_FAULT", resourceCulture);
            }
        }

        public static string RING_SUPV {
            get {
                return ResourceManager.GetString("RING_SUPV", resourceCulture);
            }
        }

        public static string SPEED {
            get {
                return ResourceManager.GetString("SPEED", resourceCulture);
            }
        }

        public static string STATUS {
            get {
                return ResourceManager.GetString("STATUS", resourceCulture);
            }
        }

        public static string SUBMASK {
            get {
                return ResourceManager.GetString("SUBMASK", resourceCulture);
            }
        }

        public static string SUPV_PRE {
            get {
                return ResourceManager.GetString("SUPV_PRE", resourceCulture);
            }
        }

        public static string SUPV_STATUS {
            get {
                return ResourceManager.GetString("SUPV_STATUS", resourceCulture);
            }
        }

        public static string VALN_ID {
            get {
                return ResourceManager.GetString("VALN_ID", resourceCulture);
            }
        }
    }
}
