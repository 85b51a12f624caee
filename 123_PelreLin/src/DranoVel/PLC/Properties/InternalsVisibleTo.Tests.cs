// The tests of the PLC functions (tests/Plc.Tests) reach the resource a function node holds.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Plc.Tests")]
