/*
 * Pairs a variable sheet still waiting to be scanned with the trace path node of its owner, so an
 * iterative instance search can queue work without recursion.
 */
namespace PelreLin.DranoVel.Programming.Project.Instance
{
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
    using PelreLin.DranoVel.Programming.Utility.Trace;

    internal class AddInstanceOperationInfo
    {
        #region Constructors

        internal AddInstanceOperationInfo(TracePathNode pathNode, VarWorkSheet variableWorkSheet)
        {
            this.PathNode = pathNode;
            this.VariableWorkSheet = variableWorkSheet;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// PathNode becomes the parent node of every instance found in VariableWorkSheet.
        /// </summary>
        internal TracePathNode PathNode { get; set; }

        internal VarWorkSheet VariableWorkSheet { get; set; }

        #endregion Properties
    }
}
