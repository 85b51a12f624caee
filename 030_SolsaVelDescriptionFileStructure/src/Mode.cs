/*
 * Describes one mode of a module: its id, module mode, group attributes, physical ports, protocol
 * types, data exchange and parameter menus, device range, normal exchange inputs and outputs, and
 * device statuses. The constructor fills most collections with empty lists and creates an empty
 * DeviceRange, so they can be enumerated at once. GroupAttribute and GroupAttributeList are left
 * null.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class Mode : IMode
    {
        #region Public Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public Mode()
        {
            // These lists are exposed through read-only interfaces, so their contents are replaced
            // through the setters rather than added to through the interface.
            PhysicalPortList = new List<IPhysicalPort>();
            ProtocolTypeList = new List<Define.Enum.ProtocolType>();
            DataExchangeMenuList = new List<IDataExchangeMenu>();
            ParamMenuList = new List<IParamMenu>();
            // The new DeviceRange starts with both of its range items null.
            DeviceRange = new DeviceRange();
            NormalExchangeInputList = new List<INormalExchangeItem>();
            NormalExchangeOutputList = new List<INormalExchangeItem>();
            DeviceStatusList = new List<IDeviceStatus>();
        }

        #endregion Public Constructors

        #region Public Properties

        public ushort Id { get; set; }

        /// <summary>
        /// - 模組類型。
        /// </summary>
        public Define.Enum.ModuleMode ModuleMode { get; set; }

        public string GroupAttribute { get; set; }

        public IReadOnlyList<IPhysicalPort> PhysicalPortList { get; set; }

        public IReadOnlyList<Define.Enum.ProtocolType> ProtocolTypeList { get; set; }

        public IReadOnlyList<IDataExchangeMenu> DataExchangeMenuList { get; set; }

        public IReadOnlyList<IParamMenu> ParamMenuList { get; set; }

        public IDeviceRange DeviceRange { get; set; }

        public IReadOnlyList<INormalExchangeItem> NormalExchangeInputList { get; set; }

        public IReadOnlyList<INormalExchangeItem> NormalExchangeOutputList { get; set; }

        public IEnumerable<IDeviceStatus> DeviceStatusList { get; set; }

        public IReadOnlyList<string> GroupAttributeList { get; set; }

        #endregion Public Properties

        // Members of the interface that the file does not set.
        public List<INormalExchangeItem> NormalExchangeIuputList { get; set; }
    }
}
