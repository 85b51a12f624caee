/*
 * Declares delegates that pass text, byte arrays or objects, each with or without a sender, plus
 * an interface whose ClearUp returns a boolean.
 */
using PelreLin.DIAStudio.EventArg;

namespace PelreLin.DIAStudio.Handler
{
    public delegate void TextEventHandler(object sender, string message);
    public delegate void TextHandler(string message);
    public delegate void BytesEventHandler(object sender, byte[] data);
    public delegate void BytesHandler(byte[] data);
    public delegate void ObjectEventHandler(object sender, object obj);
    public delegate void ObjectHandler(object obj);

    public interface IWeakEventHandler
    {
        bool ClearUp();
    }
}
