// 047's copy of 157's HWPurchasingListManager_IFD (PelreLin.DIAStudio.Station): that one works on 157's own StationBase copy.
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Language;
using SolsaVel.Network.Structure;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Station
{
    public class HWPurchasingListManager_IFD : HWPurchasingListManager
    {
        public HWPurchasingListManager_IFD(StationBase stationBase) : base(stationBase) { }

        /// <summary>
        /// Lists one item per module and nothing else: no racks, cards or cables.
        /// </summary>
        public override List<PurchasingItem> GetPurchasingList()
        {
            List<PurchasingItem> purchasingLists = new List<PurchasingItem>();

            // The order follows GetAllModuleInfoList.
            foreach (var o in _stationBase.MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase))
            {
                // 主模組
                AddPurchasingItem(o.FieldBus.HardwareConfiguration.ProductInfo.Name, o.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdDescrName, o.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.PurchaseList);
            }

            void AddPurchasingItem(string name, string description, IPurchaseList purchaseList)
            {
                PurchasingItem item = new PurchasingItem()
                {
                    Name = name,
                    Description = description,
                    PurchaseList = purchaseList,
                };
                purchasingLists.Add(item);
            }

            return purchasingLists;
        }
    }
}
