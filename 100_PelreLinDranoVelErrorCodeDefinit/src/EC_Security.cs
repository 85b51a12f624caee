/*
 * Declares an empty internal class with only a parameterless constructor.
 */
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    class EC_Security
	{
        public EC_Security()
		{

		}
	}
}
