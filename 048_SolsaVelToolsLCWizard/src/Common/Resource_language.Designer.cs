// In-house resource class of the LC wizard (its .resx with the translated strings is not in the tree: the .resx is an empty placeholder).
namespace SolsaVel.Tools.LCWizard.Common {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource_language {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resource_language() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SolsaVel.Tools.LCWizard.Common.Resource_language", typeof(Resource_language).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AlarmSetting {
            get {
                return ResourceManager.GetString("AlarmSetting", resourceCulture);
            }
        }

        public static string Calibration {
            get {
                return ResourceManager.GetString("Calibration", resourceCulture);
            }
        }

        public static string CancelStep {
            get {
                return ResourceManager.GetString("CancelStep", resourceCulture);
            }
        }

        public static string Channel {
            get {
                return ResourceManager.GetString("Channel", resourceCulture);
            }
        }

        public static string Channel1 {
            get {
                return ResourceManager.GetString("Channel1", resourceCulture);
            }
        }

        public static string Channel2 {
            get {
                return ResourceManager.GetString("Channel2", resourceCulture);
            }
        }

        public static string Connect {
            get {
                return ResourceManager.GetString("Connect", resourceCulture);
            }
        }

        public static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }

        public static string FinishStep {
            get {
                return ResourceManager.GetString("FinishStep", resourceCulture);
            }
        }

        public static string Monitor {
            get {
                return ResourceManager.GetString("Monitor", resourceCulture);
            }
        }

        public static string NextStep {
            get {
                return ResourceManager.GetString("NextStep", resourceCulture);
            }
        }

        public static string Offline {
            get {
                return ResourceManager.GetString("Offline", resourceCulture);
            }
        }

        public static string Online {
            get {
                return ResourceManager.GetString("Online", resourceCulture);
            }
        }

        public static string ParameterSetting {
            get {
                return ResourceManager.GetString("ParameterSetting", resourceCulture);
            }
        }

        public static string PreviousStep {
            get {
                return ResourceManager.GetString("PreviousStep", resourceCulture);
            }
        }
    }
}
