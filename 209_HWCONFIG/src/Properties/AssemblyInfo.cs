using System.Runtime.CompilerServices;

// The tests start the program's own form and project classes.
[assembly: InternalsVisibleTo("HardwareConfig.Tests")]
[assembly: InternalsVisibleTo("StationComm.Tests")]
