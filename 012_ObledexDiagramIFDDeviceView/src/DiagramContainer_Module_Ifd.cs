/*
 * Draws one module of a rack: its hardware picture, a rotated name label, and run/stop and error
 * lights plus a status icon, each placed at positions taken from the module's appearance image
 * data. The constructor looks up the module through the IFD node operator. InitializeComponents
 * subscribes ChangeImageModeNotify to the module's image-mode notification and builds the initial
 * picture, label and status. Each notification re-reads ModuleState and swaps the lights and icon.
 * Every Add method first removes the item it replaces, so at most one of each kind is present at a
 * time.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.IFD.DeviceView.Properties;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;

namespace Obledex.Diagram.IFD.DeviceView
{
    internal sealed class DiagramContainer_Module_Ifd : DiagramContainer, ISkinChangeable
    {
        private readonly NodeInfoShell _nodeInfoShell;

        private readonly ModuleBase _moduleBase;

        private readonly ReferenceBool _showInfomation;

        private DiagramImage_Module _moduleDiagramImage;

        private DiagramShape_Label _moduleLabel;

        private DiagramImage_Light _moduleRunLight;

        private DiagramImage_Light _moduleErrorLight;

        private DiagramImage_Light _moduleModeIcon;

        public DiagramContainer_Module_Ifd(DiagramItem parent, NodeInfoShell nodeInfoShell, Guid nodeId, Guid rackId, Guid moduleId, ReferenceBool showInfomation)
        {
            // The owning module-area container is kept here as the parent item.
            CustomParentItem = parent;

            _nodeInfoShell = nodeInfoShell;
            NodeId = nodeId;
            RackId = rackId;
            ModuleId = moduleId;
            _showInfomation = showInfomation;

            NodeOperatorIFD nodeOperator = nodeInfoShell.GetNodeOperatorIFD();

            // Fetched once; all later lookups of images, positions and state go through this
            // module's hardware configuration.
            _moduleBase = nodeOperator.GetModuleBase(rackId, moduleId);

            InitializeComponents();
        }

        public DiagramItem CustomParentItem { get; }

        public Guid NodeId { get; }
        public Guid RackId { get; }
        public Guid ModuleId { get; }

        /// <summary>
        /// Does nothing while information is hidden, and replaces any existing label. The label
        /// sits a quarter of the module width in and 30 units above the top, rotated 45 degrees, in
        /// the space the module area reserves above the row.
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

            _moduleLabel = new DiagramShape_Label
            {
                Height = 1,
                Width = 50,
                X = Width / 4,
                Y = -30,
                Content = labelName,
                Appearance =
                {
                    Font = new Font("Tahoma", 5),
                },
                Angle = 45,
            };

            _moduleLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

            if (!Items.Any(x => x == _moduleLabel))
            {
                Items.Add(_moduleLabel);
            }
        }

        /// <summary>
        /// The old light is always removed first. A position of (0, 0) means the module has no
        /// run/stop light, so nothing is drawn. A light is then drawn only for the main module, so
        /// any other module ends up without one.
        /// </summary>
        public void AddRunStopLight(Bitmap bitmap)
        {
            if (_moduleRunLight != null)
            {
                Items.Remove(_moduleRunLight);
                _moduleRunLight = null;
            }

            RectangleF rectF = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetRunStopLight();

            if (rectF.X == 0 && rectF.Y == 0)
            {
                return;
            }

            if (_moduleBase.IsMainModule)
            {
                _moduleRunLight = new DiagramImage_Light(bitmap, 5)
                {
                    X = rectF.X,
                    Y = rectF.Y,
                };

                Items.Add(_moduleRunLight);
            }
        }

        public void AddErrorLight(Bitmap bitmap)
        {
            // Changes the passed bitmap in place before it is used.
            bitmap.MakeTransparent();

            if (_moduleErrorLight != null)
            {
                Items.Remove(_moduleErrorLight);
                _moduleErrorLight = null;
            }

            RectangleF rectF = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetErrorLight();

            // As with the run/stop light, a (0, 0) position means no error light is shown. Any
            // previous light has already been removed at this point.
            if (rectF.X == 0 && rectF.Y == 0)
            {
                return;
            }

            _moduleErrorLight = new DiagramImage_Light(bitmap, 5)
            {
                X = rectF.X,
                Y = rectF.Y,
            };

            Items.Add(_moduleErrorLight);
        }

        /// <summary>
        /// Always clears the old icon first. A new icon is placed only on modules that are not the
        /// main module, at the error-icon position, with no (0, 0) check.
        /// </summary>
        public void AddErrorIcon(Bitmap bitmap)
        {
            RemoveErrorIcon();
            bitmap.MakeTransparent();

            if (!_moduleBase.IsMainModule)
            {
                _moduleModeIcon = new DiagramImage_Light(bitmap, 10)
                {
                    X = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetErrorIcon().X,
                    Y = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetErrorIcon().Y,
                };

                Items.Add(_moduleModeIcon);
            }
        }

        public ModuleBase GetModuleBase()
        {
            return _moduleBase;
        }

        /// <summary>
        /// Only the label reacts to a skin change; the images are left as they are.
        /// </summary>
        public void ChangeSkin()
        {
            _moduleLabel?.ChangeSkin();
        }

        /// <summary>
        /// The error light is first reset to gray, so states that do not set it again (None, Error,
        /// Break, ModuleRemove) keep gray. For example, RunNormal goes gray, then green, and loses
        /// its icon. Unknown and Stop then remove the light entirely. The run/stop light changes
        /// only in the cases that call AddRunStopLight and otherwise keeps its previous image.
        /// </summary>
        private void ChangeImageModeNotify()
        {
            AddErrorLight(Properties.Resources.gray_8x8);

            switch (_moduleBase.FieldBus.HardwareConfiguration.ModuleState)
            {
                case ModuleState.None:
                    ChangeImageNotify();
                    AddRunStopLight(Properties.Resources.gray_8x8);
                    RemoveErrorIcon();
                    break;
                case ModuleState.RunNormal:
                    RemoveErrorIcon();
                    AddErrorLight(Properties.Resources.green_8x8);
                    break;
                case ModuleState.ModuleAbnormal:
                    AddErrorLight(Properties.Resources.red_8x8);
                    AddErrorIcon(Properties.Resources.warning_16x16);
                    break;
                case ModuleState.SettingFail:
                    RemoveErrorIcon();
                    AddErrorLight(Properties.Resources.red_8x8);
                    break;
                case ModuleState.Error:
                    ChangeImageNotify();
                    AddErrorIcon(Properties.Resources.error_16x16);
                    break;
                case ModuleState.Break:
                    ChangeImageNotify();
                    AddErrorIcon(Properties.Resources.error_16x16);
                    break;
                case ModuleState.Unknown:
                    RemoveErrorLight();
                    AddRunStopLight(Properties.Resources.green_8x8);
                    break;
                case ModuleState.Stop:
                    RemoveErrorLight();
                    AddRunStopLight(Properties.Resources.gray_8x8);
                    break;
                case ModuleState.Warning:
                    AddRunStopLight(Properties.Resources.green_8x8);
                    AddErrorLight(Properties.Resources.red_8x8);
                    break;
                case ModuleState.ModuleLose:
                    AddRunStopLight(Properties.Resources.gray_8x8);
                    AddErrorLight(Properties.Resources.red_8x8);
                    break;
                case ModuleState.ModuleRemove:
                    ChangeImageNotify();
                    break;
            }
        }

        /// <summary>
        /// Reloads the module picture from the appearance image. It then passes the current error
        /// light (the gray one set just before in ChangeImageModeNotify) through TransparentImage:
        /// with TRANSPARENT_IMAGE for ModuleRemove and Error, and with 0 for every other state,
        /// including Break. It does nothing to the light when none exists.
        /// </summary>
        private void ChangeImageNotify()
        {
            _moduleDiagramImage.Image = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.Image;

            if (_moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ModuleRemove ||
                    _moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Error)
            {
                if (_moduleErrorLight != null)
                {
                    _moduleErrorLight.Image = (_moduleErrorLight.Image as Bitmap).TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);
                }
            }
            else if (_moduleErrorLight != null)
            {
                _moduleErrorLight.Image = (_moduleErrorLight.Image as Bitmap).TransparentImage(0);
            }
        }

        /// <summary>
        /// The module picture always sits at the container's origin.
        /// </summary>
        private void AddToContainer(DiagramImage_Module shapeImage)
        {
            int image_X = 0;

            shapeImage.X = image_X;
            shapeImage.Y = 0;

            Items.Add(shapeImage);
        }

        private void AddToContainer(DiagramShape_Port shape, float x, float y)
        {
            shape.X = x;
            shape.Y = y;

            Items.Add(shape);
        }

        /// <summary>
        /// Clears the field as well, so AddLabel and ChangeSkin see that no label is present.
        /// </summary>
        private void RemoveLabel()
        {
            if (_moduleLabel != null)
            {
                Items.Remove(_moduleLabel);
                _moduleLabel = null;
            }
        }

        /// <summary>
        /// Null-safe; clearing the field lets AddErrorIcon call this unconditionally.
        /// </summary>
        private void RemoveErrorIcon()
        {
            if (_moduleModeIcon != null)
            {
                Items.Remove(_moduleModeIcon);
                _moduleModeIcon = null;
            }
        }

        /// <summary>
        /// Used by the Unknown and Stop states to remove the gray light that was just added.
        /// </summary>
        private void RemoveErrorLight()
        {
            if (_moduleErrorLight != null)
            {
                Items.Remove(_moduleErrorLight);
                _moduleErrorLight = null;
            }
        }

        /// <summary>
        /// The picture must exist before ChangeImageModeNotify runs, because ChangeImageNotify
        /// writes to its Image. Width is the picture width plus the padding on both sides.
        /// </summary>
        private void InitializeComponents()
        {
            // After this, every image-mode notification from the hardware configuration re-runs
            // the status update on this container.
            _moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Subscribe(this, ChangeImageModeNotify);

            _moduleDiagramImage = new DiagramImage_Module(_moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.Image)
            {
                Height = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetModuleDiagramImage().Height,
                Width = _moduleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetModuleDiagramImage().Width,
            };

            Width = _moduleDiagramImage.Width + (2 * AppearanceDefine.PADDING_SIZE);
            Height = AppearanceDefine.MODULE_HEIGHT;

            AddToContainer(_moduleDiagramImage);
            AddLabel(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name);
            ChangeImageModeNotify();

            // Each module gets a selection layer of its own.
            SelectionLayer = UniqueSelectionLayer.NewInstance;

            Height = AppearanceDefine.MODULE_HEIGHT;
            CanResize = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            // The module can be dragged and selected as a whole, while its picture, label and
            // lights cannot be moved on their own.
            CanMove = true;
            CanSelect = true;
            ItemsCanSelect = true;
            ItemsCanMove = false;
            Appearance.BorderSize = AppearanceDefine.MODULE_BORDER_SIZE;

            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;

            CanDelete = false;

            // Allows a drag to start from any point on the module, not only from its border.
            DragMode = DevExpress.Diagram.Core.ContainerDragMode.ByAnyPoint;

            Padding = new System.Windows.Forms.Padding(AppearanceDefine.PADDING_SIZE);

            ClipItemsToBounds = false;
        }
    }
}
