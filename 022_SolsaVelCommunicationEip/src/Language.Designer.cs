namespace SolsaVel.Communication.Eip {
    using System.Globalization;
    using System.Resources;

    /// <summary>
    ///   The messages of the EtherNet/IP communication, looked up by name.
    /// </summary>
    internal class Language {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("SolsaVel.Communication.Eip.Language", typeof(Language).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string CheckDeviceFailed {
            get {
                return ResourceManager.GetString("CheckDeviceFailed", resourceCulture);
            }
        }

        internal static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }

        internal static string ClearRapidFaults {
            get {
                return ResourceManager.GetString("ClearRapidFaults", resourceCulture);
            }
        }

        internal static string ConnectToDeviceFailed {
            get {
                return ResourceManager.GetString("ConnectToDeviceFailed", resourceCulture);
            }
        }

        internal static string DeviceNotSame {
            get {
                return ResourceManager.GetString("DeviceNotSame", resourceCulture);
            }
        }

        internal static string GetLightStateFailed {
            get {
                return ResourceManager.GetString("GetLightStateFailed", resourceCulture);
            }
        }

        internal static string OnlineException {
            get {
                return ResourceManager.GetString("OnlineException", resourceCulture);
            }
        }

        internal static string TIMEOUT {
            get {
                return ResourceManager.GetString("TIMEOUT", resourceCulture);
            }
        }
    }
}
