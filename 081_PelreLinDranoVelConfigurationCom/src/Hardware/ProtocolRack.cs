using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Protocol Rack of main and remote
    /// </summary>
    public class ProtocolRack
    {
        /// <summary>
        /// A rack built without arguments gets an empty main module, so MainDevice starts out
        /// non-null.
        /// </summary>
        public ProtocolRack() : this(new ProtocolModule())
        {

        }

        public ProtocolRack(ProtocolModule mainDevice)
        {
            MainDevice = mainDevice;
        }

        /// <summary>
        /// Left Module List of Rack
        /// </summary>
        public ObservableCollection<ProtocolModule> LeftModuleList { get; } = new ObservableCollection<ProtocolModule>();

        /// <summary>
        /// Module List of Rack
        /// </summary>
        public ObservableCollection<ProtocolModule> ModuleLists { get; } = new ObservableCollection<ProtocolModule>();

        public ProtocolModule MainDevice { get; set; }

        /// <summary>
        /// Set by callers; not assigned by the constructors, so it starts at 0.
        /// </summary>
        public int RackIdx { get; set; }
    }
}
