using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EnConfigLauncher
{
    internal class SendMessageForm
    {	
        /// <summary>
        /// Launch the module configuration dialog.
        /// </summary>
        [DllImport("AH10EN-5A.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern void ShowDialog_10EN(string projPath, string modPos, int commgrPort, int langID, int fwVer);
        
        /// <summary>
        /// Set data exchange length.
        /// </summary>
        /// <param name="inLenMax">Max length of importing data exchange.</param>
        /// <param name="outLenMax">Max length of exporting data exchange.</param>
        [DllImport("AH10EN-5A.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern void SetDataExchangeLenMax_10EN(int inLenMax, int outLenMax);

        /// <summary>
        /// Clear data exchange limited settings.
        /// </summary>
        [DllImport("AH10EN-5A.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern void ClearDataExchangeLenMax_10EN();
    }
}
