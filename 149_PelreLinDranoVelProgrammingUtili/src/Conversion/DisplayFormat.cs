namespace PelreLin.DranoVel.Programming.Utility.Conversion {

/// <summary>
/// Values are explicit, so reordering members keeps their numbers. TryGetDisplayString has no case
/// for Auto and returns false for it.
/// </summary>
public enum DisplayFormat
{
	[UIFramework.Globalization.LanguageKeyAttribute("PRG_DisplayFormatDecimal")]
	Decimal = 0,
	[UIFramework.Globalization.LanguageKeyAttribute("PRG_DisplayFormatUnsignDecimal")]
	UnsignDecimal = 1,
	[UIFramework.Globalization.LanguageKeyAttribute("PRG_DisplayFormatBinary")]
	Binary = 2,
	[UIFramework.Globalization.LanguageKeyAttribute("PRG_DisplayFormatHexadecimal")]
	Hexadecimal = 3,
	[UIFramework.Globalization.LanguageKeyAttribute("PRG_DisplayFormatFloatingPoint")]
	GeneralFloating = 4,
	[UIFramework.Globalization.LanguageKeyAttribute("PRG_DisplayFormatScientificFloatingPoint")]
	ScientificFloating = 5,
	[UIFramework.Globalization.LanguageKeyAttribute("PRG_DisplayFormatASCII")]
	ASCII = 6,
	[UIFramework.Globalization.LanguageKeyAttribute("PRG_DisplayFormatAutomatic")]
	Auto = 7,
	// Formats that the register write (WriteRegValueAdaptor) takes.
	Float = 8,
	DoubleFloat = 9,
	BCD = 10,
	OCT = 11,
	// Not a format: puts back each object's own default format.
	DEFAULT = 12,
	// An angle shown in radians (the set-register panel offers it for REAL).
	Radian = 13,
	// An IEC timer value (T#...), which the address edit view shows.
	IECTimer = 14,
	// A row whose format is not chosen yet.
	Undefined = 15,
	Bool = 16,
	Bit,
	LD,
	// added for 117 (motion controller)
	SEEEEEEEEMMMMMMMMMMMMMMMMMMMMMMM_32BITS, String, XXEEEEEEEEXMMMMMMMMXXXXXXXXXXXXXXXX_32BITS
}

}
