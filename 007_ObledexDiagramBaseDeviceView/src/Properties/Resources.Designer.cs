namespace Obledex.Diagram.Base.DeviceView.Properties
{
    /// <summary>
    ///   強型別資源類別，用於查詢當地語系化字串等。
    /// </summary>
    // 此類別是由 StronglyTypedResourceBuilder 類別
    // 透過 ResGen 或 Visual Studio 之類的工具自動產生。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後
    // 重新執行 ResGen (利用 /str 選項)，
    // 或重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   傳回這個類別所使用的已快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Obledex.Diagram.Base.DeviceView.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象是使用
        ///   此強型別資源類別的資源查閱。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap add_16x16 {
            get {
                object obj = ResourceManager.GetObject("add_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap add_32x32 {
            get {
                object obj = ResourceManager.GetObject("add_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap apply_24x24 {
            get {
                object obj = ResourceManager.GetObject("apply_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap arrow_left_dark_16x16 {
            get {
                object obj = ResourceManager.GetObject("arrow_left_dark_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap arrow_left_dark_76x76 {
            get {
                object obj = ResourceManager.GetObject("arrow_left_dark_76x76", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap arrow_left_light_16x16 {
            get {
                object obj = ResourceManager.GetObject("arrow_left_light_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap arrow_left_light_76x76 {
            get {
                object obj = ResourceManager.GetObject("arrow_left_light_76x76", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap arrow_right_dark_16x16 {
            get {
                object obj = ResourceManager.GetObject("arrow_right_dark_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap arrow_right_dark_76x76 {
            get {
                object obj = ResourceManager.GetObject("arrow_right_dark_76x76", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap arrow_right_light_16x16 {
            get {
                object obj = ResourceManager.GetObject("arrow_right_light_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap arrow_right_light_76x76 {
            get {
                object obj = ResourceManager.GetObject("arrow_right_light_76x76", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap best_fit_16x16 {
            get {
                object obj = ResourceManager.GetObject("best_fit_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap cell_add_dark_32x32 {
            get {
                object obj = ResourceManager.GetObject("cell_add_dark_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap cell_add_light_32x32 {
            get {
                object obj = ResourceManager.GetObject("cell_add_light_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap cell_down_dark_32x32 {
            get {
                object obj = ResourceManager.GetObject("cell_down_dark_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap cell_down_light_32x32 {
            get {
                object obj = ResourceManager.GetObject("cell_down_light_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap cell_row_delete_dark_32x32 {
            get {
                object obj = ResourceManager.GetObject("cell_row_delete_dark_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap cell_row_delete_light_32x32 {
            get {
                object obj = ResourceManager.GetObject("cell_row_delete_light_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap cell_up_dark_32x32 {
            get {
                object obj = ResourceManager.GetObject("cell_up_dark_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap cell_up_light_32x32 {
            get {
                object obj = ResourceManager.GetObject("cell_up_light_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap checkbox_16x16 {
            get {
                object obj = ResourceManager.GetObject("checkbox_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap close_16x16 {
            get {
                object obj = ResourceManager.GetObject("close_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap copy_dark_32x32 {
            get {
                object obj = ResourceManager.GetObject("copy_dark_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap copy_light_32x32 {
            get {
                object obj = ResourceManager.GetObject("copy_light_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap delete_dark_32x32 {
            get {
                object obj = ResourceManager.GetObject("delete_dark_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap delete_light_32x32 {
            get {
                object obj = ResourceManager.GetObject("delete_light_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap edit_dark_32x32 {
            get {
                object obj = ResourceManager.GetObject("edit_dark_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap edit_light_32x32 {
            get {
                object obj = ResourceManager.GetObject("edit_light_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap editingdown_16x16 {
            get {
                object obj = ResourceManager.GetObject("editingdown_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap editingup_16x16 {
            get {
                object obj = ResourceManager.GetObject("editingup_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap error_24x24 {
            get {
                object obj = ResourceManager.GetObject("error_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap error_24x241 {
            get {
                object obj = ResourceManager.GetObject("error_24x241", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap error_32x32 {
            get {
                object obj = ResourceManager.GetObject("error_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap folder_dark_76x76 {
            get {
                object obj = ResourceManager.GetObject("folder_dark_76x76", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap folder_light_76x76 {
            get {
                object obj = ResourceManager.GetObject("folder_light_76x76", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap force_lock_dark_16x16 {
            get {
                object obj = ResourceManager.GetObject("force_lock_dark_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap force_lock_light_16x16 {
            get {
                object obj = ResourceManager.GetObject("force_lock_light_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap info_16x16 {
            get {
                object obj = ResourceManager.GetObject("info_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap info_32x32 {
            get {
                object obj = ResourceManager.GetObject("info_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap ioLink_32x32 {
            get {
                object obj = ResourceManager.GetObject("ioLink_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap meter_16x16 {
            get {
                object obj = ResourceManager.GetObject("meter_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap parameters_16x16 {
            get {
                object obj = ResourceManager.GetObject("parameters_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_add_dark_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_add_dark_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_add_light_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_add_light_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_copy_dark_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_copy_dark_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_copy_light_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_copy_light_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_delete_all_dark_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_delete_all_dark_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_delete_all_light_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_delete_all_light_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_delete_dark_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_delete_dark_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_delete_light_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_delete_light_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_down_dark_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_down_dark_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_down_light_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_down_light_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_edit_dark_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_edit_dark_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_edit_light_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_edit_light_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_up_dark_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_up_dark_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap popup_up_light_16x16 {
            get {
                object obj = ResourceManager.GetObject("popup_up_light_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap project_avatar_32x32 {
            get {
                object obj = ResourceManager.GetObject("project_avatar_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap refresh_16x16 {
            get {
                object obj = ResourceManager.GetObject("refresh_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap refresh_32x32 {
            get {
                object obj = ResourceManager.GetObject("refresh_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap refresh_dark_32x32 {
            get {
                object obj = ResourceManager.GetObject("refresh_dark_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap refresh_light_32x32 {
            get {
                object obj = ResourceManager.GetObject("refresh_light_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap remove_16x16 {
            get {
                object obj = ResourceManager.GetObject("remove_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap report_16x16 {
            get {
                object obj = ResourceManager.GetObject("report_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap scan_16x16 {
            get {
                object obj = ResourceManager.GetObject("scan_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap show_product_16x16 {
            get {
                object obj = ResourceManager.GetObject("show_product_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap trackingChanges_LockTracking_16x16 {
            get {
                object obj = ResourceManager.GetObject("trackingChanges_LockTracking_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap trackingChanges_LockTracking_32x32 {
            get {
                object obj = ResourceManager.GetObject("trackingChanges_LockTracking_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap trash_16x16 {
            get {
                object obj = ResourceManager.GetObject("trash_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap trash_32x32 {
            get {
                object obj = ResourceManager.GetObject("trash_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap warning_16x16 {
            get {
                object obj = ResourceManager.GetObject("warning_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap warning_24x24 {
            get {
                object obj = ResourceManager.GetObject("warning_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        public static System.Drawing.Bitmap warning_32x32 {
            get {
                object obj = ResourceManager.GetObject("warning_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
