namespace Obledex.GraphicEngine.CFC.UndoManager
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using SolsaVel.Common.Utility;
    using SolsaVel.Programming.CFC.GraphicObject;
    using SolsaVel.Programming.CFC.UndoManager;

    /// <summary>Which part of the chart an undo record of items of type T touches.</summary>
    internal static class UndoAffected
    {
        public static AffectedItems Of<T>()
        {
            if (typeof(Block).IsAssignableFrom(typeof(T)))
                return AffectedItems.Blocks;
            if (typeof(IFBDObject).IsAssignableFrom(typeof(T)))
                return AffectedItems.Variables;
            return AffectedItems.None;
        }
    }

    /// <summary>
    /// An item was added to a list: undo takes it out, redo puts it back at the recorded index
    /// (at the end for index -1).
    /// </summary>
    public class CAVUndoAddItem<T> : ICUndoData, IAffectedAware
    {
        private readonly IList<T> _list;
        private readonly T _item;
        private readonly int _index;

        public CAVUndoAddItem(IList<T> list, T item, int index = -1)
        {
            _list = list;
            _item = item;
            _index = index;
        }

        public AffectedItems Affected => UndoAffected.Of<T>();

        public void UndoAction() => _list.Remove(_item);

        public void RedoAction()
        {
            if (_index < 0 || _index > _list.Count)
                _list.Add(_item);
            else
                _list.Insert(_index, _item);
        }
    }

    /// <summary>An item was removed from a list: undo puts it back at the recorded index, redo removes it again.</summary>
    public class CAVUndoRemoveItem<T> : ICUndoData, IAffectedAware
    {
        private readonly CAVUndoAddItem<T> _add;

        public CAVUndoRemoveItem(IList<T> list, T item, int index = -1)
        {
            _add = new CAVUndoAddItem<T>(list, item, index);
        }

        public AffectedItems Affected => _add.Affected;

        public void UndoAction() => _add.RedoAction();

        public void RedoAction() => _add.UndoAction();
    }

    /// <summary>Two pins were linked: undo unlinks them, redo links them again.</summary>
    public class CAVUndoAddConnection : ICUndoData, IAffectedAware
    {
        private readonly IPinBase _pin1;
        private readonly IPinBase _pin2;

        private CAVUndoAddConnection(IPinBase pin1, IPinBase pin2)
        {
            _pin1 = pin1;
            _pin2 = pin2;
        }

        public static CAVUndoAddConnection GetUndoAdd(IPinBase pin1, IPinBase pin2) => new CAVUndoAddConnection(pin1, pin2);

        public AffectedItems Affected => AffectedItems.Pins;

        public void UndoAction()
        {
            _pin1.ConnectionList.Remove(_pin2);
            _pin2.ConnectionList.Remove(_pin1);
        }

        public void RedoAction()
        {
            _pin1.ConnectionList.Add(_pin2);
            _pin2.ConnectionList.Add(_pin1);
        }
    }

    /// <summary>
    /// A pin was unlinked from all its partners: undo links it again, putting it back at its
    /// former place in each partner's list.
    /// </summary>
    public class CAVUndoRemoveConnection : ICUndoData, IAffectedAware
    {
        private readonly IPinBase _pin;
        private readonly List<Tuple<IPinBase, int>> _partners;

        private CAVUndoRemoveConnection(IPinBase pin, List<Tuple<IPinBase, int>> partners)
        {
            _pin = pin;
            _partners = partners;
        }

        public static CAVUndoRemoveConnection GetUndoRemove(IPinBase pin, List<Tuple<IPinBase, int>> partners) => new CAVUndoRemoveConnection(pin, partners);

        public AffectedItems Affected => AffectedItems.Pins;

        public void UndoAction()
        {
            foreach (var partner in _partners)
            {
                int index = Math.Min(Math.Max(partner.Item2, 0), partner.Item1.ConnectionList.Count);
                partner.Item1.ConnectionList.Insert(index, _pin);
                _pin.ConnectionList.Add(partner.Item1);
            }
        }

        public void RedoAction()
        {
            foreach (var partner in _partners)
            {
                partner.Item1.ConnectionList.Remove(_pin);
                _pin.ConnectionList.Remove(partner.Item1);
            }
        }
    }

    /// <summary>An object was moved: undo and redo swap its position with the recorded one.</summary>
    public class CAVUndoMove : ICUndoData, IAffectedAware
    {
        private readonly IBaseGraphObject _obj;
        private Position _position;

        public CAVUndoMove(IBaseGraphObject obj)
        {
            _obj = obj;
            _position = new Position(obj.GraphPosition);
        }

        public AffectedItems Affected => _obj is Block ? AffectedItems.Blocks : AffectedItems.Variables;

        public void UndoAction()
        {
            Position current = new Position(_obj.GraphPosition);
            _obj.GraphPosition = _position;
            _position = current;
        }

        public void RedoAction() => UndoAction();
    }

    /// <summary>
    /// Moves in a list, each taking the item at order[0] to position order[1] in turn. Undo plays
    /// them back from the last with the positions exchanged.
    /// </summary>
    public class UndoZOrderIterator<T> : IEnumerable<(int[] order, T item)>
    {
        private readonly List<(int[] order, T item)> _moves;

        public UndoZOrderIterator(IEnumerable<(int[] order, T item)> moves)
        {
            _moves = moves.ToList();
        }

        /// <summary>The moves that take the list back.</summary>
        public UndoZOrderIterator<T> Reverse()
        {
            var back = _moves.Select(x => (new[] { x.order[1], x.order[0] }, x.item)).ToList();
            back.Reverse();
            return new UndoZOrderIterator<T>(back);
        }

        public IEnumerator<(int[] order, T item)> GetEnumerator() => _moves.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The execution order of blocks was changed by moves in the block list.</summary>
    public class CAVUndoExecutionOrder : ICUndoData, IAffectedAware
    {
        private readonly ObservableCollectionEx<Block> _blockList;
        private readonly UndoZOrderIterator<Block> _moves;

        public CAVUndoExecutionOrder(ObservableCollectionEx<Block> blockList, IEnumerable<(int[] order, Block item)> moves)
        {
            _blockList = blockList;
            _moves = new UndoZOrderIterator<Block>(moves);
        }

        public AffectedItems Affected => AffectedItems.ExecutionOrder;

        public void UndoAction() => _blockList.MoveItems(_moves.Reverse());

        public void RedoAction() => _blockList.MoveItems(_moves);
    }

    /// <summary>The order of the output variables on a block pin was changed by moves in its connection list.</summary>
    public class CAVUndoOutVarsExecutionOrder : ICUndoData, IAffectedAware
    {
        private readonly IPinBase _pin;
        private readonly UndoZOrderIterator<IPinBase> _moves;

        public CAVUndoOutVarsExecutionOrder(IEnumerable<(int[] order, IPinBase item)> moves, IPinBase pin)
        {
            _pin = pin;
            _moves = new UndoZOrderIterator<IPinBase>(moves);
        }

        public AffectedItems Affected => AffectedItems.ExecutionOrder;

        public void UndoAction() => _pin.ConnectionList.MoveItems(_moves.Reverse());

        public void RedoAction() => _pin.ConnectionList.MoveItems(_moves);
    }
}
