/*
 * Declares an empty internal class with no members or behaviour.
 */
namespace Prj_DataLogger.Model
{
	class GeneralDataDef
	{
	}
}
