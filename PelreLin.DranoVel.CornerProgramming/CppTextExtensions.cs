using System.Text;

namespace PelreLin.DranoVel.CornerProgramming.Compilation
{
    public static class CppTextExtensions
    {
        /// <summary>
        /// The name as a C++ identifier: every character other than a letter, digit or '_' becomes
        /// '_', and a leading digit gets a '_' in front ("My-Lib 2" -> "My_Lib_2", "3D" -> "_3D").
        /// </summary>
        public static string ConvertToCppText(this string name)
        {
            var text = new StringBuilder();
            foreach (char c in name ?? "")
            {
                text.Append((c < 128 && char.IsLetterOrDigit(c)) || c == '_' ? c : '_');
            }
            if (text.Length > 0 && char.IsDigit(text[0]))
            {
                text.Insert(0, '_');
            }
            return text.ToString();
        }
    }
}
