using DevExpress.XtraBars;
using System.Drawing;
using SolsaVel.Common.Utility;
using Obledex.Diagram.IControlManager;
using SolsaVel.Station;
using SolsaVel.ProjectTreeManager.Core.Properties;
using System;
using SolsaVel.Define.Project;
using Obledex.Diagram.Shared;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Define.Enum;

namespace SolsaVel.ProjectTreeManager.QUAMEVIK
{
    /// <summary>
    /// One tree node of a QUAMEVIK station: the station folder, its hardware folder, a rack folder or a module. Menu
    /// clicks are passed to the owner via Notify_BarButtonClick.
    /// </summary>
    public class QuamevikProjectTreeCustomNode : StationProjectTreeCustomNodeBase
    {
        /// <summary>
        /// Unset means menu clicks do nothing.
        /// </summary>
        public Action<BarButtonEventArgs> Notify_BarButtonClick;

        public QuamevikProjectTreeCustomNode(Guid parentId, StationBase station, string name, QuamevikStationNodeType type, Guid nodeId, Guid rackId, Guid moduleId) : base(parentId, name, station.Id)
        {
            this.Station = station;
            this.NodeType = type;
            this.NodeId = nodeId;
            this.RackId = rackId;
            this.ModuleId = moduleId;

            // Station nodes start expanded so the module is visible under its folder.
            base.ExpandedAtInitial = true;
        }

        public StationBase Station { get; }
        public Guid NodeId { get; }
        public Guid RackId { get; }
        public Guid ModuleId { get; private set; }
        public QuamevikStationNodeType NodeType { get; }

        public override Image StateImage
        {
            get
            {
                switch (this.NodeType)
                {
                    case QuamevikStationNodeType.StationFolder:
                        // The dark skin resource needs converting to a bitmap; the light one is
                        // used as is.
                        if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark)
                            return Resources.BOP_Device_EXOn_dark_128x128.ToBitmap();
                        else
                            return Resources.BOP_Device_ExOff_light_128x128;
                    // Folder and module nodes show no state image.
                    case QuamevikStationNodeType.HardwareConfigurationFolder:
                    case QuamevikStationNodeType.GroupFolder:
                    case QuamevikStationNodeType.Module:
                        return null;
                    default:
                        return null;
                }
            }
        }

        protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState)
        {
            switch (this.NodeType)
            {
                case QuamevikStationNodeType.StationFolder:
                    // Removing the device is only offered while editing; in other states the
                    // folder menu gets no items from here.
                    if (uiState == UiState.Edit)
                        this.AddButtonItemToPopupMenu(Language.UserInterface.Popup_RemoveDevice, this.RemoveController_ItemClick, false);
                    break;
                case QuamevikStationNodeType.HardwareConfigurationFolder:
                case QuamevikStationNodeType.GroupFolder:
                case QuamevikStationNodeType.Module:
                    this.AddButtonItemToPopupMenu($"{Language.UserInterface.Popup_HardwareConfiguration} - {Language.UserInterface.Popup_General}", this.HardwareConfiguration_ItemClick, false);
                    break;
                default:
                    // Any node type added to QuamevikStationNodeType must get a case here or opening
                    // its menu throws.
                    throw new NotImplementedException();
            }
            return _barItemLinks;
        }

        private void RemoveController_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_BarButtonClick?.Invoke(new BarButtonEventArgs(this.Station, BarButtonActionType.Remove_Controller));
        }

        private void HardwareConfiguration_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_BarButtonClick?.Invoke(new BarButtonEventArgs(this.Station, BarButtonActionType.Open_Hardware_Config));
        }
    }
}
