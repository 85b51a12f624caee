/*
 * Exposes a WPF ICommand for parsing, a parse of text with a PouOrDut object, and error display.
 */
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser
{
    public interface IParseCommand
    {
        ICommand ParseCmd { get; }

        void OnParse(string text, object PouOrDut);

        void ParseAndShowError();
    }
}
