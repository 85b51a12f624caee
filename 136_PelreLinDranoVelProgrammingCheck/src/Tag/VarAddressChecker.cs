/*
 * Declares one abstract operation that takes a project and yields error messages; derived classes
 * supply the duplicate-address check.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility.Error;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Checker.Tag
{
    public abstract class VarAddressChecker
    {	
		public abstract IEnumerable<ErrorMessage> CheckDuplicateAddress(ProgrammingProject project);
	}
}
