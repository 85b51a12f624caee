// 047's copy of 157's HWPurchasingListManager_AS (PelreLin.DIAStudio.Station): that one works on 157's own StationBase copy.
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Station
{
    public class HWPurchasingListManager_AS : HWPurchasingListManager
    {
        public HWPurchasingListManager_AS(StationBase stationBase) : base(stationBase) { }

        /// <summary>
        /// For every module this adds the module itself, its filled function-card slots and, for
        /// main modules, one cable per remote module.
        /// </summary>
        public override List<PurchasingItem> GetPurchasingList()
        {
            List<PurchasingItem> purchasingLists = new List<PurchasingItem>();

            foreach (var o in _stationBase.MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase))
            {
                // 主模組
                AddPurchasingItem(o.FieldBus.HardwareConfiguration.ProductInfo.Name, o.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdDescrName, o.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.PurchaseList);

                // 功能卡模組
                foreach (FunctionCardSlot f in o.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.FunctionCardSlotList)
                {
                    // Empty slots have no hardware configuration to read, so they are skipped.
                    if (f.Type != SolsaVel.Define.Enum.FunctionCardSlotType.Empty)
                    {
                        AddPurchasingItem(f.HardwareConfigurationWithoutFwValue.DdfInfo.Product.ProductInformation.ProdType, f.HardwareConfigurationWithoutFwValue.DdfInfo.Product.ProductInformation.ProdDescrName, f.HardwareConfigurationWithoutFwValue.DdfInfo.UserDefine.PLC.PurchaseList);
                    }
                }

                // Remote Module
                if (o.IsMainModule)
                {
                    // The count is read only for main modules. A count of zero or less adds no
                    // cable items.
                    o.FieldBus.HardwareConfiguration.RtuBehavior.GetRemoteModuleCount(out int remoteModuleCount);
                    for(int i = 0; i < remoteModuleCount; i++)
                    {
                        // The part name is fixed, and there is no purchase list behind this item.
                        AddPurchasingItem("UC-CMC000-01A", UserInterface.UCCMC00001A, null);
                    }
                }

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
