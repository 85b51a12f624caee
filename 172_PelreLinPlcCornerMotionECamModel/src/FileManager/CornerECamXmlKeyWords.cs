/*
 * Names of the CompileFormat element and its three attributes, shared by the Corner cam data
 * writer and reader so both use the same XML names.
 */
namespace PelreLin.Plc.Corner.Motion.ECam.Model.FileManager
{
    internal static class CornerECamXmlKeyWords
    {
        internal static string Key_ECamDataCompileFormat { get; } = "CompileFormat";
        internal static string Key_ECamDataCompileOutput { get; } = "Output";
        internal static string Key_ECamDataCompileElement { get; } = "Element";
        internal static string Key_ECamDataCompileElement2 { get; } = "Element2";
    }
}
