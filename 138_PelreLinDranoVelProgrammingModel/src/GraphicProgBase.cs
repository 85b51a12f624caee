/*
 * Keeps the ordered list of networks for one graphical program and provides lookup, navigation,
 * insertion and deletion over it, with list position as network order. Lookups by ID are linear
 * scans, and the next-network search wraps to the first entry. Deleting a network records on it a
 * neighbour ID and a direction so it can be placed back, and the focus helpers pick which network
 * to show after a deletion, so they read the list before it shrinks. Several members cast entries
 * to NetworkCanvasData for selection, bookmark and block data. Virtual members let subclasses
 * change existence checks, deletion and compiler updates.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace PelreLin.DranoVel.Programming.Model
{  
    public class GraphicProgBase : IGraphicProg
    {

        ///这里默认为10000，再大的值就会导致编辑软件卡顿，但是实际上可以吕到其他值
        private static int MAX_NETWORK_AMOUNT = 10000;
        public double GraphicalAdditionalBoundaryY { get; set; } = 0;
        /// <summary>
        /// Reads the static limit, so every instance reports the same value.
        /// </summary>
        public int MaxNetworkAmount
        {
            get
            {
                return MAX_NETWORK_AMOUNT;
            }
        }

        private List<INetwork> _networks;
        /// <summary>
        /// Created on first access, so this property never returns null; members use it rather than
        /// the field.
        /// </summary>
        public List<INetwork> networks {
            get
            {
                if (_networks == null)
                {
                    _networks = new List<INetwork>();
                }
                return _networks;
            }
        }


        public long NetworkCount { get { return networks.Count; } }

        // 考虑到程序列表的长度,网络中元件最大数目
        public int    MAX_NETWORK_INLINE_CHECK_AMOUNT = 9;
        //图形化大小，init 时为 CurrGraphicalZoom
        public Size GraphicalSize = new Size(GraphicSize.SIZE.Width,GraphicSize.SIZE.Height);

        /// <summary>
        /// PARSER_COMPLIER has no explicit value and follows INOUT_LINK, so the values are 0, 1 and
        /// 2.
        /// </summary>
        public enum PARSER_ALGORITHM
        {
            INOUT_LINK = 0,
            PARSER_COMPLIER,
            PLC = 2,
        };


        public GraphicProgBase() : base()
        {

        }

        ///base 上必须要有一个空网络,都没有网络，故而不是通过 NetworkCount 进行判断
        ///否则会导致 VD 写回时，因为网络会多一个
        public virtual bool IsNetworkExist()
        {
            if (this.networks.Count > 0)
                return true;
            return false;
        }
        /// <summary>
        /// 是否含有元件，子类重写，以适应元件集
        /// </summary>
        public virtual bool IsBlockExist(NetworkCanvasData currNetwork)
        {
            if (currNetwork.BlockObjs().Count > 0)
                return true;
            return false;
        }
        /// <summary>
        /// 创建新网络
        /// </summary>
        public Network InsertNetwork(long CurrID, INSERT_DIRECTION flag,ref int networkNumber)
        {
            var newNetwork = new Network(Utilities.GetUUID());
            return newNetwork;
        }

        /// <summary>
        /// The foreach casts each entry to NetworkCanvasData, so any other INetwork in the list
        /// throws InvalidCastException; results keep list order.
        /// </summary>
        public List<NetworkCanvasData> FindSelectedNetworks()
        {
            List<NetworkCanvasData> networkCanvasDatas = new List<NetworkCanvasData>();
            foreach (NetworkCanvasData networkCanvasData in networks)
            {
                if(networkCanvasData.IsSelected)
                    networkCanvasDatas.Add(networkCanvasData);
            }
            return networkCanvasDatas;
        }

        /// <summary>
        /// 获取删除网络后, 恢复时网络的创建位置
        /// </summary>
        public void GetDeleteReferenceInfo(long currNetworkID, ref long previousRefNetworkID, ref INSERT_DIRECTION refDirection)
        {
            // Cases for an ID in the list: a sole network gives 0 and INSERT_END; otherwise a
            // previous network gives its ID and INSERT_END (place after it); the first of several
            // gives the following network's ID and INSERT_BEFORE. Example: in [A,B,C], deleting A
            // yields B with INSERT_BEFORE, deleting C yields B with INSERT_END.
            INetwork foundPreviousNetwork = FindPreviousNetworkByUUID(currNetworkID);
            INetwork foundNextNetwork = FindNextNetworkByUUID(currNetworkID);

            // FindNextNetworkByUUID wraps to the first network, so it returns the current one only
            // when that is the sole network.
            if (foundNextNetwork.ID == currNetworkID)
            {
                previousRefNetworkID = 0;
                refDirection = INSERT_DIRECTION.INSERT_END;
            }
            else if(foundPreviousNetwork != null)
            {
                previousRefNetworkID = foundPreviousNetwork.ID;
                refDirection = INSERT_DIRECTION.INSERT_END;
			}
            else if (foundNextNetwork != null)
            {
                previousRefNetworkID = foundNextNetwork.ID;
                refDirection = INSERT_DIRECTION.INSERT_BEFORE;
            }
            else 
            {
				previousRefNetworkID = 0;
                refDirection = INSERT_DIRECTION.INSERT_END;
			}
        }

        /// <summary>
        /// IDs are handled in order against a list that already lacks earlier deletions: from
        /// [A,B,C], deleting A then B stores INSERT_BEFORE B on A and INSERT_BEFORE C on B.
        /// </summary>
        public virtual List<INetwork> DeleteNetworks( List<long> networksID)
        {
            List<INetwork> deletedNetworks = new List<INetwork>();
            foreach (var networkID in networksID)
            {
                INetwork network = DeleteNetwork(networkID);
                deletedNetworks.Add(network);
            }
            return deletedNetworks;
        }
        internal virtual INetwork DeleteNetwork(long networkID)
        {
            long   previousRefNetworkID =  0;
            INSERT_DIRECTION refDirection = INSERT_DIRECTION.INSERT_END;
            // Must run before Remove, since the reference is a neighbour found in the current
            // list.
            GetDeleteReferenceInfo(networkID, ref previousRefNetworkID, ref refDirection);
            INetwork deleteNetwork = FindNetworkByUUID(networkID);
            deleteNetwork.Dispose();
            networks.Remove(deleteNetwork);
            // Stored on the removed network, which is returned to the caller, so the place to
            // reinsert it travels with it.
            deleteNetwork.PreviousRefID = previousRefNetworkID;
            deleteNetwork.RefDirection = refDirection;
            return deleteNetwork;
        }

        public List<long> FindSelectedNetworksID()
        {
            List<long> networkIDs = new List<long>();
            foreach (NetworkCanvasData networkCanvasData in networks)
            {
                if (networkCanvasData.IsSelected)
                    networkIDs.Add(networkCanvasData.ID);
            }
            return networkIDs;
        }

        public long FindNetworkIDByIndex(int index)
        {
            // 0 is returned for any index outside 0..Count-1.
            long foundID = 0;
            if (index >= 0 && index < networks.Count)
            {
                foundID = networks.ElementAt(index).ID;
            }
            return foundID;
        }
        public int FindNetworkIndexByID(long ID)
        {
            // If the ID is absent the loop runs out and the result equals Count, e.g. 3 for three
            // networks.
            int i = 0;
            foreach (var network in networks)
            {
                if (ID == network.ID)
                {
                    break;
                }
                i++;
            }
            return i;
        }
        public List<int> FindNetworkIndexByID(List<long> IDs, bool isFindBookmark = false)
        {

            List<int> indexList = new List<int>();
            int i = 0;
            foreach (NetworkCanvasData network in networks)
            {
                // With isFindBookmark false every network passes this test; with true only
                // bookmarked ones do. Indices are ascending list positions.
                bool bBookmarkMatch = (!isFindBookmark) || (network.IsBookmark);

                if (IDs.Contains(network.ID) && bBookmarkMatch)
                    indexList.Add(i);
                i++;
            }
            return indexList;
        }
        public INetwork FindNetworkByIndex(int index)
        {
            INetwork foundNetwork = null; ;
            // Returns null for an empty list or an index of Count or more.
            if ((networks.Count == 0) || (index >= networks.Count))
            {
                return foundNetwork;
            }
            foundNetwork = networks.ElementAt(index);
            return foundNetwork;
        }

        public virtual INetwork FindNetworkByUUID(long ID)
        {
            // First match wins; null when no network has the ID.
            INetwork foundNetwork = null;
            foreach (var network in networks)
            {
                if (network.ID == ID)
                {
                    foundNetwork = network;
                    break;
                }
            }
            return foundNetwork;
        }

        public INetwork FindPreviousNetworkByUUID(long ID)
        {
            // Null when the ID belongs to the first network; when the ID is absent the loop never
            // breaks and the last network is returned.
            INetwork foundPreviousNetwork = null;
            foreach (var network in networks)
            {
                if (network.ID == ID)
                {
                    break;
                }
                foundPreviousNetwork = network;
            }
            return foundPreviousNetwork;
        }

        public IObject FindFirstBlock(NetworkCanvasData networkCanvasData)
        {
            return networkCanvasData?.FindFirstBlock();
        }

        public IObject FindBlockByUUID(long networkID, long blockID)
        {
            // The as cast gives null for a missing network or one that is not NetworkCanvasData,
            // and the null-conditional call then returns null.
            NetworkCanvasData networkCanvasData = FindNetworkByUUID(networkID) as NetworkCanvasData;
            return networkCanvasData?.FindBlockByUUID(blockID);
        }
        public IObject FindPreviousBlockByUUID(NetworkCanvasData networkCanvasData, long currBlockID)
        {
            return networkCanvasData?.FindPreviousBlockByUUID(currBlockID);
        }
        public IObject FindNextBlockByUUID(long networkID, long currBlockID)
        {
            IObject foundNextBlock = null;
            NetworkCanvasData networkCanvasData = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (networkCanvasData != null)
            {
                foundNextBlock = FindNextBlockByUUID(networkCanvasData, currBlockID);
            }
            return foundNextBlock;
        }
        /// <summary>
        /// Dereferences the argument directly, so callers pass a non-null network; the ID overload
        /// above filters null first.
        /// </summary>
        public IObject FindNextBlockByUUID(NetworkCanvasData networkCanvasData, long currBlockID)
        {
            return networkCanvasData.FindNextBlockByUUID(currBlockID);
        }

        /// <summary>
        /// 删除网络后, 显示的下一网络的焦点
        /// </summary>
        public IObject FindNextFocusNetworkByDeleteNetwork(long currNetworkID)
        {
            INetwork nextFocusNetwork = null;
            INetwork previousNetwork = FindPreviousNetworkByUUID(currNetworkID);
            INetwork nextNetwork = FindNextNetworkByUUID(currNetworkID);
            // The last network passes focus to its predecessor, any other to its successor.
            // Example: in [A,B,C], deleting C focuses B and deleting A focuses B; a sole network
            // has no predecessor, so null is returned.
            if (FindNetworkIndexByID(currNetworkID) == NetworkCount - 1)
            {
                nextFocusNetwork = previousNetwork;
            }
            else
            {
                nextFocusNetwork = nextNetwork;
            }
            IObject foundNextFocusObject = null;
            if (nextFocusNetwork != null)
            {
                foundNextFocusObject = (nextFocusNetwork as NetworkCanvasData).FindBackgroundObject(OBJECT_TYPE.NETWORK_EXBIT);
            }
            return foundNextFocusObject;
        }
        /// <summary>
        /// 删除网络后, 显示的下一网络的焦点
        /// </summary>
        public virtual IObject FindNextFocusNetworkByDeleteNetworks(List<long> deleteNetworksID)
        {
            // Deleting as many IDs as there are networks leaves nothing to focus, so null; this
            // count relies on distinct IDs that are all present.
            if (deleteNetworksID.Count == networks.Count)
                return null;
            bool found = false;
            int i = 0;
            // Stops at the first surviving network after the first deleted one, leaving i at its
            // index. Example: [A,B,C,D] deleting B and C stops at D with i = 3; deleting B and D
            // stops at C with i = 2.
            foreach (var network in networks)
            {
                if (deleteNetworksID.Contains(network.ID))
                    found = true;
                else if (found)
                    break;
                i++;
            }
            INetwork nextFocusNetwork = null;
            if (i < NetworkCount)
            {
                nextFocusNetwork= networks[i];
            }
            else
            {
                // Reached only when every network from the first deleted one to the end is
                // deleted, so the survivors are the leading run and their count minus one indexes
                // the last survivor in the unmodified list. Example: [A,B,C] deleting B and C
                // leaves [A] and picks networks[0].
                List<long> IDs = new List<long>();
                foreach (var network in networks)
                {
                    IDs.Add(network.ID);
                }
                foreach (long ID in deleteNetworksID)
                {
                    IDs.Remove(ID);
                }
                nextFocusNetwork = networks[IDs.Count-1];
            }
            IObject foundNextFocusObject = null;
            if (nextFocusNetwork != null)
            {
                // Focus goes to the network's NETWORK_EXBIT background object, not to the network
                // itself.
                foundNextFocusObject = (nextFocusNetwork as NetworkCanvasData).FindBackgroundObject(OBJECT_TYPE.NETWORK_EXBIT);
            }
            return foundNextFocusObject;
        }
        protected INetwork FindNextEditableNetworkByUUID(long ID)
        {
            INetwork foundNextEditableNetwork = null;
            INetwork currNetwork = null;
            // Only networks after the one with the given ID are tested, because the match is
            // recorded after the block check; the first with at least one block wins, otherwise
            // the first network is returned.
            foreach (var network in networks)
            {
                if (currNetwork != null && (network as NetworkCanvasData).BlockObjs().Count > 0)
                {
                    foundNextEditableNetwork = network;
                    break;
                }
                if (network.ID == ID)
                {
                    currNetwork = network;
                }
            }
            if (foundNextEditableNetwork == null)
            {
                return networks[0];
            }
            else
            {
                return foundNextEditableNetwork;
            }
        }
        public INetwork FindNextNetworkByUUID(long ID)
        {
            INetwork foundNextNetwork = null;
            INetwork currNetwork = null;
            // Returns the network after the given ID; when the ID is last or absent the result
            // wraps to the first network, and it is null only for an empty list. Example: in
            // [A,B,C], C gives A.
            foreach (var network in networks)
            {
                if (currNetwork != null)
                {
                    foundNextNetwork = network;
                    break;
                }
                if (network.ID == ID)
                {
                    currNetwork = network;
                }
            }
            if (foundNextNetwork == null && NetworkCount > 0)
            {
                foundNextNetwork = networks[0];
            }
            return foundNextNetwork;
        }

        public bool IsNetwork(long ID)
        {
            bool bNetwork = false;
            foreach (var network in networks)
            {
                if (network.ID == ID)
                {
                    bNetwork = true;
                    break;
                }
            }
            return bNetwork;
        }

        public virtual void UpdateCompilerInfo(PARSER_ALGORITHM alog)
        {
        }

        /// <summary>
        /// Inserts newNetwork into the list passed in, not necessarily networks, and reports its
        /// 1-based position in sequenceNumber. INSERT_BEFORE puts it at the target's index and sets
        /// prevIndexNetwork to the entry before the target; INSERT_END puts it after the target and
        /// sets prevIndexNetwork to the target. The return value is the target in both cases.
        /// Example: [A,B,C] with target B gives [A,N,B,C], position 2, prev A, or [A,B,N,C],
        /// position 3, prev B.
        /// </summary>
        protected INetwork InsertNetwork(List<INetwork> networks, INetwork newNetwork, long CurrID, INSERT_DIRECTION posFlag, ref int sequenceNumber, ref INetwork prevIndexNetwork)
        {
            int i = 0;
            INetwork curIndexNetwork   = null;
            INetwork nextIndexNetwork = null;
            prevIndexNetwork = null;
            bool bInput = false;
            foreach (var network in networks)
            {
                if (posFlag == INSERT_DIRECTION.INSERT_BEFORE)
                {
                    if (i == 0)
                    {
                        prevIndexNetwork = null;
                        curIndexNetwork = network;
                    }
                    else
                    {
                        prevIndexNetwork = curIndexNetwork;
                        curIndexNetwork = network;
                    }
                    if (network.ID == CurrID)
                    {
                        bInput = true;
                        break;
                    }
                }
                else if (posFlag == INSERT_DIRECTION.INSERT_END)
                {
                    if (network.ID == CurrID)
                    {
                        prevIndexNetwork = network;
                        bInput = true;
                        break;
                    }
                }
                i++;
            }
            if (bInput)
            {
                if (posFlag == INSERT_DIRECTION.INSERT_BEFORE)
                {
                    nextIndexNetwork = networks.ElementAt(i);
                    networks.Insert(i, newNetwork);
                    sequenceNumber = i + 1;
                }
                else if (posFlag == INSERT_DIRECTION.INSERT_END)
                {
                    nextIndexNetwork = networks.ElementAt(i);
                    networks.Insert(i + 1, newNetwork);
                    sequenceNumber = i + 2;
                }
            }
            else
            {
                // Target not found: INSERT_BEFORE puts the network first with position 1 and
                // returns null; INSERT_END appends, returns the former last network (null if the
                // list was empty) and reports the new Count. Any other direction inserts nothing.
                if (posFlag == INSERT_DIRECTION.INSERT_BEFORE)
                {
                    nextIndexNetwork = null;
                    networks.Insert(0, newNetwork);
                    sequenceNumber = 1;
                }
                else if (posFlag == INSERT_DIRECTION.INSERT_END)
                {
                    if (networks.Count != 0)
                    {
                        nextIndexNetwork = networks.ElementAt(networks.Count - 1);
                    }
                    networks.Insert(networks.Count, newNetwork);
                    sequenceNumber = networks.Count;
                }
            }

            return nextIndexNetwork;
        }

        /// <summary>
        /// Appends newNetwork to the given list and returns the entry that was last before it, or
        /// null for an empty list. Example: with two networks and currentIdx 0, the list grows to
        /// three, sequenceNumber becomes 3 and currentIdx 2.
        /// </summary>
        protected INetwork AddNetwork(List<INetwork> networks, INetwork newNetwork, ref int currentIdx, ref int sequenceNumber)
        {
            INetwork addNetwork = networks.Count == 0 ? null : networks[networks.Count - 1];

            // 如果多网络的渲染数量为0
            if (networks.Count == 0)
            {
                networks.Add(newNetwork);
                sequenceNumber = 1;
                currentIdx = 0;
                return addNetwork;
            }

            // 如果多网络插入的渲染数量不为0，并且渲染的索引在渲染范围内
            if (currentIdx < networks.Count)
            {
                // When currentIdx is Count or more nothing is added and both ref values stay
                // unchanged, though the former last network is still returned.
                networks.Add(newNetwork);
                sequenceNumber = networks.Count;
                currentIdx = networks.Count - 1;
            }

            return addNetwork;
        }
    }
}
