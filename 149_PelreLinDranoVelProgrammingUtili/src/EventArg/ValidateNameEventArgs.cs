/*
 * Carries a name to validate; the name is fixed at construction, while handlers set IsNotValid and
 * add their messages to ErrorMessageList, which starts empty.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Utility.EventArg
{
    public class ValidateNameEventArgs : EventArgs
    {
        /// <summary>
        /// 錯誤訊息集合
        /// </summary>
        public List<string> ErrorMessageList { get; } = new List<string>();

        /// <summary>
        /// 物件名稱
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 命名無效
        /// </summary>
        public bool IsNotValid { get; set; }

        public ValidateNameEventArgs(string name)
        {
            this.Name = name;
        }
    }
}
