/*
 * Lists the two formats a dragged button can carry.
 */
namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils
{
    internal enum DragButtonFormat
    {
        Format_Basic_Graphic = 0,
        Format_Command_Graphic = 1
    }
}
