// The Corner axis pages (171) use the calculators' and the checker's internal members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PelreLin.Plc.Corner.Motion.Axis.UI")]
