/*
 * Chooses how a monitor value is edited: integer text or combo box.
 */
namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor
{
    public enum ValueTemplateType
    {
        TextIntEdit,
        ComboBoxEdit
    }
}
