/*
 * Selection style choices: check box or radio box.
 */
namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.FunctionCard_AsFFTP01
{
    internal enum CheckStyle
    {
        CheckBox = 0,
        RadioBox = 1
    }
}
