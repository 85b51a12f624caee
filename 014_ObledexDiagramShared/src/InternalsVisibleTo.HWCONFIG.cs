// The configurator (209 HWCONFIG) builds the communication-settings form of this assembly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("HWCONFIG")]
// The AS device view (006) registers its function-card tabs, whose tab type 014 builds internally.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Obledex.Diagram.AS.DeviceView")]
