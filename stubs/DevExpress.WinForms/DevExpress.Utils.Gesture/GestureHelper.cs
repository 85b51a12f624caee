// Stand-in for DevExpress Utils.Gesture: touch gesture handling; no gesture messages arrive under Mono, so none is consumed.
using System.Windows.Forms;

namespace DevExpress.Utils.Gesture
{
    public class GestureHelper
    {
        public GestureHelper(IGestureClient owner)
        {
            Owner = owner;
        }

        public IGestureClient Owner { get; }

        /// <summary>Returns true when the message was a gesture that this helper handled.</summary>
        public bool WndProc(ref Message m)
        {
            return false;
        }
    }
}
