// Stand-in for AvalonEdit: one line of a TextDocument (without its line break).
namespace ICSharpCode.AvalonEdit.Document
{
    public class DocumentLine
    {
        internal DocumentLine(int offset)
        {
            Offset = offset;
        }

        public int Offset { get; }
    }
}
