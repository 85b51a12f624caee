namespace PelreLin.DranoVel.VariableTable
{
	/// <summary>
	/// Hook run before compiling the variable table; returns whether the check passed.
	/// </summary>
	public interface IPreCheck
	{
		/// <summary>
		/// 前编译
		/// </summary>
		/// <returns></returns>
		bool PreCompileHandler();
	}
}
