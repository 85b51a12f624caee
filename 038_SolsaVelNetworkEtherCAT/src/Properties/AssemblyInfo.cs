// The EtherCAT communication classes (039) use the ENI generator and the LZMA tool helper.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SolsaVel.Network.EtherCAT.Communication")]
