namespace Dalnezo.Types {
	/// <summary>A qualified name, the value of an MFNode whose value is a QName.</summary>
	public class QName {
	}
}
