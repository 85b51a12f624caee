namespace PelreLin.DranoVel.Programming.Utility.SyntaxToken
{
    using System.Collections.Generic;
    using System.IO;
    using Antlr4.Runtime;
    using PelreLin.DranoVel.Programming.Utility.Error;

    /// <summary>
    /// BaseErrorListener 的繼承, 用來監控 ANTLR 4 的解析錯誤
    /// </summary>
    public class StErrorListener : BaseErrorListener
    {
        private readonly List<ErrorMessage> errorList;

        /// <summary>
        /// Initializes a new instance of the <see cref="StErrorListener"/> class.
        /// 建構子
        /// </summary>
        /// <param name="errorList">容器，用於記錄所有產生的錯誤訊息.</param>
        public StErrorListener(List<ErrorMessage> errorList)
        {
            this.errorList = errorList;
        }

        /// <summary>
        /// 當 ANTLR 4 在解析 Structured Text 程式碼時，
        /// 會自行去檢查程式碼的語法並在發現有錯誤時，會觸發
        /// 此函式。
        /// </summary>
        /// <param name="output">原訂用於輸出，本系統用不到</param>
        /// <param name="recognizer">原訂提供錯誤的詳細資訊，本系統用不到</param>
        /// <param name="offendingSymbol">出在錯誤的詞彙</param>
        /// <param name="line">出在錯誤的行號</param>
        /// <param name="charPositionInLine">出在錯誤的字元位置</param>
        /// <param name="msg">ANTLR 4 提供的錯誤訊息</param>
        /// <param name="e">原訂在 ANTLR 4 發生執行週期的致命性例外時提供詳細的例外資訊，本系統用不到</param>
        public override void SyntaxError(TextWriter output, IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            ErrorMessage message = new ErrorMessage();
            message.Line = line;
            message.Column = charPositionInLine;
            // Offset is a character index into the input, taken from the offending token rather
            // than from line and column.
            message.Offset = offendingSymbol.StartIndex;
            // Length is the text length of the offending token; for an EOF token this is the
            // length of its display text.
            message.Length = offendingSymbol.Text.Length;
            // The message is ANTLR's own English text and is stored without change.
            message.Description = msg;
            // Errors are appended to the caller's list in the order the parser reports them, so
            // they are not sorted.
            this.errorList.Add(message);
        }
    }
}
