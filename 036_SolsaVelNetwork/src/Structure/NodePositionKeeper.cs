using System;
using System.Collections.Generic;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// 節點座標管理員
    /// </summary>
    public sealed class NodePositionKeeper
    {
        /// <summary>
        /// 提供無參數建構式
        /// </summary>
        public NodePositionKeeper()
        {
            // Keys are node Guids; each node holds at most one coordinate, and a later SetPosition
            // overwrites the earlier one.
            _coords = new Dictionary<Guid, Coord>();
        }

        /// <summary>
        /// 判斷是否有指定 Guid 的座標
        /// </summary>
        /// <param name="nodeId">指定 Guid</param>
        /// <returns></returns>
        public bool HasNodePosition(Guid nodeId)
        {
            // A node placed at (0, 0) gives the same GetPosition result as an unknown node, so
            // call this first to tell them apart.
            return _coords.ContainsKey(nodeId);
        }

        /// <summary>
        /// 設定 Guid 的座標
        /// </summary>
        /// <param name="x">橫座標</param>
        /// <param name="y">縱座標</param>
        public void SetPosition(Guid nodeId, float x, float y)
        {
            var c = new Coord(x, y);
            // The indexer adds or replaces, so setting the same node twice never throws a
            // duplicate-key error.
            _coords[nodeId] = c;
        }

        /// <summary>
        /// 取得 Guid 的座標
        /// </summary>
        /// <param name="nodeId">指定 Guid</param>
        public void GetPosition(Guid nodeId, out float x, out float y)
        {
            // Unknown node ids yield (0, 0) rather than throwing; see HasNodePosition to detect
            // that case.
            x = y = 0;
            if (_coords.TryGetValue(nodeId, out var c) == false) return;

            x = c.X;
            y = c.Y;
        }

        /// <summary>
        /// 移除指定 Guid 的座標
        /// </summary>
        /// <param name="nodeId">指定 Guid</param>
        public void RemovePosition(Guid nodeId)
        {
            // Removing an id that has no coordinate is a no-op.
            _coords.Remove(nodeId); // 移除。
        }

        /// <summary>
        /// 將拖放的座標推到座標管理員
        /// </summary>
        public void PushDragAndDropPosition(Coord c)
        {
            _dragAndDropPosition = c;
        }

        /// <summary>
        /// 取得拖放的座標
        /// </summary>
        public Coord PopDragAndDropPosition()
        {
            // One-shot hand-off: the stored drop point is cleared on read, so a second pop returns
            // null until another push.
            var c = _dragAndDropPosition;
            _dragAndDropPosition = null;
            return c;
        }

        /// <summary>
        /// 紀錄座標的類別
        /// </summary>
        public sealed class Coord
        {
            /// <summary>
            /// 提供座標的建構式
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            public Coord(float x, float y)
            {
                X = x;
                Y = y;
            }

            /// <summary>
            /// X 座標
            /// </summary>
            public float X { get; }
            /// <summary>
            /// Y 座標
            /// </summary>
            public float Y { get; }

            /// <summary>
            /// Hash is built only from X and Y, matching Equals, so equal coordinates hash alike;
            /// unchecked lets the multiply by 397 wrap instead of throwing.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    var hashCode = 0;
                    hashCode = (hashCode * 397) ^ X.GetHashCode();
                    hashCode = (hashCode * 397) ^ Y.GetHashCode();
                    return hashCode;
                }
            }

            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                if (obj is Coord p)
                {
                    // Exact float comparison: coordinates that differ only by rounding are not
                    // equal.
                    return X == p.X
                        && Y == p.Y
                        && p.GetType().Equals(GetType());
                }

                return false;
            }
        }

        /// <summary>
        /// 紀錄拖放座標的變數
        /// </summary>
        private Coord _dragAndDropPosition;

        /// <summary>
        /// 儲存節點座標的集合
        /// </summary>
        private readonly Dictionary<Guid, Coord> _coords;
    }
}
