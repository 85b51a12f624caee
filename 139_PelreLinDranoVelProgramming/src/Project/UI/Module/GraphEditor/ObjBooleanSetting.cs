/*
 * A hidden boolean setting popup that carries the network, area, tag, address and object identity
 * it was opened for. A click that leaves it folded in hides it.
 */
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class ObjBooleanSetting : ObjBooleanSettingBase
    {
        public long NetworkID = 0;
        public Rect SettingArea;
        public string TagName = string.Empty;
        public string Address = string.Empty;
        public long ID;
        public PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE ObjectType;
        public string ReferenceName = string.Empty;

        public ObjBooleanSetting() : base(false)
        {
            Visibility = Visibility.Hidden;
        }
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            // This check runs after the base click handling, so it sees whatever folding state
            // that handling leaves.
            if (isFoldingIn)
            {
                Visibility = Visibility.Hidden;
            }
        }
    }
}
