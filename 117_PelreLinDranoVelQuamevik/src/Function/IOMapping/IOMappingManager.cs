/*
 * Builds the I/O mapping tool node and wires up the objects it needs. The constructor creates two
 * address allocators, an address manager over them, a variable manager over that, and one
 * tree-node manager. It then passes these same instances to an EtherCAT mapping manager and a
 * hardware mapping manager. AppendTreeNode attaches the mapping tree under a source node and hands
 * the mapping node to the EtherCAT manager, while Dispose releases the managers.
 */
using PelreLin.DranoVel.CornerProgramming.Address;
using PelreLin.DranoVel.Quamevik.Function.EtherCAT;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using PelreLin.DIAStudio.Quamevik.Function.IOMapping;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    public class IOMappingManager : QuamevikNodeBase, IDisposable
    {
        #region Consts

        public const string NODE_NAME = "HWC_IOMAP_IOMAPPING";

        #endregion

        #region Fields

        private CornerAddressAllocator Input_REG_CornerAddressAllocator;

        private CornerAddressAllocator Output_REG_CornerAddressAllocator;

        private IOMapVariableManager ioMapVariableManager;

        private IOMapAddressManager ioMapAddressManager;

        private IOMappingTreeNodeManager ioMapTreeNodeManager;

        private QuamevikEtherCAT etherCAT;

        #endregion

        #region Public Properties

        public EtherCATIOMappingManager EtherCATIOMappingManager { get; private set; }

        public HWIOMappingManager HWIOMappingManager { get; private set; }

        #endregion

        #region ctor

        public IOMappingManager(IIOMappingMgrResource ioMapResource)
            : base(ioMapResource)
        {
            etherCAT = ioMapResource.EtherCAT as QuamevikEtherCAT;
            // Each allocator is built with its own prefix, "I" or "Q", and both are handed only to
            // the address manager below.
            Input_REG_CornerAddressAllocator = new CornerAddressAllocator("I");
            Output_REG_CornerAddressAllocator = new CornerAddressAllocator("Q");

            // Creation order matters here: the variable manager needs the address manager, and
            // both sub-managers below need all three helper managers.
            ioMapAddressManager = new IOMapAddressManager(ioMapResource.VarTypeChecker,
                Input_REG_CornerAddressAllocator,
                Output_REG_CornerAddressAllocator);
            ioMapVariableManager = new IOMapVariableManager(ioMapAddressManager,
                ioMapResource.GlobalVarManager,
                ioMapResource.KeyWordManager);
            ioMapTreeNodeManager = new IOMappingTreeNodeManager();
            // The EtherCAT sub-manager receives etherCAT after the "as" cast, so it gets null when
            // the resource's EtherCAT is not an QuamevikEtherCAT.
            EtherCATIOMappingManager = new EtherCATIOMappingManager(ioMapResource, 
                ioMapResource.GlobalVarManager, 
                etherCAT, 
                ioMapResource.DeviceInfoObject.MonitorAdaptor,
                ioMapTreeNodeManager,
                ioMapAddressManager,
                ioMapVariableManager);
            // This manager shares the tree-node, address and variable managers with the EtherCAT
            // manager, so any state held in those objects is common to both.
            HWIOMappingManager = new HWIOMappingManager(ioMapResource,
                ioMapResource.GlobalVarManager,
                ioMapResource.HWConfigModuleSetting,
                ioMapTreeNodeManager,
                ioMapAddressManager,
                ioMapVariableManager);
        }  

        #endregion

        #region Methods

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            base.AppendTreeNode(sourceNode);
            // The mapping subtree is added after the base step, and IOMappingNode is read only
            // after AppendIOMapTreeNode has run on the source node.
            ioMapTreeNodeManager.AppendIOMapTreeNode(sourceNode);

            EtherCATIOMappingManager.AppendTreeNode(ioMapTreeNodeManager.IOMappingNode);
        }

        public override void CleanBeforeRemoveToolNode()
        {
            base.CleanBeforeRemoveToolNode();
        }

        public void Save()
        {

        }

        public void Load()
        {

        }

        public override void Dispose()
        {
            // Each member is disposed through ?. and then set to null, so a second Dispose call
            // skips members that were already released.
            base.Dispose();
            ioMapVariableManager?.Dispose();
            ioMapVariableManager = null;
            ioMapAddressManager?.Dispose();
            ioMapAddressManager = null;
            ioMapTreeNodeManager?.Dispose();
            ioMapTreeNodeManager = null;
            EtherCATIOMappingManager?.Dispose();
            EtherCATIOMappingManager = null;
            HWIOMappingManager?.Dispose();
            HWIOMappingManager = null;
            etherCAT = null;
        }

        #endregion
    }

    
}
