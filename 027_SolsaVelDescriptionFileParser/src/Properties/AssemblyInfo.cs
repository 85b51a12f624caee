using System.Runtime.CompilerServices;

// The IODD database operator and the description-file manager call the internal IODD parser.
[assembly: InternalsVisibleTo("SolsaVel.DescriptionFile.RepositoryOperator")]
[assembly: InternalsVisibleTo("SolsaVel.DescriptionFile.Manager")]
