using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.Curves;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    /// ECamControlPointSlaveAccelerationChanged, Contains the given control point list and ECamData.
    /// </summary>
    public class ECamControlPointSlaveAccelerationChanged : ECamDataChangeAction
    {
        /// <summary>
        /// The list is stored as given, not copied, so a lazy sequence is enumerated again on each
        /// read and later changes to the source collection show through.
        /// </summary>
        private IEnumerable<NodeControlPoint> _NodeCpList = null;

        /// <summary>
        /// Initialise ECamControlPointSlaveAccelerationChanged
        /// </summary>
        /// <param name="camData"></param>
        internal ECamControlPointSlaveAccelerationChanged(IECamData camData, IEnumerable<NodeControlPoint> nodeCpList)
            : base(camData)
        {
            // Each subclass sets the action type in its constructor; listeners tell the notices
            // apart by this value.
            _Action = ECamActionType.ControlPointSlaveAccelerationChanged;
            this._NodeCpList = nodeCpList;
        }

        /// <summary>
        /// Get the current controlled point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeControlPoint> GetControlPointList()
        {
            return this._NodeCpList;
        }

    }


    /// <summary>
    /// Contains the given control point list and ECamData.
    /// </summary>
    public class ECamControlPointInsert : ECamDataChangeAction
    {

        /// <summary>
        /// Holds the caller's sequence as is; a null argument makes the getter return null.
        /// </summary>
        private IEnumerable<NodeControlPoint> _NodeCpList = null;

        /// <summary>
        /// Initialise ECamControlPointInsert
        /// </summary>
        /// <param name="camData"></param>
        internal ECamControlPointInsert(IECamData camData, IEnumerable<NodeControlPoint> nodeCpList)
            : base(camData)
        {
            // Insert notices carry only the new control points, with no insert position.
            _Action = ECamActionType.ControlPointInsert;
            this._NodeCpList = nodeCpList;
        }

        /// <summary>
        /// Get the current insert point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeControlPoint> GetInsertControlPointList()
        {
            return this._NodeCpList;
        }

    }


    /// <summary>
    /// Contains the given control point list and ECamData.
    /// </summary>
    public class ECamControlPointMasterPositionChanged : ECamDataChangeAction
    {
        private IEnumerable<NodeControlPoint> _NodeCpList = null;

        /// <summary>
        /// Internal, so only this assembly can raise a master position change notice.
        /// </summary>
        internal ECamControlPointMasterPositionChanged(IECamData camData, IEnumerable<NodeControlPoint> nodeCpList)
            : base(camData)
        {
            // Tags the notice so listeners can read it as a change of the master axis value of the
            // listed points.
            _Action = ECamActionType.ControlPointMasterPositionChanged;
            this._NodeCpList = nodeCpList;
        }

        /// <summary>
        /// Get the current controlled point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeControlPoint> GetControlPointList()
        {
            return this._NodeCpList;
        }
    }

    /// <summary>
    /// Contains the given control point list and ECamData.
    /// </summary>
    public class ECamControlPointMoved : ECamDataChangeAction
    {
        private IEnumerable<NodeControlPoint> _NodeCpList = null;

        /// <summary>
        /// Public, unlike most sibling constructors, so callers outside this assembly can build a
        /// move notice.
        /// </summary>
        public ECamControlPointMoved(IECamData camData, IEnumerable<NodeControlPoint> nodeCpList) : base(camData)
        {
            _Action = ECamActionType.ControlPointMoved;
            this._NodeCpList = nodeCpList;
        }

        /// <summary>
        /// Get the current moved point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeControlPoint> GetInsertControlPointList()
        {
            return this._NodeCpList;
        }

    }

    /// <summary>
    /// Contains the given control point list and ECamData.
    /// </summary>
    public class ECamControlPointRemove : ECamDataChangeAction
    {
        /// <summary>
        /// The points being removed, kept as given; if the sequence is computed lazily and read
        /// after removal, it may no longer yield them.
        /// </summary>
        private IEnumerable<NodeControlPoint> _RemoveNodeCpList = null;

        /// <summary>
        /// Initialise ECamControlPointRemove
        /// </summary>
        /// <param name="camData"></param>
        public ECamControlPointRemove(IECamData camData, IEnumerable<NodeControlPoint> removeNodeCpList)
            : base(camData)
        {
            // Remove notices carry only the removed points, not their former positions.
            _Action = ECamActionType.ControlPointRemove;
            this._RemoveNodeCpList = removeNodeCpList;
        }

        /// <summary>
        /// Get the current remove point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeControlPoint> GetRemoveControlPointList()
        {
            return this._RemoveNodeCpList;
        }

    }

    /// <summary>
    /// Contains the given control point list and ECamData.
    /// </summary>
    public class ECamControlPointSlaveJerkChanged : ECamDataChangeAction
    {
        /// <summary>
        /// Stored by reference, as in the other control point notices.
        /// </summary>
        private IEnumerable<NodeControlPoint> _NodeCpList = null;

        /// <summary>
        /// Initialise ECamControlPointSlaveJerkChanged
        /// </summary>
        /// <param name="camData"></param>
        internal ECamControlPointSlaveJerkChanged(IECamData camData, IEnumerable<NodeControlPoint> nodeCpList) : base(camData)
        {
            // Jerk has its own action type, so listeners can react to jerk edits alone.
            _Action = ECamActionType.ControlPointSlaveJerkChanged;
            this._NodeCpList = nodeCpList;
        }

        /// <summary>
        /// Get the current controlled point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeControlPoint> GetControlPointList()
        {
            return this._NodeCpList;
        }
    }

    /// <summary>
    /// Contains the given control point list and ECamData.
    /// </summary>
    public class ECamControlPointSlavePositionChanged : ECamDataChangeAction
    {
        private IEnumerable<NodeControlPoint> _NodeCpList = null;

        /// <summary>
        /// Initialise ECamControlPointSlavePostionChanged
        /// </summary>
        /// <param name="camData"></param>
        internal ECamControlPointSlavePositionChanged(IECamData camData, IEnumerable<NodeControlPoint> nodeCpList) : base(camData)
        {
            // Tags the notice as a change to the slave position of the listed points.
            _Action = ECamActionType.ControlPointSlavePositionChanged;
            this._NodeCpList = nodeCpList;
        }

        /// <summary>
        /// Get the current controlled point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeControlPoint> GetControlPointList()
        {
            return this._NodeCpList;
        }
    }


    /// <summary>
    /// Contains the given control point list and ECamData.
    /// </summary>
    public class ECamControlPointSlaveVelocityChanged : ECamDataChangeAction
    {
        private IEnumerable<NodeControlPoint> _NodeCpList = null;

        /// <summary>
        /// Initialise ECamControlPointSlaveVelocityChanged
        /// </summary>
        /// <param name="camData"></param>
        internal ECamControlPointSlaveVelocityChanged(IECamData camData, IEnumerable<NodeControlPoint> nodeCpList) : base(camData)
        {
            // Tags the notice as a change to the slave velocity of the listed points.
            _Action = ECamActionType.ControlPointSlaveVelocityChanged;
            this._NodeCpList = nodeCpList;
        }

        /// <summary>
        /// Get the current controlled point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeControlPoint> GetControlPointList()
        {
            return this._NodeCpList;
        }

    }

    /// <summary>
    /// Contains the given control point list and ECamData.
    /// </summary>
    public class ECamControlPointSymmetryChanged : ECamDataChangeAction
    {
        private IEnumerable<NodeControlPoint> _NodeCpList = null;

        /// <summary>
        /// Initialise ECamControlPointSymmetryChanged
        /// </summary>
        /// <param name="camData"></param>
        internal ECamControlPointSymmetryChanged(IECamData camData, IEnumerable<NodeControlPoint> nodeCpList) : base(camData)
        {
            // Symmetry changes get a separate type; only curves with IsSymmtryCanEdit set take a
            // symmetry value.
            _Action = ECamActionType.ControlPointSymmetryChanged;
            this._NodeCpList = nodeCpList;
        }

        /// <summary>
        /// Get the current controlled point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeControlPoint> GetControlPointList()
        {
            return this._NodeCpList;
        }

    }
}
