/*
 * Builds folding regions for brace-delimited blocks by running AvalonEdit's BraceFoldingStrategy
 * over the whole document and labelling every region "{...}". It then keeps only regions whose
 * opening brace the view model does not report as inside a comment. Both overloads share this
 * logic and always report a firstErrorOffset of -1.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.Folding
{
    using System.Collections.Generic;
    using System.Linq;
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Folding;

    public class CFoldingStrategy : AbstractDiaFoldingStrategy
    {
        private BraceFoldingStrategy braceFoldingStrategy;

        private TextEditorVM vm;

        public CFoldingStrategy(TextEditorVM vm)
        {
            this.braceFoldingStrategy = new ICSharpCode.AvalonEdit.Folding.BraceFoldingStrategy();
            this.vm = vm;
        }

        public override IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset)
        {
            firstErrorOffset = -1;
            List<NewFolding> finalFolding = new List<NewFolding>();

            // Use brace folding strategy to create all folding
            List<NewFolding> list1 = this.braceFoldingStrategy?.CreateNewFoldings(document)?.ToList();
            list1?.ForEach(x =>
            {
                // Name is the placeholder text the editor shows while the region is collapsed.
                x.Name = "{...}";
            });

            // Filter all folding in comment
            for (int i = 0; i < list1.Count; i++)
            {
                int index = list1[i].StartOffset;
                // A length of 1 checks only the opening brace character at the start of the
                // region.
                int offset = 1;
                if (!this.vm.IsComment(index, offset))
                {
                    finalFolding.Add(list1[i]);
                }
            }

            return finalFolding;
        }

        /// <summary>
        /// startOffset and endOffset are not used, so this overload returns the same whole-document
        /// result as the public one.
        /// </summary>
        protected override IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, int startOffset, int endOffset)
        {
            List<NewFolding> finalFolding = new List<NewFolding>();

            // Use brace folding strategy to create all folding
            List<NewFolding> list1 = this.braceFoldingStrategy?.CreateNewFoldings(document)?.ToList();
            list1?.ForEach(x =>
            {
                x.Name = "{...}";
            });

            // Filter all folding in comment
            for (int i = 0; i < list1.Count; i++)
            {
                int index = list1[i].StartOffset;
                int offset = 1;
                if (!this.vm.IsComment(index, offset))
                {
                    finalFolding.Add(list1[i]);
                }
            }

            return finalFolding;
        }
    }
}
