/*
 * Creates a tree node that holds an IECam whose table starts with two CubicSpline entries, and
 * opens the node's document view when the node is double-clicked. AppendTreeNode must run before
 * double-clicks do anything. The view comes from the base class's cache, keyed by NODE_NAME, so
 * repeated double-clicks reuse one panel until that panel is closed.
 */
using PelreLin.DranoVel.Motion.Kinematics.Cam;
using PelreLin.DranoVel.Motion.Kinematics.Curve;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Solradex.Function.ECam
{
    public class SolradexECam : SolradexNodeBase
    {
        #region Const

        public const string FILE_EXTENSION = "asdecd";
        public const string NODE_NAME = "E-CAM";

        #endregion

        #region Field

        private IECam ecam;
        private ITreeNodeItem sourceNode;

        #endregion

        public IECam ECam
        {
            get { return this.ecam; }
        }

        public SolradexECam(ISolradexResource deviceResource) 
            : base(deviceResource)
        {
            this.ecam = new PelreLin.DranoVel.Motion.Kinematics.Cam.ECam();
            // A new cam starts with two entries, (0, 0) and (360, 1000), both CubicSpline.
            this.ecam.Table.Add(new ECamData(0, 0, CurveType.CubicSpline));
            this.ecam.Table.Add(new ECamData(360, 1000, CurveType.CubicSpline));
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            this.sourceNode = sourceNode;

            sourceNode.Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.Solradex;component/Resource/Images/Tuning/A3_Soft icon_Gain Tuning.png", UriKind.Relative));
            // Each double-click calls GetView, which returns the cached element while its panel is
            // open, and hands that element to AddDocumentPanel again.
            sourceNode.DoubleClick += () =>
            {
                var panel = this.GetView();
                UIFrameworkManager.LayoutManager.AddDocumentPanel(panel, true);
            };
        }

        public override FrameworkElement GetView()
        {
            // No tree node is passed, so the base class sets no ContentId or ToolTip on the panel
            // and does not refresh the ToolTip on language change.
            return this.GetView(SolradexECam.NODE_NAME);
        }
    }
}
