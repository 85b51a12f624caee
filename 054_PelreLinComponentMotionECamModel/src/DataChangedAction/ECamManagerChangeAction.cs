using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model.Curves;
using System;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    /// ECam Manager DataChanged Action Base Class.
    /// </summary>
    public class ECamManagerChangeAction : IECamChangedAction, IDataChangeAction
    {
        /// <summary>
        /// Left unset here; each subclass sets it in its constructor.
        /// </summary>
        protected ECamActionType _Action;
        /// <summary>
        /// The manager is stored but no getter is defined on this base.
        /// </summary>
        private IECamManager _Manager = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager"></param>
        public ECamManagerChangeAction(IECamManager manager)
        {
            _Manager = manager;
        }

        /// <summary>
        /// Get changed action type.
        /// </summary>
        /// <returns></returns>
        public ECamActionType GetAction()
        {
            return _Action;
        }

    }
}
