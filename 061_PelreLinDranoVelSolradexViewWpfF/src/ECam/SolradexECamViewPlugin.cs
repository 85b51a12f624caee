using System.Linq;
using System.Windows.Controls;
using PelreLin.DranoVel.Motion.Kinematics.Cam;
using PelreLin.DranoVel.Solradex.Function.ECam;
using PelreLin.DranoVel.Solradex.Plugin;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.ECam
{
    /// <summary>
    /// The view of the E-CAM node (SolradexECam.GetView asks for the plug-in named like the node):
    /// the cam's curve above its table of points, both over the node's cam.
    /// </summary>
    public class SolradexECamViewPlugin : ISolradexPluginView
    {
        public string Name => SolradexECam.NODE_NAME;

        public object GetView(params object[] param)
        {
            SolradexECam node = param?.OfType<SolradexECam>().LastOrDefault();
            if (node == null)
                return null;

            Grid view = new Grid();
            view.RowDefinitions.Add(new RowDefinition());
            view.RowDefinitions.Add(new RowDefinition());
            ECamTableView table = new ECamTableView { ECam = node.ECam };
            Grid.SetRow(table, 1);
            view.Children.Add(new ECamCurveView { ECam = node.ECam });
            view.Children.Add(table);
            return view;
        }
    }
}
