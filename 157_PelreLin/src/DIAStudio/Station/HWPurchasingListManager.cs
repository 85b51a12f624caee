/*
 * Base for purchasing list builders, one per station type: keeps the station given at construction
 * so subclasses can read its master node when GetPurchasingList builds the list.
 */
using PelreLin.DranoVel.Station;
using SolsaVel.Network.Structure;
using System.Collections.Generic;

namespace PelreLin.DIAStudio.Station
{
    public abstract class HWPurchasingListManager : IPurchasingList
    {
        #region Field
        protected StationBase _stationBase;
        #endregion

        public abstract List<PurchasingItem> GetPurchasingList();

        public HWPurchasingListManager(StationBase stationBase)
        {
            this._stationBase = stationBase;
        }
    }
}
