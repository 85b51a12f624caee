namespace PelreLin.Plc.AH.Motion.ECam.Model
{
    /// <summary>
    /// Strongly typed access to the texts of the AH cam modes and curves. The texts are not in the
    /// tree: ResourceECamAH.resx is an empty placeholder, so every lookup returns null.
    /// </summary>
    public class ResourceECamAH
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ResourceECamAH()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("PelreLin.Plc.AH.Motion.ECam.Model.ResourceECamAH", typeof(ResourceECamAH).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string BSpline => ResourceManager.GetString("BSpline", resourceCulture);

        public static string ConstAcc => ResourceManager.GetString("ConstAcc", resourceCulture);

        public static string ConstSpeed => ResourceManager.GetString("ConstSpeed", resourceCulture);

        public static string Cycloid => ResourceManager.GetString("Cycloid", resourceCulture);

        public static string FileMode => ResourceManager.GetString("FileMode", resourceCulture);

        public static string GraphicMode => ResourceManager.GetString("GraphicMode", resourceCulture);

        public static string Polynomial => ResourceManager.GetString("Polynomial", resourceCulture);

        public static string PolynomialLine => ResourceManager.GetString("PolynomialLine", resourceCulture);

        public static string SingleHypot => ResourceManager.GetString("SingleHypot", resourceCulture);
    }
}
