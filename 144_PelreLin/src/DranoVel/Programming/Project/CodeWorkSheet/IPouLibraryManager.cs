/*
 * Contract for reading a library POU's IsEnEno flag and its input and output types by POU name.
 */
namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    public interface IPouLibraryManager
    {
        void GetLibraryFormXml(string pouName, out bool IsEnEno, out string[] InputType, out string[] OutputType);
    } 
}
