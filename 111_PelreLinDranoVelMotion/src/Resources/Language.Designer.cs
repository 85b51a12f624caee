namespace PelreLin.DranoVel.Motion.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Language {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Language() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.DranoVel.Motion.Resources.Language", typeof(Language).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        
        internal static string ECAM_PARABOLA {
            get {
                return ResourceManager.GetString("ECAM_PARABOLA", resourceCulture);
            }
        }
        
        internal static string ECAM_POLYNOMIAL_3 {
            get {
                return ResourceManager.GetString("ECAM_POLYNOMIAL_3", resourceCulture);
            }
        }
        
        internal static string ECAM_POLYNOMIAL_3_MM {
            get {
                return ResourceManager.GetString("ECAM_POLYNOMIAL_3_MM", resourceCulture);
            }
        }
        
        internal static string ECAM_POLYNOMIAL_5 {
            get {
                return ResourceManager.GetString("ECAM_POLYNOMIAL_5", resourceCulture);
            }
        }
        
        internal static string ECAM_POLYNOMIAL_5_MM {
            get {
                return ResourceManager.GetString("ECAM_POLYNOMIAL_5_MM", resourceCulture);
            }
        }
        
        internal static string ECAM_POLYNOMIAL_7 {
            get {
                return ResourceManager.GetString("ECAM_POLYNOMIAL_7", resourceCulture);
            }
        }
        
        internal static string ECAM_POLYNOMIAL_7_MM {
            get {
                return ResourceManager.GetString("ECAM_POLYNOMIAL_7_MM", resourceCulture);
            }
        }
        
        internal static string ECAM_SIMPLE_HARMONIC {
            get {
                return ResourceManager.GetString("ECAM_SIMPLE_HARMONIC", resourceCulture);
            }
        }
        
        internal static string ECAM_STRAIGHT_LINE {
            get {
                return ResourceManager.GetString("ECAM_STRAIGHT_LINE", resourceCulture);
            }
        }
        
        internal static string W_CONNECTING_ACC {
            get {
                return ResourceManager.GetString("W_CONNECTING_ACC", resourceCulture);
            }
        }
        
        internal static string W_CONNECTING_JERK {
            get {
                return ResourceManager.GetString("W_CONNECTING_JERK", resourceCulture);
            }
        }
        
        internal static string W_CONNECTING_VEL {
            get {
                return ResourceManager.GetString("W_CONNECTING_VEL", resourceCulture);
            }
        }
        
        internal static string W_CURVE {
            get {
                return ResourceManager.GetString("W_CURVE", resourceCulture);
            }
        }
        
        internal static string W_MASTER_AXIS {
            get {
                return ResourceManager.GetString("W_MASTER_AXIS", resourceCulture);
            }
        }
        
        internal static string W_POINT_SYMMETRY {
            get {
                return ResourceManager.GetString("W_POINT_SYMMETRY", resourceCulture);
            }
        }
        
        internal static string W_SLAVE_AXIS {
            get {
                return ResourceManager.GetString("W_SLAVE_AXIS", resourceCulture);
            }
        }
        
        internal static string W_UNIT_INTERVAL {
            get {
                return ResourceManager.GetString("W_UNIT_INTERVAL", resourceCulture);
            }
        }
    }
}
