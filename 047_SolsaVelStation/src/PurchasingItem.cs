/*
 * Holds a name, a user-written description of its purpose and a purchase list, all as plain
 * settable properties.
 */
namespace SolsaVel.Station
{
    using Common.Interface.DescriptionFile;

    public class PurchasingItem
    {
        /// <summary>
        /// 機台的名稱
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 使用者自定義的一個說明，說明用途
        /// </summary>
        public string Description { get; set; }

        public IPurchaseList PurchaseList { get; set; }
    }
}
