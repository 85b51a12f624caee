/*
 * Turns each ANTLR syntax error for one DUT into an ErrorMessage and appends it to a list owned by
 * the caller. DutBuilder passes its per-DUT list here, so syntax errors and later semantic errors
 * land in the same collection.
 */
using Antlr4.Runtime;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Error;
using System;
using System.Collections.Generic;
using System.IO;

namespace PelreLin.DranoVel.Programming.Checker.Dut
{
    public class DutErrorListener : BaseErrorListener
    {
        #region Constructors

        public DutErrorListener(PelreLin.DranoVel.Tag.DataType dataType, List<ErrorMessage> errorList)
        {
            this.errorList = errorList;
            this.dataType = dataType;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Line comes from ANTLR as 1-based and column as 0-based within the line. Offset is the
        /// offending token's character index in the DUT's code section.
        /// </summary>
        public override void SyntaxError(TextWriter output, IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            var errMsg = new ErrorMessage();
            errMsg.Source = dataType.Name;
            errMsg.SourceType = SourceType.Dut;
            errMsg.Line = line;
            errMsg.Column = charPositionInLine;
            errMsg.Offset = offendingSymbol.StartIndex;
            errMsg.ErrorCode = "0500.0242";

            // The EOF token's text is not source text, so its length is given as 0 and the error
            // marks a position rather than a span.
            if (offendingSymbol.Type == TokenConstants.EOF)
            {
                errMsg.Length = 0;
            }
            else
            {
                errMsg.Length = offendingSymbol.Text.Length;
            }

            errMsg.Description = msg;
            errorList.Add(errMsg);
        }
        #endregion

        #region Private Fields

        private List<ErrorMessage> errorList;
        private PelreLin.DranoVel.Tag.DataType dataType;

        #endregion
    }
}
