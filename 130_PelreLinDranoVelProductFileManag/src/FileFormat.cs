/*
 * Names the formats a file can be classed as, from device description files and their images to
 * picture types.
 */
namespace PelreLin.DranoVel.Product.FileManager
{
    public enum FileFormat
    {
        DDF,
        EDS_CANopen,
        EDS_EIP,
        ESI,
        Image_DDF,
        Image_CANopen,
        Image_EIP,
        CUSTOMIZED_SETTING_ETHERCAT,
        UNKNOWN,
        bmp,
        pdf,
        jpg,
        emf,
    }
}
