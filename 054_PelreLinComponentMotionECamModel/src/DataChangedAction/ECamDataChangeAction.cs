using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using System;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    /// Define ECam DataChanged Action Base Class.
    /// </summary>
    public abstract class ECamDataChangeAction : IECamChangedAction, IDataChangeAction
    {
        /// <summary>
        /// Action.
        /// </summary>
        protected ECamActionType _Action;
        /// <summary>
        /// The cam data this notice concerns; it may be null if the caller passed null.
        /// </summary>
        private IECamData _CamData = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="camData"></param>
        public ECamDataChangeAction(IECamData camData)
        {
            // Subclasses must set _Action in their own constructors, or GetAction returns the
            // enum's default value.
            _CamData = camData;
        }

        /// <summary>
        /// Get changed action type.
        /// </summary>
        /// <returns></returns>
        public ECamActionType GetAction()
        {
            return _Action;
        }

        /// <summary>
        /// Get the effected ECamData.
        /// </summary>
        /// <returns></returns>
        public IECamData GetECamData()
        {
            return _CamData;
        }
    }
}
