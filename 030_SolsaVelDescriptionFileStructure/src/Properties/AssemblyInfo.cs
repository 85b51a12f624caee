using System.Runtime.CompilerServices;

// The parser fills the internal DDF structures.
[assembly: InternalsVisibleTo("SolsaVel.DescriptionFile.Parser")]
// The description-file manager and the database operators read the CPU product info.
[assembly: InternalsVisibleTo("SolsaVel.DescriptionFile.Manager")]
[assembly: InternalsVisibleTo("SolsaVel.DescriptionFile.RepositoryOperator")]
