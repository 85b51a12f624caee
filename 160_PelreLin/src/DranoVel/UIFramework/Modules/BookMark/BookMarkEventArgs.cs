/*
 * Event data that carries one bookmark item, which only this class or subclasses can set, plus a
 * settable IsNewOpen flag.
 */
using System;

namespace PelreLin.DranoVel.UIFramework.Modules.BookMark
{
    public class BookMarkEventArgs : EventArgs
    {
        public bool IsNewOpen { get; set; }

        public IBookMarkItem Item { get; protected set; }

        public BookMarkEventArgs(IBookMarkItem item)
        {
            Item = item;
        }
    }
}
