// The factory (046) sets the stations' project-tree managers, whose setters are internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SolsaVel.ProjectTreeManagerFactory")]
