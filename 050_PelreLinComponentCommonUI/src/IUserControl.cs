/*
 * Contract for a user control that exposes its view model and can trigger validation of its UI
 * controls.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PelreLin.Component.Common.Utils.Error;

namespace PelreLin.Component.Common.UI
{
    public interface IUserControl
    {
        IViewModel GetViewModel();
        void CauseUiControlValidation();
    }
}
