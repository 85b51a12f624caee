/*
 * Answers the I/O-mapping reset prompt without showing any dialog, so both methods always return
 * OK. The generic form still runs the given function, and result gets default(T) when the function
 * is null or throws.
 */
using System;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public class IoMappingResetMessageBoxDefault : IIoMappingResetMessageBox
    {
        public static readonly IoMappingResetMessageBoxDefault Instance = new IoMappingResetMessageBoxDefault();

        public DialogResult AskYesOrNo()
        {
            return DialogResult.OK;
        }

        public DialogResult AskYesOrNo<T>( Func<T> method, out T result)
        {
            if(method == null)
            {
                result = default(T);
            }
            else
            {
                try
                {
                    result = method.Invoke();
                }
                catch
                {
                    result = default(T);
                }
            }

            return DialogResult.OK;
        }
    }
}
