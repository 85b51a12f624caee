/*
 * Shows one function card slot inside a function card box diagram. The constructor takes its
 * parent box and the slot it represents. It places itself at the slot position that the module's
 * hardware appearance gives for its physical port id, and fills itself with the slot image. It
 * subscribes to the slot's image-change notification so the shown picture follows the slot's
 * image. It unsubscribes when the container is disposed.
 */
using System;
using System.Drawing;
using Obledex.Diagram.Base.DeviceView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using DevExpress.XtraDiagram;

namespace Obledex.Diagram.AS.DeviceView;

public sealed class DiagramContainer_FunctionCardSlot : DiagramContainer
{
    #region Field

    private static readonly int PADDING_SIZE;

    /// <summary>
    /// Source of both the port id and the image; the container keeps it to redraw after
    /// notifications and to unsubscribe on dispose.
    /// </summary>
    private readonly FunctionCardSlot _functionCardSlot;

    /// <summary>
    /// The picture child whose Image is swapped by TransparentImage and by change notifications.
    /// </summary>
    private DiagramImage_FunctionCardSlot _functionCardSlotDiagramImage;

    #endregion Field

    #region Property

    /// <summary>
    ///     Function Card Physical PortId.
    /// </summary>
    public int? FunctionCardPhysicalPortId { get; }

    /// <summary>
    ///     Function Card Slot Type
    /// </summary>
    public FunctionCardSlotType FunctionCardSlotType { get; set; }

    /// <summary>
    ///     Custom Parent Item
    /// </summary>
    public DiagramContainer_FunctionCardBox CustomParentItem { get; }

    #endregion Property

    #region Constructor

    /// <inheritdoc />
    /// <summary>
    ///     Constructor
    /// </summary>
    public DiagramContainer_FunctionCardSlot(DiagramContainer_FunctionCardBox parent,
        FunctionCardSlot functionCardSlot)
    {
        #region Constructor : Initial

        // Runs first so that the position set from the slot layout afterwards overrides Initial's
        // zero X and Y.
        Initial();

        #endregion Constructor : Initial

        //Parent
        CustomParentItem = parent;

        _functionCardSlot = functionCardSlot;
        // Must be set before the position lookup, which uses this port id to pick the slot's
        // rectangle.
        FunctionCardPhysicalPortId = functionCardSlot.PhysicalPortId;
        FunctionCardSlotType = functionCardSlot.Type;

        //模組圖片
        var moduleImagePosition = GetModuleBase().FieldBus.HardwareConfiguration.AppearanceImage
            .GetFunctionCardSlotImagePosition(FunctionCardPhysicalPortId);

        // CustomParentItem is assigned above because GetModuleBase delegates to the parent box to
        // reach the module.
        X = moduleImagePosition.X;
        Y = moduleImagePosition.Y;
        Width = moduleImagePosition.Width;
        Height = moduleImagePosition.Height;

        //產生插槽圖
        _functionCardSlotDiagramImage = new DiagramImage_FunctionCardSlot(_functionCardSlot.Image);

        // The image takes the container's size at this point, so it must follow the Width and
        // Height assignments.
        AddToContainer(_functionCardSlotDiagramImage);

        SelectionLayer = UniqueSelectionLayer.NewInstance;

        // Subscribes last, after the image child exists, since a notification writes to that
        // child.
        SubscribeEvent();
    }

    #endregion Constructor

    #region Method

    /// <summary>
    ///     Transparent Image
    /// </summary>
    /// <param name="value">transparent percent (0f ~ 1f)</param>
    public void TransparentImage(float value)
    {
        // Always rebuilt from the slot's current source image, so repeated calls do not stack;
        // unlike the box, a value of 0 is passed through too.
        _functionCardSlotDiagramImage.Image = _functionCardSlot.Image.TransparentImage(value);
    }

    /// <summary>
    ///     Get ModuleBase
    /// </summary>
    public ModuleBase GetModuleBase()
    {
        // Goes through the parent box, which looks the module up by its rack and module ids.
        return CustomParentItem.GetModuleBase();
    }

    #endregion Method

    #region Event

    private void ChangeImageNotify()
    {
        // Shows the slot's current image as is, which drops any transparency applied earlier by
        // TransparentImage.
        _functionCardSlotDiagramImage.Image = _functionCardSlot.Image;
    }

    #endregion Event

    #region Method : AddToContainer

    private void AddToContainer(DiagramImage_FunctionCardSlot shape)
    {
        shape.X = 0;
        shape.Y = 0;
        shape.Width = Width;
        shape.Height = Height;

        Items.Add(shape);
    }

    #endregion Method : AddToContainer

    #region Method : Initial

    private void Initial()
    {
        X = 0;
        Y = 0;
        CanResize = false;
        Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
        Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
        CanAddItems = false;
        CanEdit = false;
        CanMove = true;
        CanSelect = true;
        ItemsCanMove = false;
        ItemsCanSelect = false;
        Appearance.BorderSize = SolsaVel.Define.Appearance.AppearanceDefine.MODULE_BORDER_SIZE;
        CanAttachConnectorEndPoint = false;
        CanAttachConnectorBeginPoint = false;
        CanDelete = false;
        DragMode = DevExpress.Diagram.Core.ContainerDragMode.ByHeader;
        Padding = new System.Windows.Forms.Padding(PADDING_SIZE);
        MinSize = new SizeF(1, 1);
    }

    #endregion Method : Initial

    #region Method : SubscribeEvent

    private void SubscribeEvent()
    {
        // Registers with this container as the key, which is the same key the Disposed handler
        // passes to Unsubscribe.
        _functionCardSlot.ImageChangeNotify.Subscribe(this, ChangeImageNotify);
        Disposed += DiagramContainer_FunctionCardSlot_Disposed;
    }

    private void DiagramContainer_FunctionCardSlot_Disposed(object sender, EventArgs e)
    {
        if (_functionCardSlot.ImageChangeNotify != null)
        {
            // Unsubscribing on dispose removes the slot's callback into this container, so a
            // removed container no longer receives image updates.
            _functionCardSlot.ImageChangeNotify.Unsubscribe(this);
        }
    }

    #endregion Method : SubscribeEvent
}
