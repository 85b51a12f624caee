/*
 * Carries one help keyword, fixed by the constructor and exposed read-only through Keywork.
 */
using System;

namespace PelreLin.DranoVel.Programming.Utility.EventArg
{
    public class ShowHelpEventArgs : EventArgs
    {
        private string keywork;

        public string Keywork
        {
            get
            {
                return keywork;
            }
        }

        public ShowHelpEventArgs(string keywork)
        {
            this.keywork = keywork;
        }
    }
}
