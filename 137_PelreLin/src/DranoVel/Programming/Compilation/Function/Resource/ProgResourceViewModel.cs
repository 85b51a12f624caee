/*
 * Document panel model for the resource view, exposing the item collection it is handed; the
 * reference is stored, not copied, so it shows the same items as its owner.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework.Commands;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Programming.Compilation.Function.Resource
{
    public class ProgResourceViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        #region 1.1 Constructor

        public ProgResourceViewModel (ObservableCollection<ProgResourceItem> progResourceList)
        {
            // No null check; a null list is stored and exposed as is.
            this.progResourceList = progResourceList;
        }
        #endregion
        
        #region 3.1 Public Interface

        #region ICommandHandler GetCommandHandler
        /// <summary>
        /// Returns null for every command, so this model handles no rerouted command itself.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return null;
        }
        #endregion
        #endregion

        #region 5.1 Public Method
        public ObservableCollection<ProgResourceItem> ProgResourceList
        {
            get
            {
                return this.progResourceList;
            }
        }
        #endregion

        #region 7.1 Private Data Member
        private ObservableCollection<ProgResourceItem> progResourceList;

        #endregion
    }
}
