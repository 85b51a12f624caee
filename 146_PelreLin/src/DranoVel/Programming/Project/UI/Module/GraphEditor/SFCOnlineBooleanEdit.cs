/*
 * A boolean setting from the shared base that starts collapsed and carries an address string.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCOnlineBooleanEdit : ObjBooleanSettingBase
    {
        public string Address { get; set; }


        public SFCOnlineBooleanEdit() : base(false)
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
