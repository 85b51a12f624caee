/*
 * Undo records for edits to a block's type or instance name and to a variable's expression,
 * negation and storage modifier. Each record copies the old values when constructed, so it must be
 * created before the edit. Undo swaps the saved values with the object's current ones, and running
 * it again swaps them back, which is why redo just calls undo. Affected reports whether blocks or
 * variables changed.
 */
using SolsaVel.Programming.CFC.GraphicObject;

namespace SolsaVel.Programming.CFC.UndoManager
{
    #region CAV Type

    public class CAVUndoLabel : ICUndoData, IAffectedAware
    {
        private Block _blk;
        private string _fbName;
        public CAVUndoLabel(Block blk)
        {
            _blk = blk;
            _fbName = blk.TypeName;
        }
        public AffectedItems Affected => AffectedItems.Blocks;
        public void UndoAction()
        {
            // After the swap, _fbName holds the value just replaced, ready for the next call.
            string nameSave = _fbName;
            _fbName = _blk.TypeName;
            _blk.TypeName = nameSave;
        }

        public void RedoAction()
        {
            // Undo and redo alternate, so one swap serves both; calling either twice in a row
            // reverts the first call.
            UndoAction();
        }
    }
    public class CAVUndoInstanceName : ICUndoData, IAffectedAware
    {
        private Block _blk;
        private string _instName;
        public CAVUndoInstanceName(Block blk)
        {
            _blk = blk;
            _instName = blk.InstanceName;
        }
        public AffectedItems Affected => AffectedItems.Blocks;
        public void UndoAction()
        {
            string nameSave = _instName;
            _instName = _blk.InstanceName;
            _blk.InstanceName = nameSave;
        }

        public void RedoAction()
        {
            UndoAction();
        }
    }
    public class CAVUndoInVariable : ICUndoData, IAffectedAware
    {
        public InVariable _invariable;
        private string _expression;
        private bool _negate;
        public CAVUndoInVariable(InVariable invariable)
        {
            _invariable = invariable;
            _expression = invariable.Expression;
            _negate = invariable.Negated;
        }
        public AffectedItems Affected => AffectedItems.Variables;
        public void UndoAction()
        {
            string nameSave = _expression;
            _expression = _invariable.Expression;
            _invariable.Expression = nameSave;

            // Negation is swapped in the same call as the expression, so both revert together.
            bool bNegate = _negate;
            _negate = _invariable.Negated;
            _invariable.Negated = bNegate;
        }

        public void RedoAction()
        {
            UndoAction();
        }
    }
    public class CAVUndoOutVariable : ICUndoData, IAffectedAware
    {
        public OutVariable _outvariable;
        private string _expression;
        private bool _negate;
        private StorageModifierType _storageModifier;
        public CAVUndoOutVariable(OutVariable outvariable)
        {
            _outvariable = outvariable;
            _expression = outvariable.Expression;
            _negate = outvariable.Negated;
            _storageModifier = outvariable.StorageModifier;
        }
        public AffectedItems Affected => AffectedItems.Variables;
        public void UndoAction()
        {
            string nameSave = _expression;
            _expression = _outvariable.Expression;
            _outvariable.Expression = nameSave;

            bool bNegate = _negate;
            _negate = _outvariable.Negated;
            _outvariable.Negated = bNegate;

            // The storage modifier is saved as well, while edge modifiers are not part of this
            // record.
            StorageModifierType storageModifier = _storageModifier;
            _storageModifier = _outvariable.StorageModifier;
            _outvariable.StorageModifier = storageModifier;
        }

        public void RedoAction()
        {
            UndoAction();
        }
    }
    #endregion
}
