using System.Runtime.CompilerServices;

// The description-file manager's readers and writers call the internal database operators.
[assembly: InternalsVisibleTo("SolsaVel.DescriptionFile.Manager")]
