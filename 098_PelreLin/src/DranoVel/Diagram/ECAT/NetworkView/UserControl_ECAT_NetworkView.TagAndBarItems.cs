// Adapted from 009 (UserControl_ECAT_NetworkView.MouseMove.cs): only the members 098's own partials lack; bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using KdTree;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using PelreLin.DranoVel.Network.EtherCAT;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared;
using Message = SolsaVel.Language.Message;
using Point = System.Windows.Point;
using EtherCATPort = SolsaVel.ProjectFile.V0008.Port;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase
    {


        private void BarButtonItemClearAllTag_ItemClick(object sender, ItemClickEventArgs e)
        {
            DialogResult dr = MyRestrictMessageBox.ShowDialog(Message.ClearAllSymbol,
                SolsaVel.Language.Common.Confirm,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
            if (dr != DialogResult.Yes) return;
            Network.ClearAllTag();
        }

        private void BarButtonItem_Tag_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Pending edits in the focused control are validated before the symbols are filled.
            Validate();
            MySplashScreenManager.CloseForm();

            DialogResult dr = MyRestrictMessageBox.ShowDialog(Message.AutoFillSymbol,
                SolsaVel.Language.Common.Confirm,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
            if (dr != DialogResult.Yes)
            {
                return;
            }

            Network.AutoFillSymbol();
        }

        private void BarButtonItemRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            Network.RemoveSlave(CurrentFocus.NodeId, true);
        }

        private DiagramItem GetFirstSelectableParentItem(DiagramItem item)
        {
            DiagramItem result = null;

            if (item == null)
            {
                return null;
            }

            // A null CanSelect counts as not selectable.
            if (item.CanSelect && item.CanSelect)
            {
                return item;
            }

            // This walks up the parents and stops at the first selectable one. If none is
            // selectable, the topmost ancestor is returned.
            while (item.ParentItem != null)
            {
                result = item.ParentItem;

                item = item.ParentItem;

                if (item.CanSelect && item.CanSelect)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>The nearest ancestor of the item that matches, else null.</summary>
        private DiagramItem GetFirstSelectableParentItem(DiagramItem item, Func<DiagramItem, bool> match)
        {
            for (var parent = item?.ParentItem; parent != null; parent = parent.ParentItem)
            {
                if (match(parent))
                {
                    return parent;
                }
            }

            return null;
        }

        private DiagramItem GetFirstSelectablePort(MouseEventArgs e)
        {
            DiagramHitInfo[] hitInfo = diagramControl.CalcHitInfo(e.Location);
            List<DiagramItem> canSelectItemList = new List<DiagramItem>();

            // ToList only drives the lambda that collects selectable items; the filtered result
            // itself is discarded.
            hitInfo.Where(x =>
                x.MatchHitInfo(y =>
                    {
                        if (y.CanSelect)
                        {
                            if (y.CanSelect)
                            {
                                canSelectItemList.Add(y);
                                return true;
                            }
                        }

                        return false;
                    }
                )).ToList();

            //當游標位置有很多Port時(屏蔽過後，真正能選到的只有一個，因此判斷最近的那一個)
            Point sourcePoint = GetMousePoint(new System.Drawing.Point(e.Location.X, e.Location.Y));

            // When several selectable items overlap, the one whose centre is closest to the mouse
            // wins. If none was hit, the result is null.
            return canSelectItemList.OrderBy(x =>
            {
                return (GetTargetPoint(x) - sourcePoint).Length;
            }).FirstOrDefault();
        }

        private Point GetMousePoint(System.Drawing.Point clientPoint)
        {
            // This converts control client coordinates into document coordinates so they can be
            // compared with item positions.
            PointFloat pt = diagramControl.PointToDocument(new PointFloat() { X = clientPoint.X, Y = clientPoint.Y });
            return new Point(pt.X, pt.Y);
        }

        private Point GetTargetPoint(DiagramItem item)
        {
            // Centre of the item, e.g. position (100, 40) with size 20x10 gives (110, 45).
            return new Point(item.DiagramPosition().X + item.Width / 2, item.DiagramPosition().Y + item.Height / 2);
        }









        public override void SetDynamicBarItems()
        {
            #region 條件：檢查bar項目是否有

            // An empty bar has not been built yet, so the hardware configuration button is not
            // added.
            if (bar1.ItemLinks.Any() == false)
            {
                return;
            }

            #endregion

            // only appear in master
            if (_barButtonItem == null)
            {
                // The button is created and added to the bar only once. Its visibility is
                // recomputed on every call.
                _barButtonItem = new BarButtonItem
                {
                    Caption = UserInterface.HWCONFIG,
                    ImageOptions = { Image = Properties.Resources.window_16x16 },
                    PaintStyle = BarItemPaintStyle.CaptionGlyph

                };
                _barButtonItem.ItemClick += BarButtonItem_ItemClick;
                bar1.ItemLinks.Add(_barButtonItem);
            }

            // The button stays hidden unless the focused node is a master with a hardware
            // configuration that the UI parameters do not hide.
            _barButtonItem.Visibility = BarItemVisibility.Never;

            NodeInfo_ECAT_Master masterNode = Network.Nodes.FirstOrDefault(x => x.Id == CurrentFocus.NodeId) as NodeInfo_ECAT_Master;

            if (masterNode == null)
            {
                return;
            }

            if (masterNode.ReferenceModule.HasHardwareConfiguration == false)
            {
                return;
            }

            // Missing UI parameters do not hide the link.
            if (_uiParameters != null && _uiParameters.ShowHardwareConfigurationLink == false)
            {
                return;
            }

            _barButtonItem.Visibility = BarItemVisibility.Always;
            // While not online, the button stays visible but disabled.
            _barButtonItem.Enabled = UiState == UiState.Online;
        }

        #region event

        private void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            Notify_ShowDeviceView?.Invoke(new ShowDeviceViewEventArgs(CurrentFocus.NodeId, CurrentFocus.RackId,CurrentFocus.ModuleId,CurrentFocus.SlotIndex), false, EditAreaInnerTab.BasicSetting);
        }

        #endregion
    }
}
