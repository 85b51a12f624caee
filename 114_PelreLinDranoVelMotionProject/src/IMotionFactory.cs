using PelreLin.DranoVel.Motion.Definition;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;

namespace PelreLin.DranoVel.Motion.Project
{
    /// <summary>
    /// Creates axis entries for control, drive and EtherCAT axes. The caller assigns the ID, except
    /// for EtherCAT axes.
    /// </summary>
    public interface IMotionFactory
    {
        /// <summary>
        /// Call to Control Axis Manager in Programming
        /// </summary>
        /// <param name="axisVarName">AxisVarName</param>
        /// <param name="axisUserID">Logic Axis ID (Axis ID)</param>
        /// <param name="axesType">Control Axis Type</param>
        /// <returns></returns>
        AxesVarWorkSheet GetLogicAxis(string axisVarName, uint axisUserID, AxesType axesType);

        /// <summary>
        /// Call to Drive Axis Manager in Programming
        /// </summary>
        /// <param name="axisDisplayName">Axis Name (Axis Display Name)</param>
        /// <param name="axisUserID">Logic Axis ID (Axis ID)</param>
        /// <param name="axesType">Drive Axis Type</param>
        /// <returns></returns>
        AxesVarWorkSheet GetDriveAxis(string axisDisplayName, uint axisUserID, AxesType axesType, string hwNodeID);

        /// <summary>
        /// This creates an EtherCAT axis whose ID is left for the caller to assign.
        /// </summary>
        AxesVarWorkSheet GetEtherCATAxis(string axisDisplayName, AxesType axesType, string NodeID);
    }
}
