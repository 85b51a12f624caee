/*
 * Declares an empty command handler type with no members or behavior.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.Command
{
    public class CommandHandler
    {
    }
}
