/*
 * Docking container tied to one E-Cam data object. It builds its inner page through
 * PackageFactory. It subscribes to the data's reload event when constructed so the data can
 * trigger a rebuild, and it unsubscribes in ReleaseEvent.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.UserControl;
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Designer.Application.Package.ECam
{
    public class XtraUserControlDockingContainerECam : XtraUserControlDockingContainter
    {
        IECamData camPtr = null;

        internal XtraUserControlDockingContainerECam(IECamData ecam)
        {
            camPtr = ecam;

            ECamData tmpECam = camPtr as ECamData;
            if (tmpECam != null)
                tmpECam.ReloadControlEvent += this.ReloadControl;
        }
        protected override XtraUserControlBase GetControl()
        {
            if (camPtr != null)
                return PackageFactory.CreateUserControl(camPtr) as XtraUserControlBase;

            return null;
        }

        /// <summary>
        /// The base reload runs with IsClearUndoRedo set to false, and the flag is set back to true
        /// afterwards. This assumes the container was built with non-null data.
        /// </summary>
        protected override void DoReloadControl()
        {
            camPtr.UndoRedoManager.IsClearUndoRedo = false;

            base.DoReloadControl();

            camPtr.UndoRedoManager.IsClearUndoRedo = true;
        }
        /// <summary>
        /// Unsubscribes before the base release, so the data no longer calls ReloadControl on this
        /// container after release.
        /// </summary>
        protected override void ReleaseEvent()
        {
            ECamData tmpECam = camPtr as ECamData;
            if (tmpECam != null)
                tmpECam.ReloadControlEvent -= this.ReloadControl;

            base.ReleaseEvent();
        }
    }
}
