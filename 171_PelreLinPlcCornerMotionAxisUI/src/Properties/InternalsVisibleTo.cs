// The tests drive the axis pages' internal view models and dialogs.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Motion.Tests")]
