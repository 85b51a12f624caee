using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.Curves;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    /// Contains the given ECamData list.
    /// </summary>
    public class ECamDataRemove : ECamManagerChangeAction
    {
        /// <summary>
        /// The removed cam data, stored as given; a lazy sequence may give other results once the
        /// manager has changed.
        /// </summary>
        private IEnumerable<IECamData> _RemoveECamDataList = null;

        /// <summary>
        /// Initialise ECamDataRemove
        /// </summary>
        /// <param name="manager"></param>
        internal ECamDataRemove(IECamManager manager, IEnumerable<IECamData> removeECamDataList)
            : base(manager)
        {
            // Tags the notice as a removal of cam data from the manager.
            _Action = ECamActionType.ECamDataRemove;
            this._RemoveECamDataList = removeECamDataList;
        }

        /// <summary>
        /// Get the remove ECamData list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IECamData> GetRemoveECamData()
        {
            return _RemoveECamDataList;
        }

    }
}
