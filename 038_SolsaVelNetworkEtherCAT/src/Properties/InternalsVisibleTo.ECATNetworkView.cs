// The EtherCAT network view (009) sets the slaves' station addresses after a scan.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Obledex.Diagram.ECAT.NetworkView")]
