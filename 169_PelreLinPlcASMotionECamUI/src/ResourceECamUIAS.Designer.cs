namespace PelreLin.Plc.AS.Motion.ECam.UI
{
    /// <summary>
    /// Strongly typed access to the texts and images of the AS cam editor's upload and download
    /// buttons. They are not in the tree: ResourceECamUIAS.resx is an empty placeholder, so every
    /// lookup returns null.
    /// </summary>
    public class ResourceECamUIAS
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ResourceECamUIAS()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("PelreLin.Plc.AS.Motion.ECam.UI.ResourceECamUIAS", typeof(ResourceECamUIAS).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string ECamDownloadSlaveData => ResourceManager.GetString("ECamDownloadSlaveData", resourceCulture);

        public static string ECamUploadSlaveData => ResourceManager.GetString("ECamUploadSlaveData", resourceCulture);

        public static global::System.Drawing.Image ecamDownload => (global::System.Drawing.Image)ResourceManager.GetObject("ecamDownload", resourceCulture);

        public static global::System.Drawing.Image ecamUpload => (global::System.Drawing.Image)ResourceManager.GetObject("ecamUpload", resourceCulture);
    }
}
