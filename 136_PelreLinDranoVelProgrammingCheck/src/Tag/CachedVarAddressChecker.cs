/*
 * Stores the programming project passed to its constructor and defines no other members.
 */
using PelreLin.DranoVel.Programming.Project;

namespace PelreLin.DranoVel.Programming.Checker.Tag
{
	public class CachedVarAddressChecker
	{
		private ProgrammingProject project;

		public CachedVarAddressChecker(ProgrammingProject project)
		{
			this.project = project;
		}
	}
}
