/*
 * Draws one module of a rack as a movable diagram container holding the module's base image, an
 * optional rotated name label, a function-card box with its slots, and small indicator images. The
 * indicators are a run/stop light, an error light, an error or warning icon and an enable/disable
 * icon, each placed at coordinates read from the module's appearance image. The constructor looks
 * up the module by rack and module id, sizes the container, adds the image and label, builds the
 * card box and applies the current module state. It then subscribes to the state-change and IO
 * allocation notifications and to the hardware configuration's PropertyChanged event; the Disposed
 * handler undoes these subscriptions. Each indicator is held in a field, and each Add method
 * removes the shape already in that field before adding a new one, so repeated notifications
 * replace indicators instead of stacking them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obledex.Diagram.AS.DeviceView.Properties;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using MoreLinq;

namespace Obledex.Diagram.AS.DeviceView
{
    /// <summary>
    /// Container for one rack module; shapes added to Items are positioned in this container's
    /// coordinates.
    /// </summary>
    public sealed class DiagramContainer_Module_As : DiagramContainer, ISkinChangeable
    {

        /// <summary>
        /// 顯示欄位
        /// </summary>
        private readonly ReferenceBool _showInfomation;

        /// <summary>
        /// NodeOperator
        /// </summary>
        private readonly NodeOperatorAS _nodeOperatorAS;

        /// <summary>
        /// NodeInfoShell
        /// </summary>
        private readonly NodeInfoShell _nodeInfoShell;

        /// <summary>
        /// 模組實例
        /// </summary>
        private ModuleBase _moduleBase;

        /// <summary>
        /// 模組圖片
        /// </summary>
        private DiagramImage_Module _moduleDiagramImage;

        /// <summary>
        /// 模組標籤
        /// </summary>
        private DiagramShape_Label _moduleLabel;

        /// <summary>
        /// 運行指示燈
        /// </summary>
        private DiagramImage_Light _moduleRunLight;

        /// <summary>
        /// 錯誤指示燈
        /// </summary>
        private DiagramImage_Light _moduleErrorLight;

        /// <summary>
        /// 模式Icon
        /// </summary>
        private DiagramImage_Light _moduleModeIcon;

        /// <summary>
        /// 禁用Icon
        /// </summary>
        private DiagramImage_Light _moduleDisableIcon;

        /// <summary>
        /// 功能卡箱圖
        /// </summary>
        public DiagramContainer_FunctionCardBox FunctionCardBox { get; set; }


        /// <summary>
        /// Node Id
        /// </summary>
        public Guid NodeId { get; }

        /// <summary>
        /// Module Id
        /// </summary>
        public Guid ModuleId { get; }

        /// <summary>
        /// Rack Id
        /// </summary>
        public Guid RackId { get; }

        /// <summary>
        /// 外部容器類
        /// </summary>
        public DiagramItem CustomParentItem { get; }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeInfoShell"></param>
        /// <param name="parent"></param>
        /// <param name="nodeId"></param>
        /// <param name="rackId"></param>
        /// <param name="moduleId"></param>
        /// <param name="showInfomation"></param>
        public DiagramContainer_Module_As(NodeInfoShell nodeInfoShell, DiagramItem parent, Guid nodeId, Guid rackId, Guid moduleId, ReferenceBool showInfomation)
        {
            // The AS node operator is taken from the shell first, because every later lookup of
            // the module and the card box goes through it.
            _nodeInfoShell = nodeInfoShell;
            _nodeOperatorAS = nodeInfoShell.GetNodeOperatorAS();
            // Initial only sets appearance and behaviour flags and reads no ids, so it can run
            // before NodeId, RackId and ModuleId are assigned.
            Initial();
            CustomParentItem = parent;
            NodeId = nodeId;
            RackId = rackId;
            ModuleId = moduleId;
            _showInfomation = showInfomation;
            // The ids must be set before this lookup, and every following step reads the module's
            // hardware configuration from the instance it returns.
            _moduleBase = _nodeOperatorAS.GetModuleBase(RackId, ModuleId);

            //模組主體圖片
            _moduleDiagramImage = new DiagramImage_Module(_moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.Image)
            {
                Height = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetModuleDiagramImage().Height,
                Width = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetModuleDiagramImage().Width
            };
            // 配置應該要以基礎模組的大小來定，不管有沒有功能卡箱，
            // 讓功能卡箱自己超出整個底板
            // 而且不能重疊連接器, 否則會造成連接器的礙礙難以連接

            //像素大小
            Width = _moduleDiagramImage.Width + 2 * AppearanceDefine.PADDING_SIZE;
            // Width is the base image width plus padding on both sides, e.g. an image 60 wide with
            // a padding of 5 gives 70. Height comes from a fixed constant rather than from the
            // image height.
            Height = AppearanceDefine.MODULE_HEIGHT;
            // The base image is placed at the container origin (0, 0).
            AddToContainer(_moduleDiagramImage);
            // The label is added only if the shared flag is true now; a later change to the flag
            // takes effect only on the next AddLabel call.
            AddLabel(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name);

            //功能卡箱內容
            RedrawFunctionCardBox();
            // The card box is drawn first so that ChangeImageNotify, which fades the box and its
            // slots, finds them; with no box its null-conditional calls skip that step.
            ChangeImageModeNotify();
            // Subscribing comes last, after every shape the handlers touch has been created.
            SubscribeEvent();           
            SelectionLayer = UniqueSelectionLayer.NewInstance;
        }

        /// <summary>A slot of this module changed in the model: the box and its slots are drawn again.</summary>
        public void RefreshHardwrae(SlotChangedEventArgs slotChangedEventArgs) => RedrawFunctionCardBox();

        /// <summary>A toolbar parameter the box depends on (such as a port's working mode) changed: the box is drawn again.</summary>
        public void OnRelatedToolbarParameterChanged() => RedrawFunctionCardBox();

        /// <summary>
        /// 重繪功能卡箱
        /// </summary>
        public void RedrawFunctionCardBox()
        {
            // The box description is read again on every call, so slot changes made in the model
            // show up on a redraw.
            var functionCardBox = _nodeOperatorAS.GetFunctionCardBox(RackId, ModuleId);
            // 只有類型是 null 的時候表示沒有功能卡箱
            // 有同時移除介面，連接線還是會消失無法選取，需要等程式跟模組都關閉後才會消失
            if (functionCardBox.Type == FunctionCardBoxType.Null) return;

            // When the type is Null the method has already returned, so a box drawn earlier stays
            // on screen; otherwise the old box is taken out before a new one replaces the
            // FunctionCardBox property.
            if (FunctionCardBox != null)
            {
                Items.Remove(FunctionCardBox);
            }

            AddFunctionCardBox(functionCardBox);
            // Slots can only be added once the box exists; each slot's PhysicalPortId is passed as
            // its slot index.
            functionCardBox.FunctionCardSlotList.ForEach(functionCardSlotInfo => AddFunctionCardSlot(functionCardSlotInfo.PhysicalPortId, functionCardSlotInfo.Type));

            // Only the Testing state fades the box here; ChangeImageNotify also fades it for
            // ModuleError and handles the slots.
            if (_moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Testing)
            {                
                FunctionCardBox.TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);
            }
            else
            {              
                FunctionCardBox.TransparentImage(0);
            }
        }

        /// <summary>
        /// 新增標籤
        /// </summary>
        /// <param name="labelName"></param>
        public void AddLabel(String labelName)
        {
            //不開啟模組資訊
            if (!_showInfomation.Value)
            {
                // Returns without touching any label already shown, so hiding information does not
                // remove an existing label.
                return;
            }
            // 移除舊的
            if (_moduleLabel != null)
            {
                // RemoveLabel also clears the field, so the new label replaces the old one.
                RemoveLabel();
            }
            //說明
            _moduleLabel = new DiagramShape_Label()
            {
                Height = 1,
                Width = 50,
                X = Width/4 ,
                Y = -30
            };
            // The label sits above the container (Y = -30) at one quarter of its width and is
            // drawn at a 45 degree angle with small text.
            _moduleLabel.Content = labelName;
            _moduleLabel.Appearance.Font = new Font("Tahoma", 5F);
            _moduleLabel.Angle = 45;
            _moduleLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            // Guards against adding the same label shape to Items twice.
            if (Items.Any(x => x == _moduleLabel) == false)
            {
                Items.Add(_moduleLabel);
            }
        }

        /// <summary>
        /// 新增Run Stop燈號
        /// </summary>
        /// <param name="bitmap"></param>
        public void AddRunStopLight(Bitmap bitmap)
        {
            // 移除舊的
            if (_moduleRunLight != null)
            {
                // The old light is removed before any check, so an early return below leaves no
                // run/stop light at all.
                Items.Remove(_moduleRunLight);
                _moduleRunLight = null;
            }
            // 若此模組沒有 Run Stop 燈號位置，則不顯示
            var runStopLightRectangleF = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetRunStopLight();
            // A position of (0, 0) is taken to mean that this module's image has no run/stop
            // light.
            if (runStopLightRectangleF.X == 0 && runStopLightRectangleF.Y == 0)
            {
                return;
            }
            //僅主模組顯示Run Stop燈號
            if (_moduleBase.IsMainModule)
            {
                // Only the main module gets the light; any other module ends with no run/stop
                // light after the removal above.
                _moduleRunLight = new DiagramImage_Light(bitmap, 5)
                {   
                    X = runStopLightRectangleF.X,
                    Y = runStopLightRectangleF.Y
                };
                Items.Add(_moduleRunLight);
            }
        }

        /// <summary>
        /// 新增錯誤指示燈
        /// </summary>
        /// <param name="bitmap"></param>
        public void AddErrorLight(Bitmap bitmap)
        {
            // The bitmap is made transparent before the checks below, so this happens even when no
            // light is drawn.
            bitmap.MakeTransparent();
            // 移除舊的
            if (_moduleErrorLight != null)
            {
                // Removing first means a call with a new colour replaces the previous light.
                Items.Remove(_moduleErrorLight);
                _moduleErrorLight = null;
            }
            // 若此模組沒有 Error 燈號位置，則不顯示
            var errorLightRectangleF = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetErrorLight();
            // As with the run/stop light, (0, 0) means the image has no error light, and the old
            // light is already gone.
            if (errorLightRectangleF.X == 0 && errorLightRectangleF.Y == 0)
            {
                return;
            }
            //內部顯示模組Brand之Module不顯示紅色Error燈號
            if (_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.InternalBrandModule)
                return;


            //沒有Run Stop 燈號，僅有Error燈號
            _moduleErrorLight = new DiagramImage_Light(bitmap, 5)
            {
                X = errorLightRectangleF.X,
                Y = errorLightRectangleF.Y
            };
            // The new light is stored so that ChangeImageNotify can fade it and RemoveErrorLight
            // can remove it.
            Items.Add(_moduleErrorLight);
        }

        /// <summary>
        /// 新增錯誤指示Icon
        /// </summary>
        /// <param name="bitmap"></param>
        public void AddErrorIcon(Bitmap bitmap)
        {
            // The error icon shares the _moduleModeIcon field with RemoveErrorIcon, so this
            // removes whatever warning or error icon was shown.
            RemoveErrorIcon();
            bitmap.MakeTransparent();
            // Unlike the lights there is no (0, 0) check, so the icon is always placed at the
            // position GetErrorIcon returns.
            _moduleModeIcon = new DiagramImage_Light(bitmap, 10)
            {
                X = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetErrorIcon().X,
                Y = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetErrorIcon().Y                
            };
            Items.Add(_moduleModeIcon);           
        }

        /// <summary>
        /// 取得模組實例
        /// </summary>
        /// <returns></returns>
        public ModuleBase GetModuleBase()
        {
            // Returns the live instance; after the Disposed handler has run this is null.
            return _moduleBase;
        }

        /// <summary> 
        /// 更改Skin
        /// </summary>
        public void ChangeSkin()
        {
            // Only the label responds to a skin change; the null-conditional covers the case where
            // information is hidden and no label exists.
            _moduleLabel?.ChangeSkin();
        }

        /// <summary>
        /// 啟用禁用Icon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HardwareConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Enabled affect the enable/disable icon.
            if (e.PropertyName == "Enabled")
            {
                // The IO allocation mode is read from the main module's configuration, while the
                // Enabled value checked later is this module's own.
                if (_nodeOperatorAS.GetMainModuleBase().FieldBus.HardwareConfiguration is IModuleEnable moduleEnable)
                {
                    // In other modes the icon is left as it is here; IoAllocationSettingIcon
                    // removes it when the mode itself changes.
                    if (moduleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.SetTheEnabledModule ||
                        moduleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.SetTheEnabledModuleOfEachGroup)
                    {
                        CheckModuleShowEnableIcon(moduleEnable.GetIoAllocationSettingWhenPowerOnMode());
                    }
                }
            }
        }

        /// <summary>
        /// IO 分配方式 Icon
        /// </summary>
        private void IoAllocationSettingIcon(IoAllocationSettingWhenPowerOnMode ioAllocationSettingWhenPowerOnMode)
        {
            // The icon is removed unconditionally, so switching to any other mode clears it, and
            // it is rebuilt only for the two enable-based modes.
            RemoveDisableIcon();
            if (ioAllocationSettingWhenPowerOnMode == IoAllocationSettingWhenPowerOnMode.SetTheEnabledModule ||
                ioAllocationSettingWhenPowerOnMode == IoAllocationSettingWhenPowerOnMode.SetTheEnabledModuleOfEachGroup)
            {
                CheckModuleShowEnableIcon(ioAllocationSettingWhenPowerOnMode);
            }
        }

        /// <summary>
        /// 檢查模組是否要顯示Enable Icon
        /// </summary>
        /// <param name="ioAllocationSettingWhenPowerOnMode"></param>
        private void CheckModuleShowEnableIcon(IoAllocationSettingWhenPowerOnMode ioAllocationSettingWhenPowerOnMode)
        {
            // Enabled is nullable; null returns before the removal below, so a previously shown
            // icon stays.
            if (_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled == null)
            {
                return;
            }
            RemoveDisableIcon();
            //方式一 : 啟動一個模組，其他都視為啟動的模組
            if (ioAllocationSettingWhenPowerOnMode == IoAllocationSettingWhenPowerOnMode.SetTheEnabledModule)
            {
                //判斷不在同一個 Rack 不處理
                if (_nodeInfoShell.GetNodeOperator().GetBuildingBlockByModuleBase(_nodeInfoShell.GetNodeOperator().GetMainModuleBase()).RackId != RackId)
                {
                    // In the single-enabled-module mode only modules in the same rack as the main
                    // module's building block get an icon.
                    return;
                }
            }

            //方式二 : 啟動每個群組的一個模組，其他都視為啟動的模組
            if (ioAllocationSettingWhenPowerOnMode == IoAllocationSettingWhenPowerOnMode.SetTheEnabledModuleOfEachGroup)
            {
                // In the per-group mode the group master gets no icon; only the other modules of a
                // group do.
                if (_moduleBase.IsGroupMaster)
                {
                    return;
                }
            }

            // Enabled true shows the apply image and false the cancel image, both at the
            // GetModuleDisableIcon position.
            if (_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled.Value)
            {
                var image = Resources.apply_16x161;
                image.MakeTransparent();
                _moduleDisableIcon = new DiagramImage_Light(image, 10)
                {
                    X = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetModuleDisableIcon().X,
                    Y = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetModuleDisableIcon().Y,
                };
                Items.Add(_moduleDisableIcon);
            }
            else
            {
                var image2 = Resources.cancel_16x16;
                image2.MakeTransparent();
                _moduleDisableIcon = new DiagramImage_Light(image2, 10)
                {
                    X = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetModuleDisableIcon().X,
                    Y = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetModuleDisableIcon().Y,
                };
                Items.Add(_moduleDisableIcon);
            }
        }

        /// <summary>
        /// 改變圖片模式通知
        /// </summary>
        private void ChangeImageModeNotify()
        {
            // Every state first resets the error light to gray, so states that set no colour of
            // their own keep a gray light, and states not listed in the switch get only this step.
            AddErrorLight(Resources.gray_8x8);

            // Example: StartupMotionRun sets a green run/stop light (on the main module only), a
            // red error light and a warning icon. Only Testing, ModuleOperatingNormal, ModuleError
            // and SectionError call ChangeImageNotify, so in the other states the base image and
            // fading stay as they were.
            switch (_moduleBase.FieldBus.HardwareConfiguration.ModuleState)
            {
                // Testing refreshes the image with fading; a failed compile shows a warning icon
                // when ErrorInfo1 is Warning and an error icon otherwise, and a successful compile
                // removes the icon.
                case ModuleState.Testing:
                {
                    ChangeImageNotify();
                    if (!_moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (_moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState state && state == CompileFailedState.Warning)
                        {
                            AddErrorIcon(Resources.warning_16x16);
                        }
                        else
                        {
                            AddErrorIcon(Resources.error_16x16);
                        }
                    }
                    else
                    {
                        RemoveErrorIcon();                        
                    }
                    break;
                }
                // Same compile-result handling as Testing, with a gray run/stop light added.
                case ModuleState.ModuleOperatingNormal:
                {
                    ChangeImageNotify();
                    AddRunStopLight(Resources.gray_8x8);
                    if (!_moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (_moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState state && state == CompileFailedState.Warning)
                        {
                            AddErrorIcon(Resources.warning_16x16);
                        }
                        else
                        {

                            AddErrorIcon(Resources.error_16x16);
                        }
                    }
                    else
                    {
                        RemoveErrorIcon();                        
                    }
                    break;
                }
                // A green error light replaces the gray one, and any icon is removed.
                case ModuleState.ModuleOperatingNormalButNoCache:
                {
                    RemoveErrorIcon();
                    AddErrorLight(Resources.green_8x8);
                    break;
                }
                // A red error light together with a warning icon.
                case ModuleState.ModuleNoAction:
                {                    
                    AddErrorLight(Resources.red_8x8);
                    AddErrorIcon(Resources.warning_16x16);                    
                    break;
                }
                // A red error light with no icon.
                case ModuleState.DcFaul:
                {
                    RemoveErrorIcon();
                    AddErrorLight(Resources.red_8x8);
                    break;
                }                 
                // ModuleError makes ChangeImageNotify fade the box, slots and error light.
                case ModuleState.ModuleError:
                {
                    ChangeImageNotify();
                    AddErrorIcon(Resources.error_16x16);          
                    break;
                }
                // SectionError takes the unfaded branch of ChangeImageNotify but still shows the
                // error icon.
                case ModuleState.SectionError:
                {
                    ChangeImageNotify();
                    AddErrorIcon(Resources.error_16x16);
                    break;
                }
                case ModuleState.PowerOnMotionRun:
                {
                    // The power-on motion states remove the gray light set at the top and show
                    // only the run/stop light: green when running, gray when stopped.
                    RemoveErrorLight();
                    RemoveErrorIcon();
                    AddRunStopLight(Resources.green_8x8);
                    break;
                }
                case ModuleState.PowerOnMotionStop:
                {
                    RemoveErrorLight();
                    RemoveErrorIcon();
                    AddRunStopLight(Resources.gray_8x8);
                    break;
                }
                // The startup motion states keep the error light, turn it red and add a warning
                // icon next to the run/stop light.
                case ModuleState.StartupMotionRun:
                {
                    AddRunStopLight(Resources.green_8x8);
                    AddErrorLight(Resources.red_8x8);
                    AddErrorIcon(Resources.warning_16x16);

                    break;
                }
                case ModuleState.StartupMotionStop:
                {
                    AddRunStopLight(Resources.gray_8x8);
                    AddErrorLight(Resources.red_8x8);
                    AddErrorIcon(Resources.warning_16x16);
                    break;
                }
            }
        }

        /// <summary>
        /// 改變圖片通知
        /// </summary>
        private void ChangeImageNotify()
        {
            // The base image is read again so that appearance changes made for the new state are
            // shown.
            _moduleDiagramImage.Image = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.Image;
            // Testing and ModuleError fade the error light, the box and every slot by
            // TRANSPARENT_IMAGE; all other states apply 0.
            if (_moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Testing || _moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ModuleError)
            {
                if (_moduleErrorLight != null)
                {
                    // The light's image is replaced by a faded copy of its current bitmap.
                    _moduleErrorLight.Image = (_moduleErrorLight.Image as Bitmap).TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);
                }
                // Null-conditional, because a module whose box type is Null never gets a box.
                FunctionCardBox?.TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);
                FunctionCardBox?.FunctionCardSlotList.ForEach(x => x.TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE));
            }
            else
            {
                if (_moduleErrorLight != null)
                {
                    _moduleErrorLight.Image = (_moduleErrorLight.Image as Bitmap).TransparentImage(0);
                }
                FunctionCardBox?.TransparentImage(0);
                FunctionCardBox?.FunctionCardSlotList.ForEach(x => x.TransparentImage(0));
            }
        }

        /// <summary>
        /// 加入連接埠
        /// </summary>
        /// <param name="portId"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private void AddPortToContainer(int portId, float x, float y, float width, float height)
        {
            // The port shape carries node, rack, module and port ids along with its size.
            var port = new DiagramShape_Port(width, height, NodeId, RackId, ModuleId, portId);
            AddToContainer(port, x, y);
        }

        /// <summary>
        /// 加入功能卡箱
        /// </summary>
        /// <param name="functionCardBox"></param>
        private void AddFunctionCardBox(IFunctionCardBox functionCardBox)
        {
            // The box receives this container as its parent along with the same ids used to look
            // it up.
            FunctionCardBox = new DiagramContainer_FunctionCardBox(_nodeInfoShell, this, functionCardBox, NodeId, RackId, ModuleId);
            AddToContainer(FunctionCardBox);
        }

        /// <summary>
        /// 加入功能卡箱槽
        /// </summary>
        /// <param name="functionCardSlotIndex">功能卡箱槽索引 (0~2)</param>
        /// <param name="slotType">槽類型</param>
        private void AddFunctionCardSlot(int functionCardSlotIndex, FunctionCardSlotType slotType)
        {
            // Requires FunctionCardBox to be set; it is called only from RedrawFunctionCardBox,
            // after AddFunctionCardBox.
            FunctionCardBox.AddFunctionCardSlot(functionCardSlotIndex, slotType);
        }

        /// <summary>
        /// 添加至容器
        /// </summary>
        /// <param name="shapeImage"></param>
        private void AddToContainer(DiagramImage_Module shapeImage)
        {
            // The module image is always placed at the container origin.
            var x = 0;
            shapeImage.X = x;
            shapeImage.Y = 0; //顯示LOGO置中
            Items.Add(shapeImage);
        }

        /// <summary>
        /// 添加至容器
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void AddToContainer(DiagramShape_Port shape, float x, float y)
        {
            // The port is positioned at the given coordinates inside the container.
            shape.X = x;
            shape.Y = y;
            Items.Add(shape);
        }

        /// <summary>
        /// 添加至容器
        /// </summary>
        /// <param name="img"></param>
        private void AddToContainer(DiagramContainer_FunctionCardBox img)
        {
            // No position is set here; the box keeps the coordinates it was given.
            Items.Add(img);
        }

        /// <summary>
        /// 移除標籤
        /// </summary>
        private void RemoveLabel()
        {
            // Can be called when no label is shown; clearing the field tells the next AddLabel
            // there is nothing to remove.
            if (_moduleLabel != null)
            {
                Items.Remove(_moduleLabel);
                _moduleLabel = null;
            }
        }
        /// <summary>
        /// 移除錯誤指示Icon
        /// </summary>
        private void RemoveErrorIcon()
        {
            // Clearing the field lets AddErrorIcon and the state handler call this whether or not
            // an icon is shown.
            if (_moduleModeIcon != null)
            {
                Items.Remove(_moduleModeIcon);
                _moduleModeIcon = null;
            }
        }

        /// <summary>
        /// 移除Error燈號
        /// </summary>
        private void RemoveErrorLight()
        {
            // Used by the power-on motion states to leave no error light at all.
            if (_moduleErrorLight != null)
            {
                Items.Remove(_moduleErrorLight);
                _moduleErrorLight = null;
            }
        }

        /// <summary>
        /// 移除Disable Icon
        /// </summary>
        private void RemoveDisableIcon()
        {
            // Clearing the field lets CheckModuleShowEnableIcon and IoAllocationSettingIcon call
            // this repeatedly.
            if (_moduleDisableIcon != null)
            {
                Items.Remove(_moduleDisableIcon);
                _moduleDisableIcon = null;
            }
        }

        /// <summary>
        /// 初始化函數
        /// </summary>
        private void Initial()
        {
            // Height is set here and again in the constructor.
            Height = AppearanceDefine.MODULE_HEIGHT;
            // 設定元素屬性
            CanResize = false;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanMove = true;
            CanSelect = true;
            // Child shapes can be selected but cannot be moved out of their layout.
            ItemsCanSelect = true;
            ItemsCanMove = false;
            Appearance.BorderSize = AppearanceDefine.MODULE_BORDER_SIZE;
            // Connectors cannot attach to the container itself.
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            CanDelete = false;
            DragMode = ContainerDragMode.ByHeader;
            Padding = new Padding(AppearanceDefine.PADDING_SIZE);
            // Clipping is off so that the label placed above the container and a card box reaching
            // past the base image stay visible.
            ClipItemsToBounds = false;
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void SubscribeEvent()
        {
            // The module instance is fetched again, so the handlers below are attached to the
            // current instance.
            _moduleBase = _nodeOperatorAS.GetModuleBase(RackId, ModuleId);
            //IO 分配方式 Icon
            if (_nodeOperatorAS.GetMainModuleBase().FieldBus.HardwareConfiguration is IModuleEnable moduleEnable)
            {
                // The subscription is keyed by this, which lets the Disposed handler remove it
                // with Unsubscribe(this).
                moduleEnable.IoAllocationSettingWhenPowerOnChanged.Subscribe(this, IoAllocationSettingIcon);
                // PropertyChanged is hooked only when the main module supports IModuleEnable; the
                // Disposed handler makes the same check before unhooking.
                _moduleBase.FieldBus.HardwareConfiguration.PropertyChanged += HardwareConfiguration_PropertyChanged;
                // The current mode is applied at once, so the enable/disable icon is correct
                // before any change notification arrives.
                IoAllocationSettingIcon(moduleEnable.GetIoAllocationSettingWhenPowerOnMode());
            }
            // Each state-change notification reruns ChangeImageModeNotify for this module.
            _moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Subscribe(this, ChangeImageModeNotify);
            // Unsubscribing is tied to disposal of the container.
            Disposed += DiagramContainer_Module_As_Disposed;
        }

        /// <summary>
        /// 釋放事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiagramContainer_Module_As_Disposed(object sender, EventArgs e)
        {
            // Setting _moduleBase to null at the end makes any second run of this handler return
            // here.
            if (_moduleBase == null)
            {
                return;
            }
            //IO 分配方式 Icon
            var mainModuleBase = _nodeOperatorAS.GetMainModuleBase();
            // Repeats the IModuleEnable check from SubscribeEvent so that only handlers that were
            // attached are removed.
            if (mainModuleBase.FieldBus.HardwareConfiguration is IModuleEnable)
            {
                (mainModuleBase.FieldBus.HardwareConfiguration as IModuleEnable)!.IoAllocationSettingWhenPowerOnChanged.Unsubscribe(this);
                _moduleBase.FieldBus.HardwareConfiguration.PropertyChanged -= HardwareConfiguration_PropertyChanged;
            }
            // The state-change subscription is removed in every case, matching its unconditional
            // subscription.
            _moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Unsubscribe(this);
            // After this GetModuleBase returns null.
            _moduleBase = null;
        }
    }
}
