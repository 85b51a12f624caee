/*
 * Yes/no prompts. The generic form also yields an out value of the supplied function's type.
 */
using System;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public interface IIoMappingResetMessageBox
    {
        DialogResult AskYesOrNo();

        DialogResult AskYesOrNo<T>(Func<T> method, out T result);
    }
}
