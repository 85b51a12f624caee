namespace PelreLin.Component.Common.MultiLangMsg
{
    /// <summary>
    /// Strongly typed access to the ResourceComponentECamUIMsg texts. The texts themselves are not in the tree:
    /// ResourceComponentECamUIMsg.resx is an empty placeholder, so every lookup returns null.
    /// </summary>
    public class ResourceComponentECamUIMsg
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ResourceComponentECamUIMsg()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("PelreLin.Component.Common.MultiLangMsg.ResourceComponentECamUIMsg", typeof(ResourceComponentECamUIMsg).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string A_16 => ResourceManager.GetString("A_16", resourceCulture);

        public static string Alarm_Highlight_16 => ResourceManager.GetString("Alarm_Highlight_16", resourceCulture);

        public static string Area_Highlight_16 => ResourceManager.GetString("Area_Highlight_16", resourceCulture);

        public static string BOP_Add_16 => ResourceManager.GetString("BOP_Add_16", resourceCulture);

        public static string BOP_Delete_16 => ResourceManager.GetString("BOP_Delete_16", resourceCulture);

        public static string BOP_Export_16 => ResourceManager.GetString("BOP_Export_16", resourceCulture);

        public static string BOP_Import_16 => ResourceManager.GetString("BOP_Import_16", resourceCulture);

        public static string BOP_Redo_16 => ResourceManager.GetString("BOP_Redo_16", resourceCulture);

        public static string BOP_Undo_16 => ResourceManager.GetString("BOP_Undo_16", resourceCulture);

        public static string CMS_SettingSetting_16 => ResourceManager.GetString("CMS_SettingSetting_16", resourceCulture);

        public static string CtTable_16 => ResourceManager.GetString("CtTable_16", resourceCulture);

        public static string InserLine_16 => ResourceManager.GetString("InserLine_16", resourceCulture);

        public static string InsertTp => ResourceManager.GetString("InsertTp", resourceCulture);

        public static string J_16 => ResourceManager.GetString("J_16", resourceCulture);

        public static string Mm_16 => ResourceManager.GetString("Mm_16", resourceCulture);

        public static string P_16 => ResourceManager.GetString("P_16", resourceCulture);

        public static string TpTable_16 => ResourceManager.GetString("TpTable_16", resourceCulture);

        public static string V_16 => ResourceManager.GetString("V_16", resourceCulture);

        public static string _2 => ResourceManager.GetString("_2", resourceCulture);

        public static string _3 => ResourceManager.GetString("_3", resourceCulture);

        public static string add_32x32 => ResourceManager.GetString("add_32x32", resourceCulture);

        public static string add_32x321 => ResourceManager.GetString("add_32x321", resourceCulture);

        public static string arrow_16 => ResourceManager.GetString("arrow_16", resourceCulture);

        public static string cancel_32x32 => ResourceManager.GetString("cancel_32x32", resourceCulture);

        public static string cancel_32x321 => ResourceManager.GetString("cancel_32x321", resourceCulture);

        public static string hide => ResourceManager.GetString("hide", resourceCulture);

        public static string lock_16 => ResourceManager.GetString("lock_16", resourceCulture);

        public static string negative_invert_16x16 => ResourceManager.GetString("negative_invert_16x16", resourceCulture);

        public static string negative_off_16x16 => ResourceManager.GetString("negative_off_16x16", resourceCulture);

        public static string negative_on_16x16 => ResourceManager.GetString("negative_on_16x16", resourceCulture);

        public static string no_arrow_16x16 => ResourceManager.GetString("no_arrow_16x16", resourceCulture);

        public static string positive_invert_16x16 => ResourceManager.GetString("positive_invert_16x16", resourceCulture);

        public static string positive_off_16x16 => ResourceManager.GetString("positive_off_16x16", resourceCulture);

        public static string positive_on_16x16 => ResourceManager.GetString("positive_on_16x16", resourceCulture);

        public static string redo_32x32 => ResourceManager.GetString("redo_32x32", resourceCulture);

        public static string show => ResourceManager.GetString("show", resourceCulture);

        public static string undo_32x32 => ResourceManager.GetString("undo_32x32", resourceCulture);
    }
}
