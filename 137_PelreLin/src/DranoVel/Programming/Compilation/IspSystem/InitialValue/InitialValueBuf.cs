/*
 * Holds a byte buffer and a separate length; nothing here keeps CodeLen equal to CodeData's size.
 */
namespace PelreLin.DranoVel.Programming.Compilation.IspSystem.InitialValue
{
    public class InitialValueBuf
    {
        public InitialValueBuf()
        { }

        public byte[] CodeData
        {
            get;
            set;
        }
        public int CodeLen
        {
            get;
            set;
        }

    }
}
