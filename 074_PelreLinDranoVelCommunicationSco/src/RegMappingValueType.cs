namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
	/// <summary>
	/// Define the register mapping table value format
	/// </summary>
	public enum RegMappingValueType
	{
		/// <summary>
		/// Selects how a mapping table value is laid out.
		/// </summary>
		GENERAL_DEFINED,
		SPECIAL_DEFINED
	}
}
