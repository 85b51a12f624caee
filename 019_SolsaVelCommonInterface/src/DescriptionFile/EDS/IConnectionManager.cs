using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Connection manager section. The nullable Revision and instance counts hide the base members,
    /// so a null here means the field was empty.
    /// </summary>
    public interface IConnectionManager : ICommonObjectClassEntry
    {
        /// <summary>
        /// Null when the field is empty; the base member cannot show that.
        /// </summary>
        ushort? Revision { get; }
        ushort? MaxInst { get; }
        ushort? NumberOfStaticInstances { get; }
        ushort? MaxNumberOfDynamicInstances { get; }
        /// <summary>
        /// Regular, proxy and proxied connections are held in separate lists.
        /// </summary>
        IReadOnlyList<IConnectionN> ConnectionList { get; }
        IReadOnlyList<IProxyConnectN> ProxyConnectList { get; }
        IReadOnlyList<IProxiedConnectN> ProxiedConnectList { get; }
        /// <summary>
        /// Connectivity Test Object:Nrc Code:2F16:0111
        /// </summary>
        IConnectivityTestConnect1 ConnectivityTestConnect1 { get; }
        /// <summary>
        ///  {Point_To_Point_Network_Support}
        /// autoTrue
        ///   Point_To_Point_Network_Support（點對點網絡支援）屬性(regard as unsigned).
        ///   若數值為 True: 目標只能使用於1868服務（需要使用else先判斷其是否可能為反向open）
        ///   若數值為 False: 目標不能使用於1868服務（else可以當作單向open）
        /// </summary>
        bool? PITNS { get; }
        /// <summary>
        /// Flag read alongside PITNS; null when absent.
        /// </summary>
        bool? PITNSusec { get; }
        /// <summary>
        /// {seconds}
        /// Maximum Connection Establishment Time is the greatest time needed to establish a
        /// connection of any port number on a node and make the transition to the
        /// Established state (connection callback run-time, etc.). The control system will need
        /// this value when using multiple connections. Before assuming the Established state of
        /// a connection to a product, the control system allows a certain amount of time for the
        /// product to establish the connection. Since different devices require different
        /// amounts of time to establish the connection, the control system needs to know the
        /// longest time it may wait.
        /// </summary>
        ushort? MaxConnEstTime { get; }
    }
}
