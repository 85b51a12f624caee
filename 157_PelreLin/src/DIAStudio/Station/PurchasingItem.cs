/*
 * Holds an item's name, its description and its purchase list, all as plain settable properties.
 */
using PelreLin.DranoVel.Station;
using SolsaVel.Common.Interface.DescriptionFile;

namespace PelreLin.DIAStudio.Station
{
    public class PurchasingItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public IPurchaseList PurchaseList { get; set; }
    }
}
