/*
 * Holds revision and instance limits, lists of connection, proxy and proxied entries, one
 * connectivity test entry, and several optional flags and values.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.DescriptionFile.Structure.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
 {
     public class ConnectionManager : CommonObjectClassEntry, IConnectionManager
     {
         public ushort? Revision { get; set; }
         public ushort? MaxInst { get; set; }
         public ushort? NumberOfStaticInstances { get; set; }
         public ushort? MaxNumberOfDynamicInstances { get; set; }
         /// <summary>
         /// There is no constructor, so these three lists and ConnectivityTestConnect1 are null
         /// until assigned.
         /// </summary>
         public IReadOnlyList<IConnectionN> ConnectionList { get; set; }
         public IReadOnlyList<IProxyConnectN> ProxyConnectList { get; set; }
         public IReadOnlyList<IProxiedConnectN> ProxiedConnectList { get; set; }
         public IConnectivityTestConnect1 ConnectivityTestConnect1 { get; set; }
         public bool? PITNS { get; set; }
         public bool? PITNSusec { get; set; }
         public ushort? MaxConnEstTime { get; set; }
     }
 }
