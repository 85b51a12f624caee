// The EtherCAT adapter (010) works on the slaves' PDO and I/O mapping and the ENI builder's helper.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter")]
