/*
 * Parameterless void delegate type, so its handlers get no data.
 */
namespace PelreLin.DranoVel.VariableTable
{
	public delegate void RefreshAddress();
}
