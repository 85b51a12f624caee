/*
 * Holds one static read-only string shared across the project file code.
 */
namespace PelreLin.DranoVel.ProjectFile
{
    public class ProjectSetting
    {
        public static readonly string PROJECT_ENCRYPT_KEY = "{PROJECT-ENCRYPT-KEY-PLACEHOLDER}";
    }
}
