using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// What the SFC editor asks of a POU beyond the POU itself.
    /// </summary>
    public static class SFCPouExtensions
    {
        /// <summary>
        /// A local variable name from name that no variable of the POU uses yet: the name itself,
        /// else name_1, name_2, ...
        /// </summary>
        public static string GetVaildLocalVarNameWithoutDuplicate(this POU pou, string name)
        {
            var sheet = pou.GetVarWorkSheet();
            if (sheet == null || !sheet.TryGetVariableByName(name, out _))
            {
                return name;
            }

            int index = 1;
            while (sheet.TryGetVariableByName(name + "_" + index, out _))
            {
                index++;
            }
            return name + "_" + index;
        }
    }
}
