// Stand-in for AvalonEdit (the product's build of it): the completion entry that the product's search logics and text editors list.
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    /// <summary>
    /// One entry of the IntelliSense completion list: the name it completes, the description shown
    /// beside it, what kind of item it is and, for a call, the names of its input and output
    /// parameters and the form the call is written in.
    /// </summary>
    public class CompletionData : ICompletionData
    {
        public CompletionData(string text, object description, CompletionDataType completionDataType)
            : this(text, description, completionDataType, null, null, InvokerFormat.None)
        {
        }

        public CompletionData(string text, object description)
            : this(text, description, default(CompletionDataType))
        {
        }

        public CompletionData(string text, object description, CompletionDataType completionDataType,
            IEnumerable<string> inputs, IEnumerable<string> outputs = null, InvokerFormat CallType = InvokerFormat.None)
        {
            InvokerFormat invokerFormat = CallType;
            Text = text;
            Description = description;
            Type = completionDataType;
            Inputs = inputs;
            Outputs = outputs;
            InvokerFormat = invokerFormat;
        }

        public string Text { get; }

        public object Description { get; }

        public CompletionDataType Type { get; }

        public IEnumerable<string> Inputs { get; }

        public IEnumerable<string> Outputs { get; }

        public InvokerFormat InvokerFormat { get; }
    }
}
