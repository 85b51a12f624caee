namespace Obledex.Diagram.PlcTagView.Properties
{
    /// <summary>
    /// The images of the PLC tag view, read from the assembly's resources.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Obledex.Diagram.PlcTagView.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static System.Drawing.Bitmap tag_16x16 => (System.Drawing.Bitmap)ResourceManager.GetObject("tag_16x16", Culture);

        internal static System.Drawing.Bitmap clear_16x16 => (System.Drawing.Bitmap)ResourceManager.GetObject("clear_16x16", Culture);
    }
}
