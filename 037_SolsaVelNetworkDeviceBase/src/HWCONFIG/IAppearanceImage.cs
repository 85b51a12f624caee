using System.Drawing;

namespace SolsaVel.Network.DeviceBase.HWCONFIG
{
    /// <summary>
    /// Device image and the areas on it where slots, lights and icons are drawn.
    /// </summary>
    public interface IAppearanceImage
    {
        /// <summary>Gets the image.</summary>
        /// <value>The image.</value>
        Image Image { get; }

        /// <summary>Gets the function card image position.</summary>
        /// <param name="functionCardPhysicalPortId">The function card physical port identifier.</param>
        /// <returns>The rectangle value.</returns>
        RectangleF GetFunctionCardSlotImagePosition(int? functionCardPhysicalPortId);

        /// <summary>Gets the error light.</summary>
        /// <returns>The error light rectangle.</returns>
        RectangleF GetErrorLight();

        /// <summary>Gets the error icon.</summary>
        /// <returns>The error icon rectangle.</returns>
        RectangleF GetErrorIcon();

        /// <summary>Gets the run stop light.</summary>
        /// <returns>The run stop light rectangle.</returns>
        RectangleF GetRunStopLight();

        /// <summary>
        /// Area where the extension IO image is drawn.
        /// </summary>
        RectangleF GetExtensionIOImagePosition();

        /// <summary>Gets the module image.</summary>
        /// <returns>The image.</returns>
        RectangleF GetModuleDiagramImage();

        /// <summary>
        /// Area where the disabled-module icon is drawn.
        /// </summary>
        RectangleF GetModuleDisableIcon();
    }
}
