// Stand-in for the KdTree library: points of a fixed dimension with a value each, and the nearest-neighbour search.
using System.Collections.Generic;
using System.Linq;

namespace KdTree
{
    public class KdTree<TKey, TValue>
    {
        private readonly ITypeMath<TKey> _typeMath;
        private readonly List<KdTreeNode<TKey, TValue>> _nodes = new List<KdTreeNode<TKey, TValue>>();

        public KdTree(int dimensions, ITypeMath<TKey> typeMath)
        {
            _typeMath = typeMath;
        }

        public void Add(TKey[] point, TValue value)
        {
            _nodes.Add(new KdTreeNode<TKey, TValue>(point, value));
        }

        /// <summary>The given number of nodes nearest to the point, nearest first.</summary>
        public KdTreeNode<TKey, TValue>[] GetNearestNeighbours(TKey[] point, int count)
        {
            return _nodes
                .OrderBy(node => _typeMath.DistanceSquaredBetweenPoints(node.Point, point), _typeMath)
                .Take(count)
                .ToArray();
        }
    }

    public class KdTreeNode<TKey, TValue>
    {
        public KdTreeNode(TKey[] point, TValue value)
        {
            Point = point;
            Value = value;
        }

        public TKey[] Point { get; }

        public TValue Value { get; }
    }

    public interface ITypeMath<T> : IComparer<T>
    {
        T DistanceSquaredBetweenPoints(T[] a, T[] b);
    }
}
