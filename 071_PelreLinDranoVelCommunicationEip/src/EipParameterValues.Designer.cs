#pragma warning disable 1591

namespace PelreLin.DranoVel.Communication.Eip {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class EipParameterValues {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EipParameterValues() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.DranoVel.Communication.Eip.EipParameterValues", typeof(EipParameterValues).Assembly);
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
        
        internal static string Configured_0 {
            get {
                return ResourceManager.GetString("Configured_0", resourceCulture);
            }
        }
        
        internal static string Configured_1 {
            get {
                return ResourceManager.GetString("Configured_1", resourceCulture);
            }
        }
        
        internal static string Half_Full_Duplex_0 {
            get {
                return ResourceManager.GetString("Half/Full Duplex_0", resourceCulture);
            }
        }
        
        internal static string Half_Full_Duplex_1 {
            get {
                return ResourceManager.GetString("Half/Full Duplex_1", resourceCulture);
            }
        }
        
        internal static string Hardware_Fault_0 {
            get {
                return ResourceManager.GetString("Hardware Fault_0", resourceCulture);
            }
        }
        
        internal static string Hardware_Fault_1 {
            get {
                return ResourceManager.GetString("Hardware Fault_1", resourceCulture);
            }
        }
        
        internal static string Internal_State_0 {
            get {
                return ResourceManager.GetString("Internal State_0", resourceCulture);
            }
        }
        
        internal static string Internal_State_1 {
            get {
                return ResourceManager.GetString("Internal State_1", resourceCulture);
            }
        }
        
        internal static string Internal_State_2 {
            get {
                return ResourceManager.GetString("Internal State_2", resourceCulture);
            }
        }
        
        internal static string Internal_State_3 {
            get {
                return ResourceManager.GetString("Internal State_3", resourceCulture);
            }
        }
        
        internal static string Internal_State_4 {
            get {
                return ResourceManager.GetString("Internal State_4", resourceCulture);
            }
        }
        
        internal static string Internal_State_5 {
            get {
                return ResourceManager.GetString("Internal State_5", resourceCulture);
            }
        }
        
        internal static string Internal_State_6 {
            get {
                return ResourceManager.GetString("Internal State_6", resourceCulture);
            }
        }
        
        internal static string Internal_State_7 {
            get {
                return ResourceManager.GetString("Internal State_7", resourceCulture);
            }
        }
        
        internal static string IP_Configured_0 {
            get {
                return ResourceManager.GetString("IP Configured_0", resourceCulture);
            }
        }
        
        internal static string IP_Configured_1 {
            get {
                return ResourceManager.GetString("IP Configured_1", resourceCulture);
            }
        }
        
        internal static string IP_Configured_2 {
            get {
                return ResourceManager.GetString("IP Configured_2", resourceCulture);
            }
        }
        
        internal static string Link_Status_0 {
            get {
                return ResourceManager.GetString("Link Status_0", resourceCulture);
            }
        }
        
        internal static string Link_Status_1 {
            get {
                return ResourceManager.GetString("Link Status_1", resourceCulture);
            }
        }
        
        internal static string Major_Fault_00 {
            get {
                return ResourceManager.GetString("Major Fault_00", resourceCulture);
            }
        }
        
        internal static string Major_Fault_01 {
            get {
                return ResourceManager.GetString("Major Fault_01", resourceCulture);
            }
        }
        
        internal static string Major_Fault_10 {
            get {
                return ResourceManager.GetString("Major Fault_10", resourceCulture);
            }
        }
        
        internal static string Major_Fault_11 {
            get {
                return ResourceManager.GetString("Major Fault_11", resourceCulture);
            }
        }
        
        internal static string Minor_Fault_00 {
            get {
                return ResourceManager.GetString("Minor Fault_00", resourceCulture);
            }
        }
        
        internal static string Minor_Fault_01 {
            get {
                return ResourceManager.GetString("Minor Fault_01", resourceCulture);
            }
        }
        
        internal static string Minor_Fault_10 {
            get {
                return ResourceManager.GetString("Minor Fault_10", resourceCulture);
            }
        }
        
        internal static string Minor_Fault_11 {
            get {
                return ResourceManager.GetString("Minor Fault_11", resourceCulture);
            }
        }
        
        internal static string Negotiation_Status_0 {
            get {
                return ResourceManager.GetString("Negotiation Status_0", resourceCulture);
            }
        }
        
        internal static string Negotiation_Status_1 {
            get {
                return ResourceManager.GetString("Negotiation Status_1", resourceCulture);
            }
        }
        
        internal static string Negotiation_Status_2 {
            get {
                return ResourceManager.GetString("Negotiation Status_2", resourceCulture);
            }
        }
        
        internal static string Negotiation_Status_3 {
            get {
                return ResourceManager.GetString("Negotiation Status_3", resourceCulture);
            }
        }
        
        internal static string Negotiation_Status_4 {
            get {
                return ResourceManager.GetString("Negotiation Status_4", resourceCulture);
            }
        }
        
        internal static string Network_Status_0 {
            get {
                return ResourceManager.GetString("Network Status_0", resourceCulture);
            }
        }
        
        internal static string Network_Status_1 {
            get {
                return ResourceManager.GetString("Network Status_1", resourceCulture);
            }
        }
        
        internal static string Network_Status_2 {
            get {
                return ResourceManager.GetString("Network Status_2", resourceCulture);
            }
        }
        
        internal static string Network_Status_3 {
            get {
                return ResourceManager.GetString("Network Status_3", resourceCulture);
            }
        }
        
        internal static string Network_Status_4 {
            get {
                return ResourceManager.GetString("Network Status_4", resourceCulture);
            }
        }
        
        internal static string Network_Topology_0 {
            get {
                return ResourceManager.GetString("Network Topology_0", resourceCulture);
            }
        }
        
        internal static string Network_Topology_1 {
            get {
                return ResourceManager.GetString("Network Topology_1", resourceCulture);
            }
        }
        
        internal static string Owned_0 {
            get {
                return ResourceManager.GetString("Owned_0", resourceCulture);
            }
        }
        
        internal static string Owned_1 {
            get {
                return ResourceManager.GetString("Owned_1", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x00 {
            get {
                return ResourceManager.GetString("Product Type_0x00", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x02 {
            get {
                return ResourceManager.GetString("Product Type_0x02", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x03 {
            get {
                return ResourceManager.GetString("Product Type_0x03", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x04 {
            get {
                return ResourceManager.GetString("Product Type_0x04", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x05 {
            get {
                return ResourceManager.GetString("Product Type_0x05", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x06 {
            get {
                return ResourceManager.GetString("Product Type_0x06", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x07 {
            get {
                return ResourceManager.GetString("Product Type_0x07", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x09 {
            get {
                return ResourceManager.GetString("Product Type_0x09", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x0C {
            get {
                return ResourceManager.GetString("Product Type_0x0C", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x0E {
            get {
                return ResourceManager.GetString("Product Type_0x0E", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x10 {
            get {
                return ResourceManager.GetString("Product Type_0x10", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x13 {
            get {
                return ResourceManager.GetString("Product Type_0x13", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x15 {
            get {
                return ResourceManager.GetString("Product Type_0x15", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x16 {
            get {
                return ResourceManager.GetString("Product Type_0x16", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x17 {
            get {
                return ResourceManager.GetString("Product Type_0x17", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x18 {
            get {
                return ResourceManager.GetString("Product Type_0x18", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x1A {
            get {
                return ResourceManager.GetString("Product Type_0x1A", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x1B {
            get {
                return ResourceManager.GetString("Product Type_0x1B", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x1C {
            get {
                return ResourceManager.GetString("Product Type_0x1C", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x1D {
            get {
                return ResourceManager.GetString("Product Type_0x1D", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x1E {
            get {
                return ResourceManager.GetString("Product Type_0x1E", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x1F {
            get {
                return ResourceManager.GetString("Product Type_0x1F", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x20 {
            get {
                return ResourceManager.GetString("Product Type_0x20", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x21 {
            get {
                return ResourceManager.GetString("Product Type_0x21", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x22 {
            get {
                return ResourceManager.GetString("Product Type_0x22", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x23 {
            get {
                return ResourceManager.GetString("Product Type_0x23", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x24 {
            get {
                return ResourceManager.GetString("Product Type_0x24", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x25 {
            get {
                return ResourceManager.GetString("Product Type_0x25", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x26 {
            get {
                return ResourceManager.GetString("Product Type_0x26", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x27 {
            get {
                return ResourceManager.GetString("Product Type_0x27", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x28 {
            get {
                return ResourceManager.GetString("Product Type_0x28", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x29 {
            get {
                return ResourceManager.GetString("Product Type_0x29", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x2A {
            get {
                return ResourceManager.GetString("Product Type_0x2A", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x2B {
            get {
                return ResourceManager.GetString("Product Type_0x2B", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x2C {
            get {
                return ResourceManager.GetString("Product Type_0x2C", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x2D {
            get {
                return ResourceManager.GetString("Product Type_0x2D", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x2E {
            get {
                return ResourceManager.GetString("Product Type_0x2E", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x2F {
            get {
                return ResourceManager.GetString("Product Type_0x2F", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x30 {
            get {
                return ResourceManager.GetString("Product Type_0x30", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x31 {
            get {
                return ResourceManager.GetString("Product Type_0x31", resourceCulture);
            }
        }
        
        internal static string Product_Type_0x32 {
            get {
                return ResourceManager.GetString("Product Type_0x32", resourceCulture);
            }
        }
        
        internal static string Product_Type_0xC8 {
            get {
                return ResourceManager.GetString("Product Type_0xC8", resourceCulture);
            }
        }
        
        internal static string Ring_Supervisor_0 {
            get {
                return ResourceManager.GetString("Ring Supervisor_0", resourceCulture);
            }
        }
        
        internal static string Ring_Supervisor_1 {
            get {
                return ResourceManager.GetString("Ring Supervisor_1", resourceCulture);
            }
        }
        
        internal static string Supervisor_Status_0 {
            get {
                return ResourceManager.GetString("Supervisor Status_0", resourceCulture);
            }
        }
        
        internal static string Supervisor_Status_1 {
            get {
                return ResourceManager.GetString("Supervisor Status_1", resourceCulture);
            }
        }
        
        internal static string Supervisor_Status_2 {
            get {
                return ResourceManager.GetString("Supervisor Status_2", resourceCulture);
            }
        }
        
        internal static string Supervisor_Status_3 {
            get {
                return ResourceManager.GetString("Supervisor Status_3", resourceCulture);
            }
        }
        
        internal static string Supervisor_Status_4 {
            get {
                return ResourceManager.GetString("Supervisor Status_4", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
