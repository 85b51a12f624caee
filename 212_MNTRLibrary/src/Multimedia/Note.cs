/*
 * Twelve pitch classes from C at 0 to B at 11; each sharp shares its value with the matching flat.
 */
namespace Multimedia
{
	public enum Note
	{
        C = 0,
        CSharp = 1,
	    DFlat = 1,
	    D = 2,
	    DSharp = 3,
	    EFlat = 3,
	    E = 4,
	    F = 5,
	    FSharp = 6,
	    GFlat = 6,
	    G = 7,
	    GSharp = 8,
	    AFlat = 8,
	    A = 9,
	    ASharp = 10,
	    BFlat = 10,
	    B = 11
	}
}
