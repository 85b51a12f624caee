namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {
        
        public static string PRG_API_CMNT_SUB {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SUB", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_SUB_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SUB_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_SUB_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SUB_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_SUB_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SUB_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_SUM {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SUM", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_SUM_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SUM_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_SUM_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SUM_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_SWAP {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SWAP", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_SWAP_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SWAP_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_SWRD {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SWRD", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_SWRD_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_SWRD_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TADD {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TADD", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TADD_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TADD_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TADD_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TADD_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TADD_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TADD_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TAN {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TAN", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TAN_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TAN_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TAN_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TAN_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TANH {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TANH", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TANH_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TANH_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TANH_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TANH_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TCMP {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TCMP", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TCMP_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TCMP_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TCMP_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TCMP_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TCMP_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TCMP_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TCMP_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TCMP_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TCMP_S3 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TCMP_S3", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TKY {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TKY", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TKY_D1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TKY_D1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TKY_D2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TKY_D2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TKY_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TKY_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TMR {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TMR", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TMR_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TMR_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TMR_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TMR_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TO {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TO", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TO_M1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TO_M1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TO_M2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TO_M2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TO_N {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TO_N", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TO_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TO_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TORQ {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TORQ", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TORQ_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TORQ_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TORQ_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TORQ_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TRD {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TRD", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TRD_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TRD_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TSUB {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TSUB", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TSUB_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TSUB_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TSUB_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TSUB_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TSUB_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TSUB_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TTMR {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TTMR", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TTMR_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TTMR_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TTMR_N {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TTMR_N", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TWR {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TWR", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TWR_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TWR_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TZCP {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TZCP", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TZCP_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TZCP_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TZCP_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TZCP_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TZCP_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TZCP_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_TZCP_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_TZCP_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_VRRD {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_VRRD", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_VRRD_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_VRRD_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_VRRD_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_VRRD_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_VRSC {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_VRSC", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_VRSC_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_VRSC_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_VRSC_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_VRSC_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WAND {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WAND", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WAND_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WAND_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WAND_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WAND_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WAND_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WAND_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WDT {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WDT", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WOR {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WOR", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WOR_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WOR_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WOR_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WOR_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WOR_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WOR_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WPR {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WPR", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WPR_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WPR_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WPR_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WPR_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSFL {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSFL", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSFL_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSFL_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSFL_N1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSFL_N1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSFL_N2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSFL_N2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSFL_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSFL_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSFR {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSFR", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSFR_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSFR_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSFR_N1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSFR_N1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSFR_N2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSFR_N2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSFR_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSFR_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSUM {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSUM", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSUM_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSUM_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSUM_n {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSUM_n", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WSUM_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WSUM_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WXOR {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WXOR", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WXOR_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WXOR_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WXOR_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WXOR_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_WXOR_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_WXOR_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_XCH {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_XCH", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_XCH_D1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_XCH_D1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_XCH_D2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_XCH_D2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_XCMP {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_XCMP", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_XCMP_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_XCMP_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_XCMP_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_XCMP_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_XCMP_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_XCMP_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_XCMP_S3 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_XCMP_S3", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_XCMP_S4 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_XCMP_S4", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_YOUT {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_YOUT", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_YOUT_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_YOUT_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_YOUT_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_YOUT_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_YOUT_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_YOUT_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_YOUT_S3 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_YOUT_S3", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZCP {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZCP", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZCP_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZCP_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZCP_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZCP_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZCP_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZCP_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZCP_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZCP_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRN {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRN", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRN_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRN_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRN_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRN_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRN_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRN_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRN_S3 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRN_S3", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRNC {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRNC", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRNC_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRNC_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRNC_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRNC_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRNC_S3 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRNC_S3", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRST {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRST", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRST_D1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRST_D1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ZRST_D2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ZRST_D2", resourceCulture);
            }
        }
        
        public static string PRG_API_EDITOR_ADVANCE {
            get {
                return ResourceManager.GetString("PRG_API_EDITOR_ADVANCE", resourceCulture);
            }
        }
        
        public static string PRG_API_EDITOR_BASIC {
            get {
                return ResourceManager.GetString("PRG_API_EDITOR_BASIC", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_All {
            get {
                return ResourceManager.GetString("PRG_APIEditor_All", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_ApiComment {
            get {
                return ResourceManager.GetString("PRG_APIEditor_ApiComment", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_ApiName {
            get {
                return ResourceManager.GetString("PRG_APIEditor_ApiName", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_ApiNumber {
            get {
                return ResourceManager.GetString("PRG_APIEditor_ApiNumber", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_FbInstanceName {
            get {
                return ResourceManager.GetString("PRG_APIEditor_FbInstanceName", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_n {
            get {
                return ResourceManager.GetString("PRG_APIEditor_n", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_NullComment {
            get {
                return ResourceManager.GetString("PRG_APIEditor_NullComment", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_Parameter {
            get {
                return ResourceManager.GetString("PRG_APIEditor_Parameter", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_ParameterDescription {
            get {
                return ResourceManager.GetString("PRG_APIEditor_ParameterDescription", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_Title {
            get {
                return ResourceManager.GetString("PRG_APIEditor_Title", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_Type {
            get {
                return ResourceManager.GetString("PRG_APIEditor_Type", resourceCulture);
            }
        }
        
        public static string PRG_APIEditor_Value {
            get {
                return ResourceManager.GetString("PRG_APIEditor_Value", resourceCulture);
            }
        }
        
        public static string PRG_APPLY_COMMENT_TO_SELECTED_LINES {
            get {
                return ResourceManager.GetString("PRG_APPLY_COMMENT_TO_SELECTED_LINES", resourceCulture);
            }
        }
        
        public static string PRG_ARE_YOU_SURE_TO_EXIST_DEBUG_MODE {
            get {
                return ResourceManager.GetString("PRG_ARE_YOU_SURE_TO_EXIST_DEBUG_MODE", resourceCulture);
            }
        }
        
        public static string PRG_ARE_YOU_SURE_TO_RELEASE_ALL_BREAK_POINTS {
            get {
                return ResourceManager.GetString("PRG_ARE_YOU_SURE_TO_RELEASE_ALL_BREAK_POINTS", resourceCulture);
            }
        }
        
        public static string PRG_ARRAY_IS_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("PRG_ARRAY_IS_OUT_OF_RANGE", resourceCulture);
            }
        }
        
        public static string PRG_ARRAY_TYPE {
            get {
                return ResourceManager.GetString("PRG_ARRAY_TYPE", resourceCulture);
            }
        }
        
        public static string PRG_ASDA_A2_CAN {
            get {
                return ResourceManager.GetString("PRG_ASDA_A2_CAN", resourceCulture);
            }
        }
        
        public static string PRG_ASSIGN_POU {
            get {
                return ResourceManager.GetString("PRG_ASSIGN_POU", resourceCulture);
            }
        }
        
        public static string PRG_Assignment {
            get {
                return ResourceManager.GetString("PRG_Assignment", resourceCulture);
            }
        }
        
        public static string PRG_ASSOCIATE_ACTION {
            get {
                return ResourceManager.GetString("PRG_ASSOCIATE_ACTION", resourceCulture);
            }
        }
        
        public static string PRG_ATMR {
            get {
                return ResourceManager.GetString("PRG_ATMR", resourceCulture);
            }
        }
        
        public static string PRG_AUTO_ALLOCATE_ADDRESS {
            get {
                return ResourceManager.GetString("PRG_AUTO_ALLOCATE_ADDRESS", resourceCulture);
            }
        }
        
        public static string PRG_AUTO_GENERATE_SYMBOLS {
            get {
                return ResourceManager.GetString("PRG_AUTO_GENERATE_SYMBOLS", resourceCulture);
            }
        }
        
        public static string PRG_AutoArrange {
            get {
                return ResourceManager.GetString("PRG_AutoArrange", resourceCulture);
            }
        }
        
        public static string PRG_AutoZoom {
            get {
                return ResourceManager.GetString("PRG_AutoZoom", resourceCulture);
            }
        }
        
        public static string PRG_AuxiliartTools {
            get {
                return ResourceManager.GetString("PRG_AuxiliartTools", resourceCulture);
            }
        }
        
        public static string PRG_AxisVar {
            get {
                return ResourceManager.GetString("PRG_AxisVar", resourceCulture);
            }
        }
        
        public static string PRG_BASE_TAG {
            get {
                return ResourceManager.GetString("PRG_BASE_TAG", resourceCulture);
            }
        }
        
        public static string PRG_Basic_Instructions {
            get {
                return ResourceManager.GetString("PRG_Basic_Instructions", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_FAV_ASSIGNMENT_LIST {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_FAV_ASSIGNMENT_LIST", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_FAV_DEPENDENCY_STRUCT {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_FAV_DEPENDENCY_STRUCT", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_FAV_ONLINE_EDIT {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_FAV_ONLINE_EDIT", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_FAV_PR_MODE {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_FAV_PR_MODE", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_FAV_PROGRAMMING_RES {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_FAV_PROGRAMMING_RES", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_FAV_REGISTER_MEM {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_FAV_REGISTER_MEM", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_FAV_STEP_POSITIONING {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_FAV_STEP_POSITIONING", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_FAV_TAG {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_FAV_TAG", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_FAV_TASK {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_FAV_TASK", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_PROG_PROGRAM {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_PROG_PROGRAM", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_PROG_VARIABLE {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_PROG_VARIABLE", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_PROG_VARIABLE_CROSS_REF {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_PROG_VARIABLE_CROSS_REF", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_PROGRAM {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_PROGRAM", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_VAR_ADD {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_ADD", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_VAR_ADD_NEW_ROW {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_ADD_NEW_ROW", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_VAR_ADDRESS {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_ADDRESS", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_VAR_CLASS {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_CLASS", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_VAR_COMMENT {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_COMMENT", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_VAR_COPY {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_COPY", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_VAR_COPY_ROW {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_COPY_ROW", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_VAR_CUT {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_CUT", resourceCulture);
            }
        }
        
        public static string PRG_BASICDESIGNER_VAR_CUT_ROW {
            get {
                return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_CUT_ROW", resourceCulture);
            }
        }
    }
}
