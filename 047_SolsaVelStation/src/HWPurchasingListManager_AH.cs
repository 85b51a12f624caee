// 047's copy of 157's HWPurchasingListManager_AH (PelreLin.DIAStudio.Station): that one works on 157's own StationBase copy.
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Language;
using SolsaVel.Network.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Station
{
    public class HWPurchasingListManager_AH : HWPurchasingListManager
    {
        public HWPurchasingListManager_AH(StationBase stationBase) : base(stationBase) { }

        /// <summary>
        /// Order of entries: racks, then rack modules, then extension cables, then redundancy
        /// parts.
        /// </summary>
        public override List<PurchasingItem> GetPurchasingList()
        {
            List<PurchasingItem> purchasingLists = new List<PurchasingItem>();
            // Set when any R-type extension rack is found. It tells the code to drop one extra
            // cable at the end.
            bool extensionCommunicationCablePendingReAdd = false;

            foreach (RackInfo r in _stationBase.MasterNode.GetRackInfoList())
            {
                // Racks that are not EntityRack have no DDF product data, so they are skipped.
                EntityRack rack = r as EntityRack;
                if (rack != null)
                {
                    AddPurchasingItem(rack.DdfInfo.Product.ProductInformation.ProdType, rack.DdfInfo.Product.ProductInformation.ProdBriefName, rack.DdfInfo.UserDefine.PLC.PurchaseList);
                }
            }


            // 機架模組
            foreach (var m in _stationBase.MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase))
            {
                AddPurchasingItem(m.FieldBus.HardwareConfiguration.ProductInfo.Name, m.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdDescrName, m.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.PurchaseList);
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

            // Removes only the first match. Items with the same name are all alike here, so which
            // one is removed does not matter.
            void RemoveFirstPurchasingItem(string name)
            {
                PurchasingItem purchasingItem = purchasingLists.Where(x => x.Name == name).FirstOrDefault();

                if(purchasingItem != null)
                {
                    purchasingLists.Remove(purchasingItem);
                }
            }

            // 若存在 R Type 擴充架，需移除原始來自機架的候第一個擴充通訊線項目
            foreach (RackInfo rack in _stationBase.MasterNode.GetRackInfoList())
            {
                EntityRack er = rack as EntityRack;
                // Each extension rack adds one cable. An R-type rack (ProdType contains "R") adds
                // a second one.
                if (er != null && er.DdfInfo.Product.ProductInformation.ProdFuncName == SolsaVel.Define.Enum.DetailModuleType.EXTENSION_RACK)
                {
                    if (er.DdfInfo.Product.ProductInformation.ProdType.Contains("R"))
                    {
                        extensionCommunicationCablePendingReAdd = true;
                        AddPurchasingItem(UserInterface.ExtensionCommunicationCableName, UserInterface.ExtensionCommunicationCableDescription, null);
                    }

                    AddPurchasingItem(UserInterface.ExtensionCommunicationCableName, UserInterface.ExtensionCommunicationCableDescription, null);
                }
            }

            // One cable is taken back, however many R-type racks there were. Example: two
            // extension racks, one of them R type, adds 1 + 2 = 3 cables, and this removal leaves
            // 2.
            if(extensionCommunicationCablePendingReAdd)
            {
                RemoveFirstPurchasingItem(UserInterface.ExtensionCommunicationCableName);
            }

            // 若 Redundant Mode Enable，則額外加 Secndary Rack 的模組
            NodeInfo_AH master = _stationBase.MasterNode as NodeInfo_AH;
            if (master != null)
            {
                // The pattern match counts only a true value as enabled. Any other result skips
                // the redundancy parts.
                if (master.IsRedundantModeEnabled() is bool enabled && enabled)
                {
                    // The secondary rack and its modules are added as separate items, on top of
                    // the primary rack list.
                    EntityRack rack = master.RedundantRackInfo;
                    AddPurchasingItem(rack.DdfInfo.Product.ProductInformation.ProdType, rack.DdfInfo.Product.ProductInformation.ProdBriefName, rack.DdfInfo.UserDefine.PLC.PurchaseList);

                    foreach (var m in ((RackInfo)rack).GetModuleBaseList())
                    {
                        AddPurchasingItem(m.FieldBus.HardwareConfiguration.ProductInfo.Name, m.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdDescrName, m.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.PurchaseList);
                    }

                    // Two identical SFP entries, one for each side, are added with one fiber line.
                    AddPurchasingItem(UserInterface.SFPModule, UserInterface.SFPModule, null);
                    AddPurchasingItem(UserInterface.SFPModule, UserInterface.SFPModule, null);
                    AddPurchasingItem(UserInterface.FiberLine, UserInterface.FiberLine, null);

                    // With more than one primary rack, one more extension cable is added for the
                    // redundant side.
                    if (_stationBase.MasterNode.GetRackInfoList().Count() > 1)
                    {
                        AddPurchasingItem(UserInterface.ExtensionCommunicationCableName, UserInterface.ExtensionCommunicationCableDescription, null);
                    }
                }
            }

            return purchasingLists;
        }
    }
}
