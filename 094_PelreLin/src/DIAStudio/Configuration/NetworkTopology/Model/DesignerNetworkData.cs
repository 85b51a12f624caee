/*
 * Holds the topology loaded for the Designer: nodes, lines, data-exchange masters, connected
 * devices per key, the CANopen master and slaves, and RTU master relations, plus a flag for
 * whether the file load succeeded. The constructor creates nothing, so every collection is null
 * until the loader assigns it. Dispose disposes each node and line, then clears and releases the
 * other collections, running only once because of disposedValue.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// Designer 网络拓扑数据
    /// </summary>
    public class DesignerNetworkData : IDisposable
    {
        private bool disposedValue;

        public ObservableCollection<NetworkNodeInfo> NetworkNodes
        {
            get;
            set;
        }

        public ObservableCollection<NetworkLineInfo> NetworkLines
        {
            get;
            set;
        }

        public List<DataExNetworkDeviceInfo> DataExchangeMasterList
        {
            get;
            set;
        }

        /// <summary>
        /// Keyed by string; each value is a bindable collection of connected devices in the project
        /// file format.
        /// </summary>
        public Dictionary<string, ObservableCollection<FileFormatRepositoy.XConnectedDevice>> ConnectedDeviceDict
        {
            get;
            set;
        }

        public string CANopenMasterNodeId
        {
            get;
            set;
        }

        public CANopenMaster CANopenMaster
        {
            get;
            set;
        }

        public List<CANopenSlave> CANopenSlaveList
        {
            get;
            set;
        }

        public Dictionary<string, string> RTUMasterRelationDict
        {
            get;
            set;
        }

        /// <summary>
        /// Plain flag; nothing in this class sets or reads it.
        /// </summary>
        public bool IsLoadFileSuccessed
        {
            get;
            set;
        }

        public DesignerNetworkData()
        {
        }

        #region Dispose
        /// <summary>
        /// Nodes are disposed while still held by the collection, and the collection is cleared
        /// afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (NetworkNodes != null)
                {
                    foreach (var node in NetworkNodes)
                    {
                        node.Dispose();
                    }
                }
                NetworkNodes?.Clear();
                NetworkNodes = null;
                if (NetworkLines != null)
                {
                    foreach (var line in NetworkLines)
                    {
                        line.Dispose();
                    }
                }
                DataExchangeMasterList?.Clear();
                DataExchangeMasterList = null;
                ConnectedDeviceDict?.Clear();
                ConnectedDeviceDict = null;
                CANopenMasterNodeId = null;
                // The CANopen master is only released, not disposed.
                CANopenMaster = null;
                CANopenSlaveList?.Clear();
                CANopenSlaveList = null;
                RTUMasterRelationDict?.Clear();
                RTUMasterRelationDict = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
        #endregion
    }
}
