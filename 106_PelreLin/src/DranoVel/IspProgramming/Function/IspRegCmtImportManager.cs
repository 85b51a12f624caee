using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Undo;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

namespace PelreLin.DranoVel.IspProgramming.Function
{
    /// <summary>
    /// Exports an ISP project's register comments to CSV ("address,comment" rows) and imports such a file.
    /// The import goes through the register-comment paste (IspRegCmtCopyManager), so the same address checks,
    /// overwrite prompt, error list and single undo transaction apply.
    /// </summary>
    public class IspRegCmtImportManager : IRegCmtImportManager
    {
        private readonly AddressFunction addressFunction;

        public IspRegCmtImportManager(AddressFunction addressFunction)
        {
            this.addressFunction = addressFunction;
        }

        public UndoableActionManager UndoActionManager { get; set; }

        /// <summary>Writes the commented registers; a comment holding a comma or quote is quoted, quotes doubled.</summary>
        public void WriteRegCmtToCsvFile(string filePath, ObservableCollection<AddressComment> addressCommentList)
        {
            StringBuilder csv = new StringBuilder();
            foreach (AddressComment addressComment in addressCommentList)
            {
                string comment = addressComment.Comment;
                if (string.IsNullOrEmpty(comment))
                {
                    continue;
                }
                if (comment.Contains(",") || comment.Contains("\""))
                {
                    comment = "\"" + comment.Replace("\"", "\"\"") + "\"";
                }
                csv.Append(addressComment.AddressName).Append(',').Append(comment).Append("\r\n");
            }
            File.WriteAllText(filePath, csv.ToString(), Encoding.Default);
        }

        public void ReadCsvFileToRegCmt(string filePath, AddressCommentManager addressCommentManager)
        {
            List<string> rows = new List<string>();
            foreach (string line in File.ReadAllLines(filePath, Encoding.Default))
            {
                int comma = line.IndexOf(',');
                if (comma < 0)
                {
                    continue;
                }
                string comment = line.Substring(comma + 1);
                if (comment.Length > 1 && comment.StartsWith("\"") && comment.EndsWith("\""))
                {
                    comment = comment.Substring(1, comment.Length - 2).Replace("\"\"", "\"");
                }
                rows.Add(line.Substring(0, comma).Trim() + "\t" + comment);
            }
            IspRegCmtCopyManager copyManager = new IspRegCmtCopyManager(addressFunction.AddressManager) { UndoActionManager = UndoActionManager };
            copyManager.ReadClipboardToRegCmt(string.Join("\r\n", rows), addressCommentManager, false, 0, null);
        }
    }
}
