// The drive tests reach the device's resource (internal) to build the tools the device does not
// make itself, such as the device configuration.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Drives.Tests")]
