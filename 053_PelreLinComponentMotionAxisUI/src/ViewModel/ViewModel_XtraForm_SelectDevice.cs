/*
 * Builds the flat node list for a device selection tree. The constructor adds two top-level nodes
 * whose parent is the Root ID: one for no binding and one that parents the servo devices.
 * AddDevice then appends each device as a child of the latter. Because the list is a BindingList,
 * a bound tree control receives each addition as it is made.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using System.ComponentModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraForm_SelectDevice
    {
        public bool IsColumnNodeIDVisible { get; set; } = true;

        /// <summary>
        /// IDs below ChildBegin are reserved for the two fixed nodes. Root is used only as a parent
        /// ID; no node has it as its own ID.
        /// </summary>
        public enum NodeID
        {
            Root = -1,
            NoDevice = 0,
            ServoDriverRoot = 1,
            ChildBegin = 2,
        }

        public ViewModel_XtraForm_SelectDevice()
        {
            var vm = new ViewModel_TreeNode_Device()
            {
                ID = (int)NodeID.NoDevice,
                ParentID = (int)NodeID.Root,
                DeviceName = ResourceAxis.NoBindingServoDevice
            };
            vms.Add(vm);

            var vm2 = new ViewModel_TreeNode_Device()
            {
                ID = (int)NodeID.ServoDriverRoot,
                ParentID = (int)NodeID.Root,
                DeviceName = ResourceAxis.ServoDevice
            };
            vms.Add(vm2);
        }

        private BindingList<ViewModel_TreeNode_Device> vms = new BindingList<ViewModel_TreeNode_Device>();
        public BindingList<ViewModel_TreeNode_Device> DataTreeList { get { return vms; } }

        private int childNodeID = (int)NodeID.ChildBegin;

        #region Properity

        public IServoDevice CurrentServoDevice { get; set; } = null;

        #endregion

        #region Method

        public void AddDevice(IServoDevice device, IAxisSetting axisSetting)
        {
            var vm = new ViewModel_TreeNode_Device(device, axisSetting);
            // Child IDs start at ChildBegin and grow by one per call, so the first device gets 2
            // and the second gets 3. IDs are never reused within one instance.
            vm.ID = childNodeID++;
            vm.ParentID = (int)NodeID.ServoDriverRoot;
            vms.Add(vm);
        }

        #endregion
    }
}
