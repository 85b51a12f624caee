/*
 * Holds one connection mode choice: its display text, stored in DisplayName from the view-model
 * base, and a connection path string. DeepClone builds a new instance from both values, and
 * IsTagMode tells whether the path marks tag mode.
 */
using System;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public class ConnectionMode:UIFramework.UIViewModelBase
    {
        private string connectionPath;

        public string CurConnectionMode
        {
            get { return this.DisplayName; }
        }


        public static String SYMBOL_ANSI
        {
            get { return "SYMBOL_ANSI"; }
        }

        public string ConnectionPath
        {
            get { return connectionPath; }
        }

        public ConnectionMode(string connectionMode, string connectionPath)
        {
            DisplayName = string.Copy(connectionMode);
            this.connectionPath = connectionPath;
        }

        public ConnectionMode DeepClone()
        {
            return new ConnectionMode(this.DisplayName, this.connectionPath);
        }

        /// <summary>
        /// 模板带有Tag信息且为标签模式
        /// </summary>
        /// <returns></returns>
        public bool IsTagMode()
        {
            // A null or empty path fails the first test and yields false; otherwise only an exact,
            // case-sensitive match with the literal "SYMBOL_ANSI" returns true.
            if (!string.IsNullOrEmpty(connectionPath)
                && connectionPath == SYMBOL_ANSI)
            {
                return true;
            }
            return false;
        }
    }
}
