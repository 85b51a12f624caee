/*
 * Writes a POU's code to a file when its language is SFC_C; POUs in any other language are
 * skipped.
 */
namespace PelreLin.DranoVel.Programming.Project.Extension
{
    using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.Programming.Utility.Language;
    using System.IO;

    public static class CResourcePouExtension
    {
        public static void ExportToCFile(this POU cPou, string filePath)
        {
            // Any other language returns before the file is opened, so an existing file at
            // filePath stays untouched.
            if (cPou.CodeLanguage != ProgrammingLanguage.SFC_C)
            {
                return;
            }

            // If the code body is not a text sheet, pouCode stays empty and the file gets only a
            // line break.
            string pouCode = string.Empty;
            if (cPou.CodeBody.CodeWorkSheet is TextWorkSheet)
            {
                pouCode = (cPou.CodeBody.CodeWorkSheet as TextWorkSheet).Text;
            }

            using (StreamWriter tw = new StreamWriter(filePath))
            {
                tw.WriteLine(pouCode);
            }
        }
    }
}
