/*
 * Gathers compiler diagnostics and counts them by severity. The event-args class hands a finished
 * result to success handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.CornerProgramming.Compilation
{
    public class CornerCompileResult
    {
        /// <summary>
        /// Returns the live list, not a copy, so later Add or ClearResult calls show through to
        /// callers.
        /// </summary>
        public IEnumerable<ErrorMessage> ErrorMessageList => errorMessageList;

        /// <summary>
        /// Both counts rescan the list on every read. Items of any other type count toward neither
        /// total.
        /// </summary>
        public int ErrorCount => errorMessageList.Where(e => e.ItemType == ErrorListItemType.Error).Count();

        public int WarningCount => errorMessageList.Where(e => e.ItemType == ErrorListItemType.Warning).Count();

        List<ErrorMessage> errorMessageList = new List<ErrorMessage>();

        public void ClearResult()
        {
            errorMessageList.Clear();
        }

        public void Add(ErrorMessage msg)
        {
            errorMessageList.Add(msg);
        }
    }

    public class CornerCompileSuccessEvenArgs : EventArgs
    {
        public CornerCompileSuccessEvenArgs(CornerCompileResult result)
        {
            Result = result;
        }

        public CornerCompileResult Result { get; private set; }
    }
}
