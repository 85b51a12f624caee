/*
 * Root of a parsed EDS file: one read-only property per section, from basic icons and device data
 * through parameters, assemblies and connections to port and network classes.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IEdsInfo : DescriptionFile.IFile
    {
        IBasic Basic { get; }
        IFile File { get; }
        /// <summary>
        /// Resolves to the IDevice of this EDS namespace, not DescriptionFile.IDevice, because the
        /// enclosing namespace is searched first.
        /// </summary>
        IDevice Device { get; }
        IDeviceClassification DeviceClassification { get; }
        IParams Params { get; }
        IGroups Groups { get; }
        ICapacity Capacity { get; }
        IAssembly Assembly { get; }
        IConnectionManager ConnectionManager { get; }
        IDlrClass DlrClass { get; }
        IEthernetLinkClass EthernetLinkClass { get; }
        IModular Modular { get; }
        IPort Port { get; }
        ITcpIpInterfaceClass TcpIpInterfaceClass { get; }
    }
}
