using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows.Media.Imaging;
using System.Windows;

namespace PelreLin.DranoVel.Solradex.Function.Tuning
{
    /// <summary>
    /// System Analysis Tuning Node
    /// </summary>
    public class SolradexSystemAnalysis : SolradexNodeBase
    {
        /// <summary>
        /// Node Name Advance
        /// </summary>
        public const string NODE_NAME = "SolradexSystemAnalysis";

        /// <summary>
        /// treeNodeItem that this Object Belong
        /// </summary>
        private ITreeNodeItem sourceNode;

        /// <summary>
        /// this Object Belong parent Object
        /// </summary>
        private SolradexTuning solradexTuning;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SolradexSystemAnalysis" /> class.
        /// </summary>
        /// <param name="solradexTuning">The parent tuning node.</param>
        public SolradexSystemAnalysis(SolradexTuning solradexTuning)
            : base(solradexTuning.SolradexResource)
        {
            // The parent is kept as a field, but this node reads nothing else from it here.
            this.solradexTuning = solradexTuning;
        }
        #endregion

        #region Method
        /// <summary>
        /// Appends the tree node.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // A null sourceNode throws on the next line, because nothing here guards or catches
            // it.
            this.sourceNode = sourceNode;

            // The icon is loaded from a relative pack URI inside the Solradex assembly, and that file
            // must be present as a resource.
            this.sourceNode.Glyph = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Solradex;component/Resource/Images/Tuning/A3_Soft icon_System Analysis.png", UriKind.Relative));
        }
        #endregion
    }
}
