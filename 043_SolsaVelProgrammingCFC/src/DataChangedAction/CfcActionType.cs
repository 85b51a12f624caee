/*
 * Lists the kinds of edit a CFC data change action reports through GetAction. They cover adding,
 * deleting and moving graphics, pin and enable settings, renames, block and output ordering,
 * connections, undo and redo, edit-order mode and comment text.
 */
namespace SolsaVel.Programming.CFC.DataChangedAction
{
    public enum CfcActionType
    {
        Others,
        AddGraphics,
        AddCommentGraphic,
        Delete,
        MoveGraphics,
        BlockDataFlowOrder,
        BlockTopologyOrder,
        OutVariablesTopologyOrder,
        BlockAddInPin,
        BlockRemoveInPin,
        RenameSelectedFbInstanceName,
        RenameSelectedFbTypeName,
        RenameSelectedVariableExpression,
        AutoBlockInformationChanged,
        SetPinNegate,
        ToggleBlockEnable,
        SetPinTrigger,
        SetPinSet,
        AutoRange,
        BlockOrderUp,
        BlockOrderDown,
        BlockOrderToFront,
        BlockOrderToBack,
        OutVariableOrderUp,
        OutVariableOrderDown,
        OutVariableOrderToFront,
        OutVariableOrderToBack,
        AddConnection,
        RemoveConnection,
        Undo,
        Redo,
        EditOrderModeChanged,
        CommentContentChanged
    }
}
