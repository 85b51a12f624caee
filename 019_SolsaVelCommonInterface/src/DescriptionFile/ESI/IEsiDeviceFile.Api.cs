/*
 * Adds Includes, which is true when two PhysicsType flag values share at least one set bit.
 */
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
	/// <summary>
	/// ESI的擴充方法 (用於建構ESI Device進入Cache後快速取得Physics)
	/// </summary>
	public static class EsiExtension
	{
		public static bool Includes(this PhysicsType a, PhysicsType b)
		{
			return (a & b) != 0;
		}
	}
}
