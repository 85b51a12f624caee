/*
 * Marker classes for edits made in the CFC editor, one per kind of change. Each constructor sets
 * only the protected _Action to a CfcActionType value, and CfcDataChangedAction.GetAction returns
 * it. Callers pass an instance to ProgramModified.InformApplicationDataChanged, as OutVariable's
 * Expression setter does with CfcRenameSelectedVariableExpressionAction. The instances carry no
 * data about the change beyond its type.
 */
using PelreLin.Component.Common.Utils.Interface;

namespace SolsaVel.Programming.CFC.DataChangedAction
{
    /// <summary>
    /// Each subclass below holds no state of its own; its identity is the CfcActionType value it
    /// writes into _Action.
    /// </summary>
    public class CfcAddCommentGraphicAction: CfcDataChangedAction
    {
        public CfcAddCommentGraphicAction()
        {
            _Action = CfcActionType.AddCommentGraphic;
        }
    }
    /// <summary>
    /// The four OutVariableOrder actions (to back, to front, down, up) mirror the four BlockOrder
    /// actions further down, one set for out variables and one for blocks.
    /// </summary>
    public class CfcOutVariableOrderToBackAction : CfcDataChangedAction
    {
        public CfcOutVariableOrderToBackAction()
        {
            _Action = CfcActionType.OutVariableOrderToBack;
        }
    }
    public class CfcOutVariableOrderToFrontAction : CfcDataChangedAction
    {
        public CfcOutVariableOrderToFrontAction()
        {
            _Action = CfcActionType.OutVariableOrderToFront;
        }
    }
    public class CfcOutVariableOrderDownAction : CfcDataChangedAction
    {
        public CfcOutVariableOrderDownAction()
        {
            _Action = CfcActionType.OutVariableOrderDown;
        }
    }
    public class CfcOutVariableOrderUpAction : CfcDataChangedAction
    {
        public CfcOutVariableOrderUpAction()
        {
            _Action = CfcActionType.OutVariableOrderUp;
        }
    }
    /// <summary>
    /// Reports OutVariablesTopologyOrder, the same value that CfcOutVariableTopologyOrderAction
    /// sets below.
    /// </summary>
    public class CfcOutVariablesTopologyOrderAction : CfcDataChangedAction
    {
        public CfcOutVariablesTopologyOrderAction()
        {
            _Action = CfcActionType.OutVariablesTopologyOrder;
        }
    }
    public class CfcCommentContentChangedAction : CfcDataChangedAction
    {
        public CfcCommentContentChangedAction()
        {
            _Action = CfcActionType.CommentContentChanged;
        }
    }
    /// <summary>
    /// Redo and Undo are reported through the same data-changed channel as ordinary edits, each
    /// with its own action type.
    /// </summary>
    public class CfcRedoAction : CfcDataChangedAction
    {
        public CfcRedoAction()
        {
            _Action = CfcActionType.Redo;
        }
    }
    public class CfcEditOrderModeChangedAction : CfcDataChangedAction
    {
        public CfcEditOrderModeChangedAction()
        {
            _Action = CfcActionType.EditOrderModeChanged;
        }
    }
    public class CfcRenameSelectedFbTypeNameAction:CfcDataChangedAction
    {
        public CfcRenameSelectedFbTypeNameAction()
        {
            _Action = CfcActionType.RenameSelectedFbTypeName;
        }
    }
    public class CfcUndoAction : CfcDataChangedAction
    {
        public CfcUndoAction()
        {
            _Action = CfcActionType.Undo;
        }
    }
    /// <summary>
    /// RemoveConnection and AddConnection are separate types, so a receiver can tell the direction
    /// of a connection change from GetAction alone.
    /// </summary>
    public class CfcRemoveConnectionAction : CfcDataChangedAction
    {
        public CfcRemoveConnectionAction()
        {
            _Action = CfcActionType.RemoveConnection;
        }
    }
    public class CfcAddConnectionAction : CfcDataChangedAction
    {
        public CfcAddConnectionAction()
        {
            _Action = CfcActionType.AddConnection;
        }
    }
    public class CfcBlockOrderToBackAction : CfcDataChangedAction
    {
        public CfcBlockOrderToBackAction()
        {
            _Action = CfcActionType.BlockOrderToBack;
        }
    }
    public class CfcBlockOrderToFrontAction : CfcDataChangedAction
    {
        public CfcBlockOrderToFrontAction()
        {
            _Action = CfcActionType.BlockOrderToFront;
        }
    }
    public class CfcBlockOrderDownAction : CfcDataChangedAction
    {
        public CfcBlockOrderDownAction()
        {
            _Action = CfcActionType.BlockOrderDown;
        }
    }
    /// <summary>
    /// BlockAddInPin and BlockRemoveInPin are paired actions for changing the input pin count of a
    /// block.
    /// </summary>
    public class CfcBlockAddInPinAction : CfcDataChangedAction
    {
        public CfcBlockAddInPinAction()
        {
            _Action = CfcActionType.BlockAddInPin;
        }
    }

    public class CfcBlockRemoveInPinAction : CfcDataChangedAction
    {
        public CfcBlockRemoveInPinAction()
        {
            _Action = CfcActionType.BlockRemoveInPin;
        }
    }

    public class CfcBlockTopologyOrderAction: CfcDataChangedAction
    {
        public CfcBlockTopologyOrderAction()
        {
            _Action = CfcActionType.BlockTopologyOrder;
        }
    }

    public class CfcBlockDataFlowOrderAction : CfcDataChangedAction
    {
        public CfcBlockDataFlowOrderAction()
        {
            _Action = CfcActionType.BlockDataFlowOrder;
        }
    }

    public class CfcAutoBlockInformationChangedAction : CfcDataChangedAction
    {
        public CfcAutoBlockInformationChangedAction()
        {
            _Action = CfcActionType.AutoBlockInformationChanged;
        }
    }

    public class CfcAutoRangeAction : CfcDataChangedAction
    {
        public CfcAutoRangeAction()
        {
            _Action = CfcActionType.AutoRange;
        }
    }

    public class CfcBlockOrderUpAction : CfcDataChangedAction
    {
        public CfcBlockOrderUpAction()
        {
            _Action = CfcActionType.BlockOrderUp;
        }
    }

    public class CfcSetPinSetAction : CfcDataChangedAction
    {
        public CfcSetPinSetAction()
        {
            _Action = CfcActionType.SetPinSet;
        }
    }

    public class CfcSetPinTriggerAction : CfcDataChangedAction
    {
        public CfcSetPinTriggerAction()
        {
            _Action = CfcActionType.SetPinTrigger;
        }
    }

    public class CfcToggleBlockEnableAction : CfcDataChangedAction
    {
        public CfcToggleBlockEnableAction()
        {
            _Action = CfcActionType.ToggleBlockEnable;
        }
    }

    public class CfcSetPinNegateAction : CfcDataChangedAction
    {
        public CfcSetPinNegateAction()
        {
            _Action = CfcActionType.SetPinNegate;
        }
    }

    /// <summary>
    /// OutVariable's Expression setter sends this action whenever the expression text actually
    /// changes and a ProgramModified is attached.
    /// </summary>
    public class CfcRenameSelectedVariableExpressionAction : CfcDataChangedAction
    {
        public CfcRenameSelectedVariableExpressionAction()
        {
            _Action = CfcActionType.RenameSelectedVariableExpression;
        }
    }

    public class CfcRenameSelectedFbInstanceNameAction : CfcDataChangedAction
    {
        public CfcRenameSelectedFbInstanceNameAction()
        {
            _Action = CfcActionType.RenameSelectedFbInstanceName;
        }
    }

    /// <summary>
    /// Reports OutVariablesTopologyOrder, the same value as CfcOutVariablesTopologyOrderAction
    /// above, so GetAction gives the same result for both types.
    /// </summary>
    public class CfcOutVariableTopologyOrderAction:CfcDataChangedAction
    {
        public CfcOutVariableTopologyOrderAction()
        {
            _Action = CfcActionType.OutVariablesTopologyOrder;
        }
    }

    public class CfcMoveAction : CfcDataChangedAction
    {
        public CfcMoveAction()
        {
            _Action = CfcActionType.MoveGraphics;
        }
    }

    /// <summary>
    /// Reports the Others action type, for changes that none of the specific action types describe.
    /// </summary>
    public class CfcOthersAction : CfcDataChangedAction
    {
        public CfcOthersAction()
        {
            _Action = CfcActionType.Others;
        }
    }

    public class CfcDeleteAction : CfcDataChangedAction
    {
        public CfcDeleteAction()
        {
            _Action = CfcActionType.Delete;
        }
    }

    public class CfcAddGraphicsAction : CfcDataChangedAction
    {
        public CfcAddGraphicsAction()
        {
            _Action = CfcActionType.AddGraphics;
        }
    }

    /// <summary>
    /// 定義圖示上控制符號使用者動作狀態資料內容
    /// </summary>
    public abstract class CfcDataChangedAction : ICfcDataChangedAction, IDataChangeAction
    {
        /// <summary>
        /// Left at the enum's default value by the base constructor; each concrete subclass
        /// overwrites it in its own constructor, so GetAction reflects the subclass.
        /// </summary>
        protected CfcActionType _Action;

        public CfcDataChangedAction()
        {
        }

        #region IDataChangeAction Members

        /// <summary>
        /// Returns the value fixed at construction; nothing in these classes changes _Action
        /// afterwards.
        /// </summary>
        public CfcActionType GetAction()
        {
            return _Action;
        }

        #endregion
    }
}
