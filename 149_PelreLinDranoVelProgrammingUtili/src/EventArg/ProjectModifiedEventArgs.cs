/*
 * Reports a project change with a recompile flag and a collection change action; AddIntoCallStack
 * appends names, in call order, to a list created per instance, which CallStack exposes by
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PelreLin.DranoVel.Programming.Utility.EventArg
{
    public class ProjectModifiedEventArgs : EventArgs
    {
        private List<string> callStack = new List<string>();

        public ProjectModifiedEventArgs(bool isNeedToReCompile)
        {
            IsNeedToReCompile = isNeedToReCompile;
        }

        public List<string> CallStack
        {
            get
            {
                return this.callStack;
            }
        }

        public bool IsNeedToReCompile { get; set; }

        public NotifyCollectionChangedAction Action { get; set; }

        public void AddIntoCallStack(string name)
        {
            this.callStack.Add(name);
        }
    }
}
