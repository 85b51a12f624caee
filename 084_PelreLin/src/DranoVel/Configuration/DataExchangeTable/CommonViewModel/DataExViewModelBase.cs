/*
 * Adds nothing to DocumentPanelViewModel and only gives data exchange table view models a shared
 * base type.
 */
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CommonViewModel
{
    /// <summary>
    /// 傳輸表的ViewModel基類
    /// </summary>
    public class DataExViewModelBase : DocumentPanelViewModel
    {
        public DataExViewModelBase()
        {
        }
    }
}
