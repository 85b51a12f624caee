// In-house resource class of the LC wizard (its .resx with the translated strings is not in the tree: the .resx is an empty placeholder).
namespace SolsaVel.Tools.LCWizard.Common {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource_Message {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resource_Message() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SolsaVel.Tools.LCWizard.Common.Resource_Message", typeof(Resource_Message).Assembly);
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

        public static string AskUserCloseCabrationEnable {
            get {
                return ResourceManager.GetString("AskUserCloseCabrationEnable", resourceCulture);
            }
        }

        public static string AskUserIfUpdateAllDdfValue {
            get {
                return ResourceManager.GetString("AskUserIfUpdateAllDdfValue", resourceCulture);
            }
        }

        public static string CalibrationProcessFinish {
            get {
                return ResourceManager.GetString("CalibrationProcessFinish", resourceCulture);
            }
        }

        public static string CalibrationProcessInfoLoadMessage {
            get {
                return ResourceManager.GetString("CalibrationProcessInfoLoadMessage", resourceCulture);
            }
        }

        public static string CalibrationProcessInfoNoLoadMessage {
            get {
                return ResourceManager.GetString("CalibrationProcessInfoNoLoadMessage", resourceCulture);
            }
        }

        public static string CalibrationProcessKeepEmpty {
            get {
                return ResourceManager.GetString("CalibrationProcessKeepEmpty", resourceCulture);
            }
        }

        public static string CalibrationProcessMakeSureStable {
            get {
                return ResourceManager.GetString("CalibrationProcessMakeSureStable", resourceCulture);
            }
        }

        public static string CalibrationProcessPutWeight {
            get {
                return ResourceManager.GetString("CalibrationProcessPutWeight", resourceCulture);
            }
        }

        public static string DownloadCommandSuccessMessage {
            get {
                return ResourceManager.GetString("DownloadCommandSuccessMessage", resourceCulture);
            }
        }

        public static string EIPDownloadMessage {
            get {
                return ResourceManager.GetString("EIPDownloadMessage", resourceCulture);
            }
        }

        public static string EnterCalibrationProcessPrompt {
            get {
                return ResourceManager.GetString("EnterCalibrationProcessPrompt", resourceCulture);
            }
        }

        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        public static string ErrorSendCommandMessage {
            get {
                return ResourceManager.GetString("ErrorSendCommandMessage", resourceCulture);
            }
        }

        public static string FileNotMatch {
            get {
                return ResourceManager.GetString("FileNotMatch", resourceCulture);
            }
        }

        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }

        public static string ModuleNameCannotBeMatched {
            get {
                return ResourceManager.GetString("ModuleNameCannotBeMatched", resourceCulture);
            }
        }

        public static string NotMatchDeviceSeriesId {
            get {
                return ResourceManager.GetString("NotMatchDeviceSeriesId", resourceCulture);
            }
        }

        public static string ParamNotFound {
            get {
                return ResourceManager.GetString("ParamNotFound", resourceCulture);
            }
        }

        public static string ParametersExported {
            get {
                return ResourceManager.GetString("ParametersExported", resourceCulture);
            }
        }

        public static string ParametersImported {
            get {
                return ResourceManager.GetString("ParametersImported", resourceCulture);
            }
        }

        public static string UploadCommandSuccessMessage {
            get {
                return ResourceManager.GetString("UploadCommandSuccessMessage", resourceCulture);
            }
        }

        public static string Warring {
            get {
                return ResourceManager.GetString("Warring", resourceCulture);
            }
        }
    }
}
