/*
 * View model for a servo page that keeps the AxisSettingAH given at construction and exposes it
 * read-only; its overrides of the base class hooks have empty bodies.
 */
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Plc.AH.Motion.Axis.Model;
using System.Windows.Forms;

namespace PelreLin.Plc.AH.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraUserControl_ServoPage : Component.Common.UI.ViewModelBase
    {
        private AxisSettingAH axisGroupPtr;

        public ViewModel_XtraUserControl_ServoPage(AxisSettingAH axisGroup)
        {
            axisGroupPtr = axisGroup;
        }

        /// <summary>
        /// Returns the same instance passed to the constructor, so changes made through it reach
        /// the caller's settings object.
        /// </summary>
        public AxisSettingAH AxisGroupPtr => axisGroupPtr;

        protected override void DisposeEvent()
        {
           
        }

        protected override void MultiLanguageImplement()
        {
          
        }

        /// <summary>
        /// An error passed here causes no focus change on this page.
        /// </summary>
        protected override void FocusOnErrorImplement(IErrorItem error)
        {
        }
    }
}
