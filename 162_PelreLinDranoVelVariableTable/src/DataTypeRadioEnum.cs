/*
 * Names five data-type categories: base, array, FB, DUT and derived.
 */
namespace PelreLin.DranoVel.VariableTable
{
	public enum DataTypeRadioEnum
	{
		BaseType,
		ArrayType,
		FbType,
		DutType,
		DerivedType
	}
}
