// 203's communication classes run the part's internal ENI generator and third-party tools, as 039 does with 038's.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PelreLin.DranoVel.Network.EtherCAT.Communication")]
