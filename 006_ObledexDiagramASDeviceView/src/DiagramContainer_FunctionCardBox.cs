/*
 * Builds the diagram container for a function card box that sits on a module. The constructor
 * positions the container from the module's hardware appearance image and fills it with the box
 * image. It then adds one child slot container per single-slot function card through
 * AddFunctionCardSlot. Module lookup goes through the node operator using RackId and ModuleId, so
 * both ids must be set before any position or module query. TransparentImage swaps the displayed
 * bitmap while the box's own image stays the source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using DevExpress.XtraDiagram;

namespace Obledex.Diagram.AS.DeviceView;

public sealed class DiagramContainer_FunctionCardBox : DiagramContainer
{
    #region Field

    private static readonly int PADDING_SIZE;

    /// <summary>
    /// Obtained from the node shell in the constructor; GetModuleBase depends on it for every
    /// module lookup.
    /// </summary>
    private readonly NodeOperatorAS _nodeOperatorAS;
    private readonly IFunctionCardBox _functionCardBox;

    /// <summary>
    /// The background picture child; it is replaced only through its Image property, so it stays
    /// the first item in Items.
    /// </summary>
    private DiagramImage_FunctionCardBox _functionCardBoxDiagramImage;

    #endregion Field

    #region Property

    /// <summary>
    ///     Function Card Slot Diagram
    /// </summary>
    public List<DiagramContainer_FunctionCardSlot> FunctionCardSlotList { get; set; } =
        new List<DiagramContainer_FunctionCardSlot>();

    /// <summary>
    ///     Node Id
    /// </summary>
    public Guid NodeId { get; }

    /// <summary>
    ///     ModuleBase Id
    /// </summary>
    public Guid ModuleId { get; }

    /// <summary>
    ///     Rack Id
    /// </summary>
    public Guid RackId { get; }

    /// <summary>
    ///     Function CardBox Type
    /// </summary>
    public FunctionCardBoxType FunctionCardBoxType { get; }

    /// <summary>
    ///     Custom Parent Item
    /// </summary>
    public DiagramContainer_Module_As CustomParentItem { get; }

    #endregion Property

    #region Constructor

    /// <inheritdoc />
    /// <summary>
    ///     Constructor
    /// </summary>
    public DiagramContainer_FunctionCardBox(NodeInfoShell nodeInfoShell, DiagramContainer_Module_As parent,
        IFunctionCardBox functionCardBox, Guid nodeId, Guid rackId, Guid moduleId)
    {
        // Must be assigned before the GetModuleBase call further down, which resolves the module
        // through this operator.
        _nodeOperatorAS = nodeInfoShell.GetNodeOperatorAS();

        #region Constructor : Initial

        Initial();

        #endregion Constructor : Initial

        //Parent
        CustomParentItem = parent;

        // The ids are stored before the position lookup, because GetModuleBase keys on RackId and
        // ModuleId.
        _functionCardBox = functionCardBox;
        FunctionCardBoxType = functionCardBox.Type;
        NodeId = nodeId;
        RackId = rackId;
        ModuleId = moduleId;

        // Overrides the zero X and Y that Initial set, taking placement and size from the module's
        // extension IO image slot.
        var moduleImagePosition = GetModuleBase().FieldBus.HardwareConfiguration.AppearanceImage
            .GetExtensionIOImagePosition();

        X = moduleImagePosition.X;
        Y = moduleImagePosition.Y;
        Width = moduleImagePosition.Width;
        Height = moduleImagePosition.Height;

        //產生擴充單元圖
        _functionCardBoxDiagramImage = new DiagramImage_FunctionCardBox(functionCardBox.Image);

        // Called only after Width and Height are assigned, because the image child copies the
        // container's size at this moment.
        AddToContainer(_functionCardBoxDiagramImage);

        SelectionLayer = UniqueSelectionLayer.NewInstance;
    }

    #endregion Constructor

    #region Method

    /// <summary>
    ///     AddFunctionCardSlot
    /// </summary>
    /// <param name="functionCardSlotIndex">FunctionCardSlotIndex start from 1</param>
    /// <param name="slotType">FunctionCardSlot Type</param>
    public void AddFunctionCardSlot(int functionCardSlotIndex, FunctionCardSlotType slotType)
    {
        // Two Slot ==> Not processing
        if (FunctionCardMap.IsTwoSlotFunctionCard(slotType))
        {
            // Two-slot card types get no slot container here, and any existing container for that
            // index is left untouched.
            return;
        }

        // The slot's port id is nullable and is compared with the index, so calling twice with
        // index 2 leaves exactly one container for port 2.
        var existFunctionCardSlotImage =
            FunctionCardSlotList.FirstOrDefault(f => f.FunctionCardPhysicalPortId == functionCardSlotIndex);
        if (existFunctionCardSlotImage != null)
        {
            // The old container is removed from both the diagram Items and the tracking list so
            // the two stay in step.
            Items.Remove(existFunctionCardSlotImage);
            FunctionCardSlotList.Remove(existFunctionCardSlotImage);
        }

        // The box must hold a slot with this physical port id, because the new container reads
        // that slot's properties in its constructor.
        existFunctionCardSlotImage = new DiagramContainer_FunctionCardSlot(this,
            _functionCardBox.FunctionCardSlotList.FirstOrDefault(slot => slot.PhysicalPortId == functionCardSlotIndex));

        FunctionCardSlotList.Add(existFunctionCardSlotImage);
        AddToContainer(existFunctionCardSlotImage);
    }

    /// <summary>
    ///     Transparent Image
    /// </summary>
    /// <param name="value">transparent percent (0~1)</param>
    public void TransparentImage(float value)
    {
        // Setting value != 0
        if (value > 0)
        {
            // Each call derives the transparent copy from the untouched source image, so repeated
            // calls do not compound: 0.3 then 0.5 gives 0.5, not a mix.
            _functionCardBoxDiagramImage.Image = _functionCardBox.Image.TransparentImage(value);

            return;
        }

        // Setting value == 0, setting original color
        _functionCardBoxDiagramImage.Image = _functionCardBox.Image;
    }


    /// <summary>
    ///     Get the Module of Rack. Use RackId and ModuleId to key.
    /// </summary>
    /// <returns>ModuleBase</returns>
    public ModuleBase GetModuleBase()
    {
        // Resolved on each call rather than cached, so it reflects whatever module the operator
        // currently holds for these ids.
        return _nodeOperatorAS.GetModuleBase(RackId, ModuleId);
    }

    #endregion Method

    #region Method : AddToContainer

    private void AddToContainer(DiagramImage_FunctionCardBox functionCardBox)
    {
        // The image is placed at the container origin and stretched to the container's current
        // size, so it covers the whole box.
        functionCardBox.X = 0;
        functionCardBox.Y = 0;
        functionCardBox.Width = Width;
        functionCardBox.Height = Height;

        Items.Add(functionCardBox);
    }

    private void AddToContainer(DiagramContainer_FunctionCardSlot functionCardSlot)
    {
        // Added without resizing, because the slot container has already set its own position and
        // size from the slot image layout.
        Items.Add(functionCardSlot);
    }

    #endregion Method : AddToContainer

    #region Method : Initial

    /// <summary>
    /// Locks the container to a fixed size that moves only by its header, with children that cannot
    /// move or be selected and no connectors or delete.
    /// </summary>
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
}
