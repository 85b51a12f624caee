namespace SolsaVel.Define.Appearance
{
    /// <summary>
    /// Sizes of the module pictures in the device view, in pixels, and the opacity of a module
    /// that is cut.
    /// </summary>
    public static class AppearanceDefine
    {
        public const int MODULE_HEIGHT = 120;

        public const int PADDING_SIZE = 4;

        public const float TRANSPARENT_IMAGE = 0.5f;

        // The device view's default zoom (shown as 100%) and the border width of a module picture.
        public const float ZOOM = 0.8f;

        public const int MODULE_BORDER_SIZE = 1;
    }
}
