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

        public static global::System.Drawing.Image A_16 => (global::System.Drawing.Image)ResourceManager.GetObject("A_16", resourceCulture);

        public static global::System.Drawing.Image Alarm_Highlight_16 => (global::System.Drawing.Image)ResourceManager.GetObject("Alarm_Highlight_16", resourceCulture);

        public static global::System.Drawing.Image Area_Highlight_16 => (global::System.Drawing.Image)ResourceManager.GetObject("Area_Highlight_16", resourceCulture);

        public static global::System.Drawing.Image BOP_Add_16 => (global::System.Drawing.Image)ResourceManager.GetObject("BOP_Add_16", resourceCulture);

        public static global::System.Drawing.Image BOP_Delete_16 => (global::System.Drawing.Image)ResourceManager.GetObject("BOP_Delete_16", resourceCulture);

        public static global::System.Drawing.Image BOP_Export_16 => (global::System.Drawing.Image)ResourceManager.GetObject("BOP_Export_16", resourceCulture);

        public static global::System.Drawing.Image BOP_Import_16 => (global::System.Drawing.Image)ResourceManager.GetObject("BOP_Import_16", resourceCulture);

        public static global::System.Drawing.Image BOP_Redo_16 => (global::System.Drawing.Image)ResourceManager.GetObject("BOP_Redo_16", resourceCulture);

        public static global::System.Drawing.Image BOP_Undo_16 => (global::System.Drawing.Image)ResourceManager.GetObject("BOP_Undo_16", resourceCulture);

        public static global::System.Drawing.Image CMS_SettingSetting_16 => (global::System.Drawing.Image)ResourceManager.GetObject("CMS_SettingSetting_16", resourceCulture);

        public static global::System.Drawing.Image CtTable_16 => (global::System.Drawing.Image)ResourceManager.GetObject("CtTable_16", resourceCulture);

        public static global::System.Drawing.Image InserLine_16 => (global::System.Drawing.Image)ResourceManager.GetObject("InserLine_16", resourceCulture);

        public static global::System.Drawing.Image InsertTp => (global::System.Drawing.Image)ResourceManager.GetObject("InsertTp", resourceCulture);

        public static global::System.Drawing.Image J_16 => (global::System.Drawing.Image)ResourceManager.GetObject("J_16", resourceCulture);

        public static global::System.Drawing.Image Mm_16 => (global::System.Drawing.Image)ResourceManager.GetObject("Mm_16", resourceCulture);

        public static global::System.Drawing.Image P_16 => (global::System.Drawing.Image)ResourceManager.GetObject("P_16", resourceCulture);

        public static global::System.Drawing.Image TpTable_16 => (global::System.Drawing.Image)ResourceManager.GetObject("TpTable_16", resourceCulture);

        public static global::System.Drawing.Image V_16 => (global::System.Drawing.Image)ResourceManager.GetObject("V_16", resourceCulture);

        public static global::System.Drawing.Image _2 => (global::System.Drawing.Image)ResourceManager.GetObject("_2", resourceCulture);

        public static global::System.Drawing.Image _3 => (global::System.Drawing.Image)ResourceManager.GetObject("_3", resourceCulture);

        public static global::System.Drawing.Image add_32x32 => (global::System.Drawing.Image)ResourceManager.GetObject("add_32x32", resourceCulture);

        public static global::System.Drawing.Image add_32x321 => (global::System.Drawing.Image)ResourceManager.GetObject("add_32x321", resourceCulture);

        public static global::System.Drawing.Image arrow_16 => (global::System.Drawing.Image)ResourceManager.GetObject("arrow_16", resourceCulture);

        public static global::System.Drawing.Image cancel_32x32 => (global::System.Drawing.Image)ResourceManager.GetObject("cancel_32x32", resourceCulture);

        public static global::System.Drawing.Image cancel_32x321 => (global::System.Drawing.Image)ResourceManager.GetObject("cancel_32x321", resourceCulture);

        public static string hide => ResourceManager.GetString("hide", resourceCulture);

        public static global::System.Drawing.Image lock_16 => (global::System.Drawing.Image)ResourceManager.GetObject("lock_16", resourceCulture);

        public static global::System.Drawing.Image negative_invert_16x16 => (global::System.Drawing.Image)ResourceManager.GetObject("negative_invert_16x16", resourceCulture);

        public static global::System.Drawing.Image negative_off_16x16 => (global::System.Drawing.Image)ResourceManager.GetObject("negative_off_16x16", resourceCulture);

        public static global::System.Drawing.Image negative_on_16x16 => (global::System.Drawing.Image)ResourceManager.GetObject("negative_on_16x16", resourceCulture);

        public static global::System.Drawing.Image no_arrow_16x16 => (global::System.Drawing.Image)ResourceManager.GetObject("no_arrow_16x16", resourceCulture);

        public static global::System.Drawing.Image positive_invert_16x16 => (global::System.Drawing.Image)ResourceManager.GetObject("positive_invert_16x16", resourceCulture);

        public static global::System.Drawing.Image positive_off_16x16 => (global::System.Drawing.Image)ResourceManager.GetObject("positive_off_16x16", resourceCulture);

        public static global::System.Drawing.Image positive_on_16x16 => (global::System.Drawing.Image)ResourceManager.GetObject("positive_on_16x16", resourceCulture);

        public static global::System.Drawing.Image redo_32x32 => (global::System.Drawing.Image)ResourceManager.GetObject("redo_32x32", resourceCulture);

        public static string show => ResourceManager.GetString("show", resourceCulture);

        public static global::System.Drawing.Image undo_32x32 => (global::System.Drawing.Image)ResourceManager.GetObject("undo_32x32", resourceCulture);
    }
}
