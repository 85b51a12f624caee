/*
 * Forwards the high-speed counter dialog request to an optionally set, late-bound tool generator.
 */
using System.Windows.Forms;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    /// <summary>
    /// 各擴充的MCLEM工具開關，Tool名稱都統一GetXXXX
    /// </summary>
    public class ExtraToolManager
    {
        private dynamic extraToolGenerator;

        public dynamic ExtraToolGenerator
        {
            set { extraToolGenerator = value; }
        }

        public Form GetHighSpeedCounterDialog()
        {
            if (extraToolGenerator != null)
            {
                // Resolved at run time through dynamic; null is returned when no generator has
                // been set.
                return extraToolGenerator.GetHighSpeedCounterDialog();
            }
            return null;
        }

    }
}
