// Stand-in for AvalonEdit: an entry of a completion list: the text it completes, its description (text or content) and its kind.
namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public interface ICompletionData
    {
        string Text { get; }

        object Description { get; }

        CompletionDataType Type { get; }
    }
}
