namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the image type for rareeng/rarkkt.
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// Show the front view of the product.
        /// </summary>
        FrontView,
        /// <summary>
        /// Show the side view of the product.
        /// </summary>
        SideView,
        /// <summary>
        /// Show the schematic view of the product.
        /// </summary>
        SchematicView,
        Unit1,
        Small,
        HW,
        ProdIcon,
        // used by the network topology (094)
        Picture
    }
}
