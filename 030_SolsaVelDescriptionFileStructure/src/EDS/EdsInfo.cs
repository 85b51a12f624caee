/*
 * Gathers the parts of a parsed EDS description behind IEdsInfo. Each section, from Basic and File
 * through Port and TcpIpInterfaceClass, is a settable interface reference. The constructor sets
 * nothing, so each stays null until a loader fills it.
 */
#region Using Directives

using System;
using System.IO;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Define.Enum;

#endregion

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class EdsInfo : IEdsInfo
    {
        public EdsInfo()
        {

        }
        public SolsaVel.Common.Interface.DescriptionFile.EDS.IBasic Basic { get; set; }

        public SolsaVel.Common.Interface.DescriptionFile.EDS.IFile File { get; set; }

        public SolsaVel.Common.Interface.DescriptionFile.EDS.IDevice Device { get; set; }

        public IDeviceClassification DeviceClassification { get; set; }

        public IParams Params { get; set; }
        public IGroups Groups { get; set; }

        public ICapacity Capacity { get; set; }
        public IAssembly Assembly { get; set; }
        public IConnectionManager ConnectionManager { get; set; }
        public IDlrClass DlrClass { get; set; }
        public IEthernetLinkClass EthernetLinkClass { get; set; }
        public IModular Modular { get; set; }
        public IPort Port { get; set; }
        public ITcpIpInterfaceClass TcpIpInterfaceClass { get; set; }
        /// <summary>
        /// Computed on each read and has no setter, so every EdsInfo reports EDS whatever its
        /// content.
        /// </summary>
        public FileTypeCode Type => FileTypeCode.EDS;

        public string FilePath { get; set; }
    }
}
