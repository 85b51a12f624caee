using System.Runtime.CompilerServices;

// The wizard's communication classes are internal; the tests reach them as the form does.
[assembly: InternalsVisibleTo("LCWizard.Tests")]
[assembly: InternalsVisibleTo("HWCONFIG")]
