/*
 * Direction for converting register notation: decimal to octal, octal to decimal, or no
 * conversion.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.UpdateDevice
{
    public enum ConvertRegisterNotationType
    {
        DecimalToOct,
        OctToDecimal,
        NonConvert = 9999
    }
}
