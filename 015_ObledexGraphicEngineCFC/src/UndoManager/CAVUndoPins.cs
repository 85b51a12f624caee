namespace Obledex.GraphicEngine.CFC.UndoManager
{
    using System.Collections.Generic;
    using System.Linq;
    using SolsaVel.Programming.CFC.GraphicObject;
    using SolsaVel.Programming.CFC.UndoManager;

    /// <summary>Records a pin's negation; undo and redo swap it with the pin's current value.</summary>
    public class CAVUndoNegate : ICUndoData, IAffectedAware
    {
        private readonly IPinBase _pin;
        private bool _negated;

        public CAVUndoNegate(IPinBase pin)
        {
            _pin = pin;
            _negated = pin.Negated;
        }

        public AffectedItems Affected => AffectedItems.Pins;

        public void UndoAction()
        {
            bool current = _pin.Negated;
            _pin.Negated = _negated;
            _negated = current;
        }

        public void RedoAction() => UndoAction();
    }

    /// <summary>Records a pin's edge modifier; undo and redo swap it with the current one.</summary>
    public class CAVUndoEdgeModifierType : ICUndoData, IAffectedAware
    {
        private readonly IPinBase _pin;
        private EdgeModifierType _edge;

        public CAVUndoEdgeModifierType(IPinBase pin)
        {
            _pin = pin;
            _edge = pin.EdgeModifier;
        }

        public AffectedItems Affected => AffectedItems.Pins;

        public void UndoAction()
        {
            EdgeModifierType current = _pin.EdgeModifier;
            _pin.EdgeModifier = _edge;
            _edge = current;
        }

        public void RedoAction() => UndoAction();
    }

    /// <summary>Records a pin's storage modifier (set, reset); undo and redo swap it with the current one.</summary>
    public class CAVUndoStorageModifierType : ICUndoData, IAffectedAware
    {
        private readonly IPinBase _pin;
        private StorageModifierType _storage;

        public CAVUndoStorageModifierType(IPinBase pin)
        {
            _pin = pin;
            _storage = pin.StorageModifier;
        }

        public AffectedItems Affected => AffectedItems.Pins;

        public void UndoAction()
        {
            StorageModifierType current = _pin.StorageModifier;
            _pin.StorageModifier = _storage;
            _storage = current;
        }

        public void RedoAction() => UndoAction();
    }

    /// <summary>Records whether a block is active; undo and redo swap it with the current state.</summary>
    public class CAVUndoEnabled : ICUndoData, IAffectedAware
    {
        private readonly Block _block;
        private bool _active;

        public CAVUndoEnabled(Block block)
        {
            _block = block;
            _active = block.IsActivate;
        }

        public AffectedItems Affected => AffectedItems.Blocks;

        public void UndoAction()
        {
            bool current = _block.IsActivate;
            _block.IsActivate = _active;
            _active = current;
        }

        public void RedoAction() => UndoAction();
    }

    /// <summary>An input pin was added to a block at an index: undo removes it, redo inserts it again.</summary>
    public class CAVUndoAddInPin : ICUndoData, IAffectedAware
    {
        private readonly Block _block;
        private readonly BlockInVariable _pin;
        private readonly int _index;

        public CAVUndoAddInPin(Block block, BlockInVariable pin, int index)
        {
            _block = block;
            _pin = pin;
            _index = index;
        }

        public AffectedItems Affected => AffectedItems.Pins;

        public void UndoAction() => _block.RemoveInputVariable(_pin);

        public void RedoAction() => _block.InsertInputVariable(_index, _pin);
    }

    /// <summary>An input pin was removed from a block: undo inserts it again at its index, redo removes it.</summary>
    public class CAVUndoRemoveInPin : ICUndoData, IAffectedAware
    {
        private readonly CAVUndoAddInPin _add;

        public CAVUndoRemoveInPin(Block block, BlockInVariable pin, int index)
        {
            _add = new CAVUndoAddInPin(block, pin, index);
        }

        public AffectedItems Affected => AffectedItems.Pins;

        public void UndoAction() => _add.RedoAction();

        public void RedoAction() => _add.UndoAction();
    }

    /// <summary>
    /// Records a block's input and output pins before its type changes; undo and redo swap them
    /// with the pins the block has then.
    /// </summary>
    public class CAVUndoBlockPins : ICUndoData, IAffectedAware
    {
        private readonly Block _block;
        private List<BlockInVariable> _inputs;
        private List<BlockOutVariable> _outputs;

        public CAVUndoBlockPins(Block block)
        {
            _block = block;
            _inputs = block.InputVariables.ToList();
            _outputs = block.OutputVariables.ToList();
        }

        public AffectedItems Affected => AffectedItems.Blocks | AffectedItems.Pins;

        public void UndoAction()
        {
            List<BlockInVariable> inputs = _block.InputVariables.ToList();
            List<BlockOutVariable> outputs = _block.OutputVariables.ToList();
            inputs.ForEach(x => _block.RemoveInputVariable(x));
            outputs.ForEach(x => _block.RemoveOutputVariable(x));
            _inputs.ForEach(x => _block.AddInputVariable(x));
            _outputs.ForEach(x => _block.AddOutputVariable(x));
            _inputs = inputs;
            _outputs = outputs;
        }

        public void RedoAction() => UndoAction();
    }
}

namespace Obledex.GraphicEngine.CFC.UndoManager
{
    using SolsaVel.Programming.CFC.GraphicObject;
    using SolsaVel.Programming.CFC.UndoManager;

    /// <summary>Records a comment's text; undo and redo swap it with the current text.</summary>
    public class CAVUndoCommentContent : ICUndoData, IAffectedAware
    {
        private readonly Comment _comment;
        private string _content;

        public CAVUndoCommentContent(Comment comment)
        {
            _comment = comment;
            _content = comment.Content;
        }

        public AffectedItems Affected => AffectedItems.None;

        public void UndoAction()
        {
            string current = _comment.Content;
            _comment.Content = _content;
            _content = current;
        }

        public void RedoAction() => UndoAction();
    }
}
