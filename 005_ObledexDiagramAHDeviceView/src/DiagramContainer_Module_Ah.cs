/*
 * Draws one module of an AH node as a diagram container: the module picture, an optional tilted
 * product-name label, and indicator lights plus a state icon that follow the module's hardware
 * state. Both constructors look up the ModuleBase through the node operator, size the container,
 * add the picture and label, and then run ChangeImageModeNotify once so the current state shows
 * straight away. SubscribeEvent then hooks ImageModeChangeNotify so that every later state change
 * runs the same method again. The Disposed handler unsubscribes and drops the ModuleBase
 * reference. Each indicator lives in its own field, and every Add method removes the previous one
 * first, so Items holds at most one of each.
 */
using Obledex.Diagram.AH.DeviceView.Properties;
using DevExpress.XtraDiagram;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using DevExpress.Diagram.Core;
using Padding = System.Windows.Forms.Padding;


namespace Obledex.Diagram.AH.DeviceView
{
    /// <summary>
    /// ChangeSkin, the ISkinChangeable member, only reaches the label; lights and icons keep their
    /// bitmaps across a skin change.
    /// </summary>
    public sealed class DiagramContainer_Module_Ah : DiagramContainer, ISkinChangeable
    {
        #region Constructor

        /// <summary>
        /// Takes its bounds from slotRect and stretches the module picture to the full container,
        /// so the MODULE_HEIGHT set in Initial is overwritten by the slot height. Width must be
        /// assigned before AddLabel, because the label's X is derived from Width.
        /// </summary>
        public DiagramContainer_Module_Ah(DiagramItem parent, Rect slotRect, Guid nodeId, Guid rackId, Guid moduleId, NodeInfoShell nodeInfoShell, ReferenceBool showInfomation)
        {
            Initial();
            CustomParentItem = parent;
            NodeId = nodeId;
            RackId = rackId;
            ModuleId = moduleId;
            _nodeInfoShell = nodeInfoShell;
            // The operator is kept because SubscribeEvent fetches the ModuleBase again with the
            // same RackId and ModuleId.
            _nodeOperator = nodeInfoShell.GetNodeOperatorAH();
            _moduleBase = _nodeOperator.GetModuleBase(RackId, ModuleId);
            Width = (float)slotRect.Width;
            Height = (float)slotRect.Height;
            X = (float)slotRect.X;
            Y = (float)slotRect.Y;
            _moduleDiagramImage = new DiagramImage_Module(_moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.Image)
            {
                Height = Height,
                Width = Width,
            };
            // Must be assigned before AddLabel, which reads _showInfomation.Value and would fail
            // on a null reference.
            _showInfomation = showInfomation;
            AddToContainer(_moduleDiagramImage);
            AddLabel(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name);
            // Runs before SubscribeEvent so the state the module already has is drawn before any
            // notification arrives.
            ChangeImageModeNotify();
            SelectionLayer = UniqueSelectionLayer.NewInstance;
            SubscribeEvent();
        }

        /// <summary>
        /// Sizes the container from the module diagram image instead of a slot and leaves X and Y
        /// at their defaults. The picture gets 0.5 extra width, and the container adds padding on
        /// both sides. For example, an image 40 wide with PADDING_SIZE 2 gives a picture 40.5 wide
        /// and a container 44.5 wide.
        /// </summary>
        public DiagramContainer_Module_Ah(DiagramItem parent, Guid nodeId, Guid rackId, Guid moduleId, NodeInfoShell nodeInfoShell, ReferenceBool showInfomation)
        {
            Initial();
            CustomParentItem = parent;
            NodeId = nodeId;
            RackId = rackId;
            ModuleId = moduleId;
            _showInfomation = showInfomation;
            _nodeInfoShell = nodeInfoShell;
            _nodeOperator = nodeInfoShell.GetNodeOperatorAH();
            _moduleBase = _nodeOperator.GetModuleBase(RackId, ModuleId);
            _moduleDiagramImage = new DiagramImage_Module(_moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.Image)
            {
                Height = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetModuleDiagramImage().Height,
                Width = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetModuleDiagramImage().Width + 0.5f
            };
            Width = _moduleDiagramImage.Width + 2 * AppearanceDefine.PADDING_SIZE;
            Height = AppearanceDefine.MODULE_HEIGHT;
            AddToContainer(_moduleDiagramImage);
            AddLabel(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name);
            ChangeImageModeNotify();
            SelectionLayer = UniqueSelectionLayer.NewInstance;
            SubscribeEvent();
        }
        #endregion

        #region Public Member

        public Guid NodeId { get; set; }

        public Guid ModuleId { get; set; }

        public Guid RackId { get; set; }

        /// <summary>
        /// Hides the base member with new, so code that holds the object as the base type reads the
        /// base property, not this one. It is assigned only in the constructors.
        /// </summary>
        public new DiagramItem CustomParentItem { get; }

        /// <summary>
        /// Returns only the run and error lights, and only those currently present, so the list is
        /// empty when neither is shown. The power light, the bus-fault light and the state icon are
        /// never included.
        /// </summary>
        public IEnumerable<DiagramItem> GetOnlineItem()
        {
            var list = new List<DiagramItem>();
            if (_moduleRunLight != null)
            {
                list.Add(_moduleRunLight);
            }

            if (_moduleErrorLight != null)
            {
                list.Add(_moduleErrorLight);
            }

            return list;
        }

        /// <summary>
        /// Does nothing when the shared flag is false at call time; a label added earlier stays
        /// until replaced. Otherwise any existing label is replaced by a 45-degree label placed 30
        /// units above the container at a quarter of its width, e.g. X = 11.125 for a width of
        /// 44.5. Initial turns off clipping so the label can draw outside the bounds.
        /// </summary>
        public void AddLabel(string labelName)
        {
            if (!_showInfomation.Value)
            {
                return;
            }

            if (_moduleLabel != null)
            {
                RemoveLabel();
            }


            _moduleLabel = new DiagramShape_Label()
            {
                Height = 1,
                Width = 50,
                X = Width / 4,
                Y = -30,
                Content = labelName,
                Appearance = { Font = new Font("Tahoma", 5f) },
                Angle = 45
            };
            if (!Items.Any(x => x == _moduleLabel))
            {
                Items.Add(_moduleLabel);
            }
        }

        /// <summary>
        /// MakeTransparent alters the bitmap passed in, in place. All offsets are relative to the
        /// module picture, which AddToContainer pins at 0,0.
        /// </summary>
        public void AddRunLight(Bitmap bitmap)
        {
            bitmap.MakeTransparent();
            RemoveRunLight();

            // On a main module the lights form a column at X+3.5: run at Y 6.5, error at 13 and
            // bus fault at 21. On other modules the run light (X+10.5) and the error light (X+2.5)
            // sit side by side at Y 5.
            if (_moduleBase.IsMainModule)
            {
                _moduleRunLight = new DiagramImage_Light(bitmap, 6f)
                {
                    X = _moduleDiagramImage.X + 3.5f,
                    Y = _moduleDiagramImage.Y + 6.5f,
                };
            }
            else
            {
                _moduleRunLight = new DiagramImage_Light(bitmap, 6.5f)
                {
                    X = _moduleDiagramImage.X + 10.5f,
                    Y = _moduleDiagramImage.Y + 5f,
                };
            }
            Items.Add(_moduleRunLight);
        }

        public void AddErrorLight(Bitmap bitmap)
        {
            bitmap.MakeTransparent();
            RemoveErrorLight();

            if (_moduleBase.IsMainModule)
            {
                _moduleErrorLight = new DiagramImage_Light(bitmap, 6f)
                {
                    X = _moduleDiagramImage.X + 3.5f,
                    Y = _moduleDiagramImage.Y + 13f,
                };
            }
            else
            {
                _moduleErrorLight = new DiagramImage_Light(bitmap, 6.5f)
                {
                    X = _moduleDiagramImage.X + 2.5f,
                    Y = _moduleDiagramImage.Y + 5f,
                };
            }
            Items.Add(_moduleErrorLight);
        }

        /// <summary>
        /// The old bus-fault light is removed for every module, but a new one is added only on a
        /// main module, so on other modules this call just clears the light.
        /// </summary>
        public void AddBusFaultLight(Bitmap bitmap)
        {
            bitmap.MakeTransparent();
            RemoveBusFaultLight();

            if (_moduleBase.IsMainModule)
            {
                _moduleBusFaultLight = new DiagramImage_Light(bitmap, 6f)
                {
                    X = _moduleDiagramImage.X + 3.5f,
                    Y = _moduleDiagramImage.Y + 21f,
                };

                Items.Add(_moduleBusFaultLight);
            }
        }

        /// <summary>
        /// Uses the same position for main and other modules.
        /// </summary>
        public void AddPowerLight(Bitmap bitmap)
        {
            bitmap.MakeTransparent();
            RemovePowerLight();
            _modulePowerLight = new DiagramImage_Light(bitmap, 6f)
            {
                X = _moduleDiagramImage.X + 12f,
                Y = _moduleDiagramImage.Y + 7.5f
            };
            Items.Add(_modulePowerLight);
        }

        /// <summary>
        /// Centres the 12-unit icon roughly on the picture: X = picture X + width/2 - 7, e.g. 13.25
        /// for a picture 40.5 wide. The message is set only when it is non-empty, so otherwise the
        /// icon keeps its default ErrorMessage.
        /// </summary>
        public void AddStateIcon(Bitmap bitmap, string errorMessage = null)
        {
            RemoveStateIcon();
            bitmap.MakeTransparent();

            _moduleStateIcon = new DiagramImage_Icon(bitmap, 12f)
            {
                X = _moduleDiagramImage.X + _moduleDiagramImage.Width / 2 - 7,
                Y = _moduleDiagramImage.Y + 35f,
            };
            if (!string.IsNullOrEmpty(errorMessage))
            {
                _moduleStateIcon.ErrorMessage = errorMessage;
            }

            Items.Add(_moduleStateIcon);
        }

        public ModuleBase GetModuleBase()
        {
            return _moduleBase;
        }

        /// <summary>
        /// Returns None once _moduleBase is null, which is the case after disposal.
        /// </summary>
        public DetailModuleType GetDetailModuleType()
        {
            return _moduleBase?.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType ?? DetailModuleType.None;
        }

        public void ChangeSkin()
        {
            _moduleLabel?.ChangeSkin();
        }
        #endregion

        #region Private Member
        /// <summary>
        /// Maps the module state to the indicators. Each case removes what does not belong and adds
        /// what does; a state with no case changes nothing. Only Stop, Idle, Boot_Crash, Stop_Error
        /// and Crash refresh the module picture through ChangeImageNotify. The other cases leave
        /// the picture as it was, and every indicator they neither add nor remove stays as it is.
        /// </summary>
        private void ChangeImageModeNotify()
        {
            switch (_moduleBase.FieldBus.HardwareConfiguration.ModuleState)
            {
                // Stop keeps the existing lights, which ChangeImageNotify has just passed through
                // TransparentImage. The state icon comes from the compile result: a warning for an
                // incompatible build, an error for any other failure, and no icon on success.
                case ModuleState.Stop:
                    ChangeImageNotify();
                    if (!_moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        // The warning icon appears only when ErrorInfo1 is a CompileFailedState
                        // equal to Incompatible; any other type, including null, gives the error
                        // icon.
                        if (_moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState compileFailedState && compileFailedState == CompileFailedState.Incompatible)
                        {
                            AddStateIcon(Resources.warning_32x32, _moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorMessage);
                        }
                        else
                        {
                            AddStateIcon(Resources.error_32x32, _moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorMessage);
                        }
                    }
                    else
                    {
                        RemoveStateIcon();
                    }
                    break;
                // Idle and Boot_Crash clear all four lights and the icon, then show the same
                // compile-result icon as Stop.
                case ModuleState.Idle:
                case ModuleState.Boot_Crash:
                    ChangeImageNotify();
                    RemovePowerLight();
                    RemoveRunLight();
                    RemoveErrorLight();
                    RemoveBusFaultLight();
                    RemoveStateIcon();
                    if (!_moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (_moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState compileFailedState1 && compileFailedState1 == CompileFailedState.Incompatible)
                        {
                            AddStateIcon(Resources.warning_32x32, _moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorMessage);
                        }
                        else
                        {
                            AddStateIcon(Resources.error_32x32, _moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorMessage);
                        }
                    }
                    else
                    {
                        RemoveStateIcon();
                    }
                    break;
                // ChangeImageNotify runs first, so the error light added afterwards is a fresh
                // bitmap that has not been through TransparentImage. The bus-fault light, which is
                // left in place, has been. MachinePDPMaster modules get no error light here.
                case ModuleState.Stop_Error:
                    ChangeImageNotify();
                    RemoveRunLight();
                    RemoveStateIcon();
                    if (_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.MachinePDPMaster)
                    {
                        AddErrorLight(Resources.ah_red_16x16);
                    }
                    break;
                // The bus-fault light is not removed in this state. The icon's message is the
                // display name of Crash.
                case ModuleState.Crash:
                    ChangeImageNotify();
                    RemovePowerLight();
                    RemoveRunLight();
                    RemoveErrorLight();
                    AddStateIcon(Resources.error_32x32, ModuleState.Crash.GetDisplayName());
                    break;
                // From here on, the cases show the run, error and bus-fault lights according to
                // the state name: Reserved adds the bus-fault light, Peripheral_Error adds the
                // error light, and Run adds the run light.
                case ModuleState.Reserved:
                    RemoveRunLight();
                    RemoveErrorLight();
                    RemoveStateIcon();
                    AddBusFaultLight(Resources.ah_red_16x16);
                    break;
                case ModuleState.Peripheral_Error:
                    RemoveRunLight();
                    RemoveBusFaultLight();
                    AddErrorLight(Resources.ah_red_16x16);
                    // Only this variant and Peripheral_Error_2 add a warning icon. AddStateIcon
                    // removes any earlier icon first.
                    AddStateIcon(Resources.warning_32x32);
                    break;
                case ModuleState.Peripheral_Error_1:
                    RemoveRunLight();
                    RemoveBusFaultLight();
                    RemoveStateIcon();
                    AddErrorLight(Resources.ah_red_16x16);
                    break;
                case ModuleState.Reserved_Peripheral_Error_1:
                    RemoveRunLight();
                    RemoveStateIcon();
                    AddErrorLight(Resources.ah_red_16x16);
                    AddBusFaultLight(Resources.ah_red_16x16);
                    break;
                case ModuleState.Run:
                    RemoveErrorLight();
                    RemoveBusFaultLight();
                    RemoveStateIcon();
                    AddRunLight(Resources.ah_green_16x16);
                    break;
                case ModuleState.Reserved_Run:
                    RemoveErrorLight();
                    RemoveStateIcon();
                    AddRunLight(Resources.ah_green_16x16);
                    AddBusFaultLight(Resources.ah_red_16x16);
                    break;
                case ModuleState.Peripheral_Error_2:
                    RemoveBusFaultLight();
                    AddRunLight(Resources.ah_green_16x16);
                    AddErrorLight(Resources.ah_red_16x16);
                    AddStateIcon(Resources.warning_32x32);
                    break;
                case ModuleState.Peripheral_Error_2_1:
                    RemoveBusFaultLight();
                    RemoveStateIcon();
                    AddRunLight(Resources.ah_green_16x16);
                    AddErrorLight(Resources.ah_red_16x16);
                    break;
                case ModuleState.Reserved_Peripheral_Error_2:
                    RemoveStateIcon();
                    AddRunLight(Resources.ah_green_16x16);
                    AddErrorLight(Resources.ah_red_16x16);
                    AddBusFaultLight(Resources.ah_red_16x16);
                    break;
                // Power_Off only adds the power light; run, error and bus-fault lights from the
                // previous state remain.
                case ModuleState.Power_Off:
                    RemoveStateIcon();
                    AddPowerLight(Resources.ah_green_16x16);
                    break;
            }
        }

        /// <summary>
        /// Reloads the module picture from AppearanceImage, then passes each existing light's own
        /// bitmap back through TransparentImage. In Stop and Stop_Error every light gets
        /// TRANSPARENT_IMAGE. In other states the error light gets 0f and the rest get
        /// TRANSPARENT_IMAGE. The power light and the state icon are never touched.
        /// </summary>
        private void ChangeImageNotify()
        {
            _moduleDiagramImage.Image = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.Image;
            if (_moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Stop || _moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Stop_Error)
            {
                if (_moduleErrorLight != null)
                    _moduleErrorLight.Image = (_moduleErrorLight.Image as Bitmap).TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);

                if (_moduleRunLight != null)
                    _moduleRunLight.Image = (_moduleRunLight.Image as Bitmap).TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);

                if (_moduleBusFaultLight != null)
                    _moduleBusFaultLight.Image = (_moduleBusFaultLight.Image as Bitmap).TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);
            }
            else
            {
                if (_moduleErrorLight != null)
                    _moduleErrorLight.Image = (_moduleErrorLight.Image as Bitmap).TransparentImage(0f);

                if (_moduleRunLight != null)
                    _moduleRunLight.Image = (_moduleRunLight.Image as Bitmap).TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);

                if (_moduleBusFaultLight != null)
                    _moduleBusFaultLight.Image = (_moduleBusFaultLight.Image as Bitmap).TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);
            }
        }

        /// <summary>
        /// Pins the module picture at the origin; every light and icon offset is measured from this
        /// point.
        /// </summary>
        private void AddToContainer(DiagramImage_Module shapeImage)
        {
            shapeImage.X = 0;
            shapeImage.Y = 0;
            Items.Add(shapeImage);
        }

        /// <summary>
        /// Places a port at the given coordinates inside the container and adds it to Items.
        /// </summary>
        private void AddToContainer(DiagramShape_Port shape, float x, float y)
        {
            shape.X = x;
            shape.Y = y;
            Items.Add(shape);
        }

        /// <summary>
        /// Each Remove method is null-safe and clears its field, so a later Add starts fresh and
        /// GetOnlineItem sees the item as absent.
        /// </summary>
        private void RemoveLabel()
        {
            if (_moduleLabel != null)
            {
                Items.Remove(_moduleLabel);
                _moduleLabel = null;
            }
        }

        private void RemoveStateIcon()
        {
            if (_moduleStateIcon != null)
            {
                Items.Remove(_moduleStateIcon);
                _moduleStateIcon = null;
            }
        }

        private void RemoveDisableIcon()
        {
            if (_moduleDisableIcon != null)
            {
                Items.Remove(_moduleDisableIcon);
                _moduleDisableIcon = null;
            }
        }

        private void RemovePowerLight()
        {
            if (_modulePowerLight != null)
            {
                Items.Remove(_modulePowerLight);
                _modulePowerLight = null;
            }
        }

        private void RemoveErrorLight()
        {
            if (_moduleErrorLight != null)
            {
                Items.Remove(_moduleErrorLight);
                _moduleErrorLight = null;
            }
        }

        private void RemoveRunLight()
        {
            if (_moduleRunLight != null)
            {
                Items.Remove(_moduleRunLight);
                _moduleRunLight = null;
            }
        }

        private void RemoveBusFaultLight()
        {
            if (_moduleBusFaultLight != null)
            {
                Items.Remove(_moduleBusFaultLight);
                _moduleBusFaultLight = null;
            }
        }

        /// <summary>
        /// Shared setup for both constructors. The container can be moved and selected as a whole
        /// by dragging any point, and its children can be selected but not moved. It cannot be
        /// edited, resized or deleted, items cannot be added by hand, and connectors cannot attach.
        /// Clipping is off so the label above the top edge stays visible.
        /// </summary>
        private void Initial()
        {
            Height = AppearanceDefine.MODULE_HEIGHT;
            this.CanResize = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAddItems = false;
            this.CanEdit = false;
            this.CanMove = true;
            this.CanSelect = true;
            this.ItemsCanSelect = true;
            this.ItemsCanMove = false;
            this.Appearance.BorderSize = AppearanceDefine.MODULE_BORDER_SIZE;
            this.CanAttachConnectorEndPoint = false;
            this.CanAttachConnectorBeginPoint = false;
            this.CanDelete = false;
            this.DragMode = ContainerDragMode.ByAnyPoint;
            this.Padding = new Padding(AppearanceDefine.PADDING_SIZE);
            this.ClipItemsToBounds = false;
        }

        /// <summary>
        /// Replaces the ModuleBase taken in the constructor with a fresh lookup using the same ids.
        /// It then subscribes with this instance as the key that the Disposed handler later passes
        /// to Unsubscribe.
        /// </summary>
        private void SubscribeEvent()
        {
            _moduleBase = _nodeOperator.GetModuleBase(RackId, ModuleId);


            _moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Subscribe(this, ChangeImageModeNotify);
            Disposed += DiagramContainer_Module_Ah_Disposed;
        }

        /// <summary>
        /// After this runs, GetModuleBase returns null and GetDetailModuleType returns None.
        /// ChangeImageModeNotify and the light methods that read _moduleBase must not be called,
        /// because they dereference it.
        /// </summary>
        private void DiagramContainer_Module_Ah_Disposed(object sender, EventArgs e)
        {
            _moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Unsubscribe(this);
            _moduleBase = null;
        }


        #endregion

        #region Private Fields

        private readonly NodeInfoShell _nodeInfoShell;

        /// <summary>
        /// Held by reference, so AddLabel sees the flag's current value each time it runs.
        /// </summary>
        private readonly ReferenceBool _showInfomation;
        /// <summary>
        /// Lights, icon and label are null whenever they are not shown; only their Add and Remove
        /// methods change them.
        /// </summary>
        private DiagramImage_Module _moduleDiagramImage;
        private DiagramShape_Label _moduleLabel;
        private DiagramImage_Light _modulePowerLight;
        private DiagramImage_Light _moduleRunLight;
        private DiagramImage_Light _moduleErrorLight;
        private DiagramImage_Light _moduleBusFaultLight;
        private DiagramImage_Icon _moduleStateIcon;
        private DiagramImage_Light _moduleDisableIcon;

        /// <summary>
        /// Set in the constructor, replaced in SubscribeEvent, and nulled on disposal.
        /// </summary>
        private ModuleBase _moduleBase;
        private NodeOperatorAH _nodeOperator;
        #endregion
    }
}
