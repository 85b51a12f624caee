/*
 * Draws one EtherNet/IP module as a fixed, non-editable diagram container. The container holds the
 * module image, a port area and up to four indicator lights, plus a slanted name label for the
 * Scanner role. The constructor reads the module's light support and creates the lights and the
 * blink timers. It then adds the image, label and port area and lays them out through Redraw.
 * Later property changes on the module's EtherNetIp object drive the label text, add or remove the
 * lights, recolor them, and start 500 ms timers whose ticks toggle the flashing lights. Dispose
 * unsubscribes from those changes and stops the timers.
 */
using FontStyle = System.Drawing.FontStyle;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using MoreLinq;
using EipModule = SolsaVel.Network.EtherNetIP.Structure.EtherNetIP;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramContainer_Module : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// Part of the fixed container height set in Initial.
        /// </summary>
        public static readonly int LOGIC_PORT_AREA_HEIGHT = 15;

        /// <summary>
        /// Total height shared by the slanted label and the image: the image gets HEIGHT minus
        /// TEXT_HEIGHT_AFTER_ROUTE, about 80 - 24.75 = 55.25.
        /// </summary>
        private static readonly int HEIGHT = 80;
        private static readonly int WIDTH = 270;
        /// <summary>
        /// Label text width before rotation; it feeds TEXT_HEIGHT_AFTER_ROUTE and the label's width
        /// of 35 + 30 = 65.
        /// </summary>
        private static readonly int TEXT_WIDTH = 35;
        private readonly DiagramImage_Module _moduleDiagramImage;

        /// <summary>
        /// Vertical extent of TEXT_WIDTH when it is rotated 45 degrees: sqrt(35² / 2) = 35 / √2 ≈
        /// 24.75. It reserves room above the image for the slanted label.
        /// </summary>
        private readonly float TEXT_HEIGHT_AFTER_ROUTE;

        //宣告當下Group類型
        private readonly DiagramContainer_NodeGroup.NodeGroupRole _groupRole;

        //模塊是否支援燈號
        private readonly bool _isSupportLight_Run;

        private readonly bool _isSupportLight_Error;

        private readonly bool _isSupportLight_Ms;

        private readonly bool _isSupportLight_Ns;

        //模塊燈號
        private readonly DiagramShape_Light _diagramShape_Light_Run;

        private readonly DiagramShape_Light _diagramShape_Light_Error;

        private readonly DiagramShape_Light _diagramShape_Light_Ms;

        private readonly DiagramShape_Light _diagramShape_Light_Ns;

        //模塊名稱
        private DiagramShape_Label _moduleLabel;

        //模塊埠
        private DiagramContainer_LogicPortArea _logicPortArea;

        /// <summary>
        /// These timers are not readonly because InitTimer assigns them through ref. Each stays
        /// null when its light is not supported.
        /// </summary>
        private DispatcherTimer _nsLightTimer;

        private DispatcherTimer _msLightTimer;

        internal DiagramContainer_Module(Guid nodeId, ModuleBase moduleBase,
            DiagramContainer_NodeGroup.NodeGroupRole groupRole)
        {
            // Runs first so the size, padding and locks are in place before items are added and
            // AddToContainer recomputes Width.
            Initial();
            // ModuleBase, ModuleId and NodeId must be set before CreateLogicalPortArea, which
            // passes them on.
            ModuleBase = moduleBase;
            ModuleId = moduleBase.Id;
            NodeId = nodeId;
            // Computed before imageHeight, which depends on it.
            TEXT_HEIGHT_AFTER_ROUTE = (float)Math.Sqrt(Math.Pow(TEXT_WIDTH, 2) / 2);

            //Image
            var imageHeight = HEIGHT - TEXT_HEIGHT_AFTER_ROUTE;
            // Falls back to a bundled image when the module has none. Either way the width is
            // scaled to keep the aspect ratio, for example a 30 × 60 image becomes 30 × 55.25 / 60
            // ≈ 27.6 wide.
            if (ModuleBase.FieldBus.EtherNetIp.Image == null)
            {
                var image = Properties.Resources.unknown_30x65;
                _moduleDiagramImage = new DiagramImage_Module(image)
                {
                    Height = imageHeight, Width = image.Width * imageHeight / image.Height
                };
            }
            else
            {
                _moduleDiagramImage = new DiagramImage_Module(ModuleBase.FieldBus.EtherNetIp.Image)
                {
                    Height = imageHeight,
                    Width = ModuleBase.FieldBus.EtherNetIp.Image.Width * imageHeight /
                            ModuleBase.FieldBus.EtherNetIp.Image.Height
                };
            }

            //Labels
            (bool isRunLight, bool isErrorLight, bool isMsLight, bool isNsLight) =
                ModuleBase.FieldBus.EtherNetIp.GetSupportLight();
            _isSupportLight_Run = isRunLight;
            _isSupportLight_Error = isErrorLight;
            _isSupportLight_Ms = isMsLight;
            _isSupportLight_Ns = isNsLight;

            //Light
            if (_isSupportLight_Run)
                _diagramShape_Light_Run = new DiagramShape_Light("R");
            if (_isSupportLight_Error)
                _diagramShape_Light_Error = new DiagramShape_Light("E");

            if (_isSupportLight_Ms)
            {
                _diagramShape_Light_Ms = new DiagramShape_Light("MS");
                // Only the MS and NS lights blink, so only they get timers.
                InitTimer(ref _msLightTimer, Dt_MsLightTick);
            }

            if (_isSupportLight_Ns)
            {
                _diagramShape_Light_Ns = new DiagramShape_Light("NS");
                InitTimer(ref _nsLightTimer, Dt_NsLightTick);
            }

            // Adding the image also shrinks Width to fit it, because at this point the image is
            // the only item.
            AddToContainer(_moduleDiagramImage);
            // Must be set before AddLabel, CreateLogicalPortArea and Alignment, which all branch
            // on or pass the role.
            _groupRole = groupRole;
            //Adapter 不需要Line Label
            if (_groupRole == DiagramContainer_NodeGroup.NodeGroupRole.Scanner)
                AddLabel();

            // The port area starts at the image's width. Alignment widens the container if the
            // port area ends up wider.
            CreateLogicalPortArea(_moduleDiagramImage.Width);
            Redraw();

            // Subscribed only after layout is complete. Dispose removes this handler.
            ModuleBase.FieldBus.EtherNetIp.PropertyChanged += EtherNetIp_PropertyChanged;
            SelectionLayer = UniqueSelectionLayer.NewInstance;
        }

        public Guid NodeId { get; }

        public Guid ModuleId { get; }

        public ModuleBase ModuleBase { get; }

        public void Redraw()
        {
            Alignment();
        }

        public void ChangeOpacity(float percent)
        {
            // Fades the image and port area by the given percent. The label and lights are
            // recolored separately below.
            _moduleDiagramImage?.OpacityAdjust(percent);

            _logicPortArea.ChangeOpacity(percent);
            // Exact float match on the transparent level. With that level, the label and every
            // light become black with alpha TRANSPARENT_IMAGE × 255; for example, 0.3 gives alpha
            // 76.
            if (percent == AppearanceDefine.TRANSPARENT_IMAGE)
            {
                if (_moduleLabel != null)
                    _moduleLabel.Appearance.ForeColor = Color.FromArgb((int)(AppearanceDefine.TRANSPARENT_IMAGE * 255), Color.Black);
                if (_isSupportLight_Run)
                    _diagramShape_Light_Run.Appearance.BackColor =
                        Color.FromArgb((int)(AppearanceDefine.TRANSPARENT_IMAGE * 255), Color.Black);
                if (_isSupportLight_Error)
                    _diagramShape_Light_Error.Appearance.BackColor =
                        Color.FromArgb((int)(AppearanceDefine.TRANSPARENT_IMAGE * 255), Color.Black);
                if (_isSupportLight_Ms)
                    _diagramShape_Light_Ms.Appearance.BackColor =
                        Color.FromArgb((int)(AppearanceDefine.TRANSPARENT_IMAGE * 255), Color.Black);
                if (_isSupportLight_Ns)
                    _diagramShape_Light_Ns.Appearance.BackColor =
                        Color.FromArgb((int)(AppearanceDefine.TRANSPARENT_IMAGE * 255), Color.Black);
            }
            else
            {
                // Restores the skin text color and resets every supported light to plain black.
                // Any green or red state color is lost until the next light-state change recolors
                // it.
                if (_moduleLabel != null)
                    _moduleLabel.Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
                if (_isSupportLight_Run)
                    _diagramShape_Light_Run.Appearance.BackColor = Color.Black;
                if (_isSupportLight_Error)
                    _diagramShape_Light_Error.Appearance.BackColor = Color.Black;
                if (_isSupportLight_Ms)
                    _diagramShape_Light_Ms.Appearance.BackColor = Color.Black;
                if (_isSupportLight_Ns)
                    _diagramShape_Light_Ns.Appearance.BackColor = Color.Black;
            }
        }

        public void ChangeSkin()
        {
            // Forwards the skin change to the child items only; the container's own appearance is
            // not touched.
            foreach (ISkinChangeable item in Items.OfType<ISkinChangeable>()) item.ChangeSkin();
        }

        //解除註冊
        protected override void Dispose(bool disposing)
        {
            // The timers are stopped only inside this guard. Unsubscribing keeps the model object
            // from calling back into a disposed container.
            if (ModuleBase != null && ModuleBase.FieldBus.EtherNetIp != null)
            {
                ModuleBase.FieldBus.EtherNetIp.PropertyChanged -= EtherNetIp_PropertyChanged;
                if (_isSupportLight_Ms && _msLightTimer != null && _msLightTimer.IsEnabled)
                    _msLightTimer.Stop();
                if (_isSupportLight_Ns && _nsLightTimer != null && _nsLightTimer.IsEnabled)
                    _nsLightTimer.Stop();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The membership checks make repeated non-None ModuleState changes harmless: each light is
        /// added at most once.
        /// </summary>
        private void AddAllLight()
        {
            if (_isSupportLight_Run && !Items.Any(x => x == _diagramShape_Light_Run))
                Items.Add(_diagramShape_Light_Run);
            if (_isSupportLight_Error && !Items.Any(x => x == _diagramShape_Light_Error))
                Items.Add(_diagramShape_Light_Error);
            if (_isSupportLight_Ms && !Items.Any(x => x == _diagramShape_Light_Ms))
                Items.Add(_diagramShape_Light_Ms);
            if (_isSupportLight_Ns && !Items.Any(x => x == _diagramShape_Light_Ns))
                Items.Add(_diagramShape_Light_Ns);
        }

        /// <summary>
        /// Positions the port area, image, label and lights for the current role and may widen the
        /// container to fit the port area.
        /// </summary>
        private void Alignment()
        {
            //僅在塞入有燈號的Item時調用
            void LightPostition(float offsetX)
            {
                // Stacks the lights in one column at offsetX, the first at image Y + 2 and each
                // next one MODULE_LIGHT_DISTANCE (d) lower. With all four lights the offsets are
                // +2, d+2, 2d+2 and 3d+2. The all-four case must be tested first because it also
                // satisfies the three-light test. A combination not listed, such as Run, Error and
                // MS without NS, leaves the unmatched lights where they were.
                if (_isSupportLight_Run && _isSupportLight_Error && _isSupportLight_Ms && _isSupportLight_Ns)
                {
                    _diagramShape_Light_Run.X = offsetX;
                    _diagramShape_Light_Run.Y = _moduleDiagramImage.Y + 2;
                    _diagramShape_Light_Error.X = offsetX;
                    _diagramShape_Light_Error.Y = _moduleDiagramImage.Y + DiagramParameters.MODULE_LIGHT_DISTANCE + 2;
                    _diagramShape_Light_Ms.X = offsetX;
                    _diagramShape_Light_Ms.Y =
                        _moduleDiagramImage.Y + DiagramParameters.MODULE_LIGHT_DISTANCE * 2 + 2;
                    _diagramShape_Light_Ns.X = offsetX;
                    _diagramShape_Light_Ns.Y =
                        _moduleDiagramImage.Y + DiagramParameters.MODULE_LIGHT_DISTANCE * 3 + 2;
                }
                else if (_isSupportLight_Run && _isSupportLight_Ms && _isSupportLight_Ns)
                {
                    _diagramShape_Light_Run.X = offsetX;
                    _diagramShape_Light_Run.Y = _moduleDiagramImage.Y + 2;
                    _diagramShape_Light_Ms.X = offsetX;
                    _diagramShape_Light_Ms.Y = _moduleDiagramImage.Y + DiagramParameters.MODULE_LIGHT_DISTANCE + 2;
                    _diagramShape_Light_Ns.X = offsetX;
                    _diagramShape_Light_Ns.Y =
                        _moduleDiagramImage.Y + DiagramParameters.MODULE_LIGHT_DISTANCE * 2 + 2;
                }
                else if (_isSupportLight_Ms && _isSupportLight_Ns)
                {
                    _diagramShape_Light_Ms.X = offsetX;
                    _diagramShape_Light_Ms.Y = _moduleDiagramImage.Y + 2;
                    _diagramShape_Light_Ns.X = offsetX;
                    _diagramShape_Light_Ns.Y = _moduleDiagramImage.Y + DiagramParameters.MODULE_LIGHT_DISTANCE + 2;
                }
                else if (_isSupportLight_Run && _isSupportLight_Error)
                {
                    _diagramShape_Light_Run.X = offsetX;
                    _diagramShape_Light_Run.Y = _moduleDiagramImage.Y + 2;
                    _diagramShape_Light_Error.X = offsetX;
                    _diagramShape_Light_Error.Y = _moduleDiagramImage.Y + DiagramParameters.MODULE_LIGHT_DISTANCE + 2;
                }
            }

            //Adapter置中
            float lightOffset;
            // In the Adapter layout the port area sits on top and the image below it. AddLabel is
            // only called for Scanner, so _moduleLabel is null here and the label branch is
            // skipped.
            if (_groupRole == DiagramContainer_NodeGroup.NodeGroupRole.Adapter)
            {
                _logicPortArea.Position = new PointFloat(0, 0);
                // Centers the image under a wider port area. For example, with a port area of 200,
                // padding of 5 and image of 40: Width = 210 and X = (210 - 40) / 2 - 5 = 80.
                if (_logicPortArea.Width > _moduleDiagramImage.Width)
                {
                    Width = _logicPortArea.Width + DiagramParameters.PADDING_SIZE * 2;
                    _moduleDiagramImage.X = (Width - _moduleDiagramImage.Width) / 2 - DiagramParameters.PADDING_SIZE;
                }

                _moduleDiagramImage.Y = _logicPortArea.Height + DiagramParameters.PADDING_SIZE;
                // PADDING_SIZE is an int (it feeds the Padding constructor), so this is integer
                // division; a padding of 5 gives 2.
                lightOffset = DiagramParameters.PADDING_SIZE / 2;
                if (_moduleLabel != null)
                {
                    _moduleLabel.Y = _moduleDiagramImage.Y + _moduleDiagramImage.Height +
                                     DiagramParameters.PADDING_SIZE * 2;
                    lightOffset = Width / 2 - TEXT_HEIGHT_AFTER_ROUTE / 2;
                    _moduleLabel.X = lightOffset;
                }

                LightPostition(lightOffset);
            }
            else
            {
                //Main至左下
                if (_moduleLabel != null)
                {
                    // The label sits slightly above the container and is rotated 45 degrees,
                    // centered on the image's midpoint. ClipItemsToBounds is false, so the part of
                    // the label above the container is not cut off.
                    _moduleLabel.Y = -8;
                    _moduleLabel.X = _moduleDiagramImage.Width / 2 - TEXT_HEIGHT_AFTER_ROUTE / 2;
                    _moduleLabel.Angle = 45;
                }

                // Scanner leaves the full TEXT_HEIGHT_AFTER_ROUTE above the image for its label.
                // Other roles start the image one padding higher.
                if (_groupRole == DiagramContainer_NodeGroup.NodeGroupRole.Scanner)
                    _moduleDiagramImage.Y = TEXT_HEIGHT_AFTER_ROUTE;
                else
                    _moduleDiagramImage.Y = TEXT_HEIGHT_AFTER_ROUTE - DiagramParameters.PADDING_SIZE;
                // The port area follows directly below the image, with a half-padding gap.
                _logicPortArea.Position = new PointFloat(0,
                    _moduleDiagramImage.Y + _moduleDiagramImage.Height + DiagramParameters.PADDING_SIZE / 2);

                lightOffset = DiagramParameters.PADDING_SIZE / 2;
                // When the port area is wider, the image is centered and the lights share its left
                // X. Otherwise the lights stay at half the padding.
                if (_logicPortArea.Width > _moduleDiagramImage.Width)
                {
                    Width = _logicPortArea.Width + DiagramParameters.PADDING_SIZE * 2;
                    lightOffset = (Width - _moduleDiagramImage.Width) / 2 - DiagramParameters.PADDING_SIZE;
                    _moduleDiagramImage.X = lightOffset;
                }

                //Move Light
                LightPostition(lightOffset);
            }
        }

        /// <summary>
        /// Fixed size of HEIGHT + LOGIC_PORT_AREA_HEIGHT + 2 × padding. The container is
        /// transparent, cannot be resized, edited, moved, selected or deleted, and takes no
        /// connector endpoints.
        /// </summary>
        private void Initial()
        {
            Padding = new Padding(DiagramParameters.PADDING_SIZE);
            Width = WIDTH;
            Height = HEIGHT + LOGIC_PORT_AREA_HEIGHT + DiagramParameters.PADDING_SIZE * 2;
            CanResize = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = false;
            ItemsCanSelect = false;
            ItemsCanMove = false;
            Appearance.BorderSize = 0;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            CanDelete = false;
            // Lets children placed at negative coordinates, such as the rotated label, draw
            // outside the container.
            ClipItemsToBounds = false;
        }

        private void CreateLogicalPortArea(float width)
        {
            // Requires NodeId, ModuleId and _groupRole to already be set. The port area is built
            // from the module's PortList.
            _logicPortArea = new DiagramContainer_LogicPortArea(NodeId, ModuleId, _groupRole, width,
                ModuleBase.FieldBus.EtherNetIp.PortList);
            Items.Add(_logicPortArea);
        }

        private void AddLabel()
        {
            //Title
            _moduleLabel = new DiagramShape_Label(8, FontStyle.Regular, -1)
            {
                Height = 20, Width = TEXT_WIDTH + 30, X = Width / 4, Y = -10
            };
            _moduleLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            _moduleLabel.Content = ModuleBase.FieldBus.EtherNetIp.UserDefineName;
            _moduleLabel.Angle = 45;
            // Guards against adding the same label twice.
            if (!Items.Any(x => x == _moduleLabel))
                Items.Add(_moduleLabel);
        }

        private void AddToContainer(DiagramImage_Module shape)
        {
            Items.Add(shape);
            // Uses MoreLinq MaxBy, which yields every item sharing the largest X; First picks one
            // of them. Width then spans from that item's right edge plus padding on both sides.
            var rightMostShape = Items.MaxBy(x => x.Position.X).First();
            Width = rightMostShape.X + rightMostShape.Width + 2 * DiagramParameters.PADDING_SIZE;
        }

        private void RemoveLabel()
        {
            // Setting the field to null makes ChangeOpacity, Alignment and the UserDefineName case
            // skip the label.
            if (_moduleLabel != null)
            {
                Items.Remove(_moduleLabel);
                _moduleLabel = null;
            }
        }

        private void RemoveAllLight()
        {
            // Stops the blinking first so no later tick recolors the removed shapes.
            if (_isSupportLight_Ms && _msLightTimer != null && _msLightTimer.IsEnabled)
                _msLightTimer.Stop();

            if (_isSupportLight_Ns && _nsLightTimer != null && _nsLightTimer.IsEnabled)
                _nsLightTimer.Stop();

            // ToList takes a snapshot so Items is not modified while it is being enumerated. The
            // shapes stay in their fields, so AddAllLight re-adds the same instances.
            foreach (DiagramShape_Light item in Items.OfType<DiagramShape_Light>().ToList())
                Items.Remove(item);
        }

        private void EtherNetIp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events can still arrive after disposal if the model raises them. Ignoring them
            // avoids touching disposed shapes.
            if (IsDisposed)
                return;
            switch (e.PropertyName)
            {
                // If the label is missing or disposed, the when guard fails and no other case
                // matches, so nothing happens.
                case nameof(EipModule.UserDefineName)
                    when _moduleLabel != null && !_moduleLabel.IsDisposed:
                    _moduleLabel.Content = ModuleBase.FieldBus.EtherNetIp.UserDefineName;
                    break;
                case nameof(EipModule.ModuleState):
                    // A ModuleState of None hides every light. Any other state shows the supported
                    // ones.
                    if (ModuleBase.FieldBus.EtherNetIp.ModuleState == EipModuleState.None)
                        RemoveAllLight();
                    else
                        AddAllLight();
                    break;
                // Run is green only when On; every other state shows black.
                case nameof(EipModule.RunLightState)
                    when _isSupportLight_Run && _diagramShape_Light_Run != null:
                    _diagramShape_Light_Run.Appearance.BackColor = ModuleBase.FieldBus.EtherNetIp.RunLightState ==
                                                                   RunLedLightState.On
                        ? Color.Green
                        : Color.Black;
                    break;
                case nameof(EipModule.ErrorLightState)
                    when _isSupportLight_Error && _diagramShape_Light_Error != null:
                    _diagramShape_Light_Error.Appearance.BackColor = ModuleBase.FieldBus.EtherNetIp.ErrorLightState ==
                                                                     ErrorLedLightState.On
                        ? Color.Red
                        : Color.Black;
                    break;
                // Stops any running blink first so a pending tick cannot overwrite the steady
                // color set below. A state not listed leaves the color as it was.
                case nameof(EipModule.MsLightState)
                    when _isSupportLight_Ms && _diagramShape_Light_Ms != null && _msLightTimer != null:
                    if (_msLightTimer.IsEnabled)
                        _msLightTimer.Stop();
                    switch (ModuleBase.FieldBus.EtherNetIp.MsLightState)
                    {
                        case MsLedLightState.GreenOn:
                            _diagramShape_Light_Ms.Appearance.BackColor = Color.Green;
                            break;
                        case MsLedLightState.GreenFlashing:
                            // The tick toggles from the current color. For example, if the light
                            // was steadily green and then switches to RedFlashing, the first tick
                            // turns it black (it is not black) and the next turns it red.
                            _msLightTimer.Start();
                            break;
                        case MsLedLightState.RedFlashing:
                            _msLightTimer.Start();
                            break;
                        case MsLedLightState.RedOn:
                            _diagramShape_Light_Ms.Appearance.BackColor = Color.Red;
                            break;
                        case MsLedLightState.Orangeemerald:
                            _diagramShape_Light_Ms.Appearance.BackColor = Color.Black;
                            break;
                    }

                    break;

                // Same stop-then-set pattern as MS. Both online blinking states share one timer,
                // and the tick picks red or green from the current state.
                case nameof(EipModule.NsLightState)
                    when _isSupportLight_Ns && _diagramShape_Light_Ns != null && _nsLightTimer != null:
                    if (_nsLightTimer.IsEnabled)
                        _nsLightTimer.Stop();
                    switch (ModuleBase.FieldBus.EtherNetIp.NsLightState)
                    {
                        // NotPoweredNotIp turns the light black, after stopping any blink.
                        case NsLedLightState.NotPoweredNotIp:
                            _diagramShape_Light_Ns.Appearance.BackColor = Color.Black;
                            break;
                        case NsLedLightState.OnLinePowered:
                            _diagramShape_Light_Ns.Appearance.BackColor = Color.Green;
                            break;
                        case NsLedLightState.OnlineNotConnected:
                        case NsLedLightState.OnlineConnectionTimedOut:
                            _nsLightTimer.Start();
                            break;
                        case NsLedLightState.DuplicatedAddress:
                            _diagramShape_Light_Ns.Appearance.BackColor = Color.Red;
                            break;
                        case NsLedLightState.Orangeemerald:
                            _diagramShape_Light_Ns.Appearance.BackColor = Color.Black;
                            break;
                    }

                    break;
            }
        }

        private void InitTimer(ref DispatcherTimer dispatcherTimer, EventHandler dtTick)
        {
            // Builds a 500 ms timer without starting it. Only a flashing state in the property
            // handler starts it, and one full on/off cycle takes 1 s. The ref writes the new timer
            // straight into the caller's field.
            dispatcherTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 500) };
            dispatcherTimer.Tick += dtTick;
        }

        #region 燈號監控(timer輪詢變色)

        /// <summary>
        /// Re-reads the state on every tick. The comparison uses Color equality, so a color made
        /// with FromArgb, such as the translucent black from ChangeOpacity, does not count as
        /// Black, and the tick sets Black first.
        /// </summary>
        private void Dt_MsLightTick(object sender, object e)
        {
            if (ModuleBase.FieldBus.EtherNetIp.MsLightState == MsLedLightState.RedFlashing)
            {
                if (_diagramShape_Light_Ms.Appearance.BackColor == Color.Black)
                    _diagramShape_Light_Ms.Appearance.BackColor = Color.Red;
                else
                    _diagramShape_Light_Ms.Appearance.BackColor = Color.Black;
            }
            else if (ModuleBase.FieldBus.EtherNetIp.MsLightState == MsLedLightState.GreenFlashing)
            {
                if (_diagramShape_Light_Ms.Appearance.BackColor == Color.Black)
                    _diagramShape_Light_Ms.Appearance.BackColor = Color.Green;
                else
                    _diagramShape_Light_Ms.Appearance.BackColor = Color.Black;
            }
        }

        /// <summary>
        /// Red blinking marks a timed-out connection and green blinking an online but unconnected
        /// one. Any other state leaves the light unchanged on this tick.
        /// </summary>
        private void Dt_NsLightTick(object sender, object e)
        {
            if (ModuleBase.FieldBus.EtherNetIp.NsLightState == NsLedLightState.OnlineConnectionTimedOut)
            {
                if (_diagramShape_Light_Ns.Appearance.BackColor == Color.Black)
                    _diagramShape_Light_Ns.Appearance.BackColor = Color.Red;
                else
                    _diagramShape_Light_Ns.Appearance.BackColor = Color.Black;
            }
            else if (ModuleBase.FieldBus.EtherNetIp.NsLightState == NsLedLightState.OnlineNotConnected)
            {
                if (_diagramShape_Light_Ns.Appearance.BackColor == Color.Black)
                    _diagramShape_Light_Ns.Appearance.BackColor = Color.Green;
                else
                    _diagramShape_Light_Ns.Appearance.BackColor = Color.Black;
            }
        }

        #endregion
    }
}
