/*
 * Records the addition of cam data to a manager. The constructor keeps the manager through the
 * base class, tags the action as ECamDataAdd and stores the list of added entries, which
 * GetAddECamDataList returns as given. The constructor is internal, so only this assembly creates
 * it.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    public class ECamDataAdd : ECamManagerChangeAction
    {
        private IEnumerable<IECamData> _AddECamDataList = null;

        /// <summary>
        /// Initialise ECamDataAdd
        /// </summary>
        /// <param name="manager"></param>
        internal ECamDataAdd(IECamManager manager, IEnumerable<IECamData> addECamDataList)
            : base(manager)
        {
            _Action = ECamActionType.ECamDataAdd;
            this._AddECamDataList = addECamDataList;
        }

        /// <summary>
        /// Get the current add ECamData
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IECamData> GetAddECamDataList()
        {
            return _AddECamDataList;
        }
    }
}
