// Stand-in for WPF's text box (PresentationFramework), at run time under Mono only: it keeps its
// text, so the editors that the ladder model holds can be made; nothing is drawn.
namespace System.Windows.Controls
{
    public class TextBox : Control
    {
        public string Text { get; set; } = string.Empty;
    }
}
