// The main application's EtherCAT network view (098) sets station addresses as 038's view (009) does.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PelreLin.DranoVel.Diagram.ECAT.NetworkView")]
