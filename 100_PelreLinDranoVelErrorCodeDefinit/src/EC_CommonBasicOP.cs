/*
 * Declares an empty public class with only a parameterless constructor.
 */
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    public class EC_CommonBasicOP
	{
        public EC_CommonBasicOP()
		{

		}
	}
}
