/*
 * Builds and holds a device's tool nodes in one keyed dictionary and hangs them under a shared
 * tools node in a tree view. The tools are a temperature monitor, a temperature program plan and,
 * for CPU devices only, a station-number auto-sync node. The constructor stores the resource and
 * creates each tool in its own try block, so a failing constructor is logged and the tool simply
 * gets no dictionary entry. The typed properties read and write that same dictionary by fixed
 * keys, and AppendTreeNode asks each present tool to append itself in a fixed order. Disposal
 * tells every tool to clean up and then drops the dictionary.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Tc.Function.Tool
{
    public class TcTools : TcNodeBase, IDisposable
    {
        public const string NODE_NAME = "TcTools";

        /// <summary>
        /// Set only by AppendTreeNode, so it stays null until the tree is built, and each call
        /// replaces it with a fresh node.
        /// </summary>
        private ITreeNodeItem toolsTreeNode;


        /// <summary>
        /// Collection of properties were bined to UI
        /// </summary>
        private ITcToolsResource toolsResource;

        DownloadItem downloadItem;

        UploadItem uploadItem;

        /// <summary>
        /// Collections of download and upload items
        /// </summary>
        protected Dictionary<string, IToolNode> toolNode = new Dictionary<string, IToolNode>();

        /// <summary>
        /// Sub nodes of this control
        /// </summary>
        public override Dictionary<string, IToolNode> ToolNode
        {
            // Returns the field itself, so callers that add or remove entries change what this
            // node appends to the tree and cleans up on dispose.
            get { return toolNode; }
        }


        /// <summary>
        /// Temperature Monitor
        /// </summary>
        public TemperatureMonitor.TcTemperatureMonitor TemperatureMonitor
        {
            get
            {
                // The key is checked first because the dictionary indexer throws for an absent
                // key; the as-cast also gives null if the entry under this key is another
                // IToolNode type.
                if (toolNode.ContainsKey("TcTemperatureMonitor"))
                    return ToolNode["TcTemperatureMonitor"] as TemperatureMonitor.TcTemperatureMonitor;

                return null;
            }
            private set
            {
                // Indexer assignment adds or overwrites, so setting it twice keeps only the last
                // instance.
                toolNode["TcTemperatureMonitor"] = value;
            }
        }

        /// <summary>
        /// AutoSyncStationNo, get AutoSyncStationNo by TcToolsResource
        /// </summary>
        public AutoSyncStationNo AutoSyncStationNo
        {
            get
            {
                // The entry exists only when the resource reported IsCPU and construction
                // succeeded; in every other case this returns null.
                if (toolNode.ContainsKey("TcAutoSyncStationNo"))
                    return ToolNode["TcAutoSyncStationNo"] as AutoSyncStationNo;

                return null;
            }
            private set
            {
                toolNode["TcAutoSyncStationNo"] = value;
            }
        }



        /// <summary>
        /// TemperatureProgramPlan, get TemperatureProgramPlan by TcToolsResource
        /// </summary>
        public TcTemperatureProgramPlan TemperatureProgramPlan
        {
            get
            {
                if (ToolNode.ContainsKey("TcTemperatureProgramPlan"))
                    return ToolNode["TcTemperatureProgramPlan"] as TcTemperatureProgramPlan;

                return null;
            }
            private set
            {
                ToolNode["TcTemperatureProgramPlan"] = value;
            }
        }

        public TcTools(ITcToolsResource deviceInfor)
            : base(deviceInfor)
        {
            // Stored before InitialTools runs, because every tool constructor there is given this
            // resource.
            toolsResource = deviceInfor;
            InitialTools();
        }

        ~TcTools()
        {
            Dispose();
        }

        /// <summary>
        /// 準備要Remove這個ToolNode,需要時做Tools/Function的額外清理
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            base.CleanBeforeRemoveToolNode();
            // The base node cleans up first, then Dispose cleans up the child tools.
            Dispose();
        }

        #region IDisposable Members

        public virtual void Dispose()
        {
            // Remove all the ActiveTool instances in TcTools, such as TemperatureMonitor
            if (toolNode != null)
            {
                // Each non-null tool gets its own CleanBeforeRemoveToolNode call, in dictionary
                // enumeration order.
                foreach (var instance in toolNode)
                {
                    if (instance.Value != null)
                        instance.Value.CleanBeforeRemoveToolNode();
                }

                // Nulling the field makes a second Dispose call skip the loop, so the tools are
                // not cleaned up twice.
                toolNode = null;
            }
        }

        #endregion

        /// <summary>
        /// Append all the information to node
        /// </summary>
        /// <param name="sourceNode">source node</param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // A fresh GUID suffix keeps node IDs distinct across repeated calls or devices sharing
            // a DeviceID; for example, DeviceID "TC01" becomes "TC01_" followed by a hyphenated
            // GUID.
            toolsTreeNode = TreeNodeItem.Create(toolsResource.DeviceID + "_" + Guid.NewGuid(), null, string.Empty, null);
            toolsTreeNode.Key = "CMS_TEMPERATURE_TOOLS";
            toolsTreeNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Commission.ico"));

            // The tools node is attached before its children are appended, so each tool adds its
            // subtree under a node already in the tree.
            sourceNode.Nodes.Add(toolsTreeNode);

            //Temperature Monitor
            AppendTemperatureMonitorTreeNode(toolsTreeNode);

            //Auto Sync Station No
            AppendAutoSyncStationNoTreeNode(toolsTreeNode);

            //Temperature Program Plan
            AppendTemperatureProgramPlanTreeNode(toolsTreeNode);
        }

        /// <summary>
        /// Temperature Monitor
        /// </summary>
        /// <param name="toolsNode"></param>
        private void AppendTemperatureMonitorTreeNode(ITreeNodeItem toolsNode)
        {
            // Skipped when the monitor failed to construct, leaving the tree without that entry.
            if (ToolNode.ContainsKey("TcTemperatureMonitor"))
                ToolNode["TcTemperatureMonitor"].AppendTreeNode(toolsNode);
        }


        /// <summary>
        /// 取得AutoSyncStationNo,由 TcToolsResource 獲取 AutoSyncStationNo
        /// </summary>
        /// <param name="toolsNode"></param>
        private void AppendAutoSyncStationNoTreeNode(ITreeNodeItem toolsNode)
        {
            if (ToolNode.ContainsKey("TcAutoSyncStationNo"))
                ToolNode["TcAutoSyncStationNo"].AppendTreeNode(toolsNode);
        }


        /// <summary>
        /// 取得TcTemperatureProgramPlan,由 TcToolsResource 獲取 TcTemperatureProgramPlan
        /// </summary>
        /// <param name="toolsNode"></param>
        private void AppendTemperatureProgramPlanTreeNode(ITreeNodeItem toolsNode)
        {
            if (ToolNode.ContainsKey("TcTemperatureProgramPlan"))
                ToolNode["TcTemperatureProgramPlan"].AppendTreeNode(toolsNode);
        }


        /// <summary>
        /// TcTools has no view of its own, so callers always get null here.
        /// </summary>
        public override FrameworkElement GetView()
        {
            return null;
        }

        /// <summary>
        /// Initial the tool nodes of this control
        /// </summary>
        private void InitialTools()
        {
            // With no resource nothing is created: the dictionary stays empty, all three
            // properties return null, and AppendTreeNode adds only the bare tools node.
            if (toolsResource == null)
            {
                LogService.Error(@"TcTools Initial Error: toolsResource is null");
                return;
            }

            // Temperature Monitor
            try
            {
                TemperatureMonitor = new TcTemperatureMonitor(toolsResource);
            }
            catch (Exception ex)
            {
                LogService.Error("TcTemperatureMonitor Initial Error.", ex);
            }

            // Temperature Program Plan
            try
            {
                TemperatureProgramPlan = new TcTemperatureProgramPlan(toolsResource);
            }
            catch (Exception ex)
            {
                LogService.Error("TcTemperatureProgramPlan Initial Error.", ex);
            }

            //取得AutoSyncStationNo
            try
            {
                // Only CPU devices get the station-number tool; for the others the key is never
                // added.
                if (toolsResource.IsCPU)
                {
                    AutoSyncStationNo = new AutoSyncStationNo(toolsResource);

                }
            }
            catch (Exception ex)
            {
                LogService.Error("AutoSyncStationNo Initial Error.", ex);
            }
        }
    }
}
