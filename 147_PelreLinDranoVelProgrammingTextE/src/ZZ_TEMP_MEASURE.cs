namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    public class OnlineTextBox : System.Windows.FrameworkElement { public OnlineTextBox(params object[] a) { } }
    public class WriteRegWrapper { }
    public class WriteRegTextBoxElementGenerator { }
}
namespace PelreLin.DranoVel.Programming.Address
{
    public enum SizeUnit { Bit, Byte, Word, Double, LReal, StringByte, StringWord, B, B2, Bit64, Bit64Double, Real }
}
