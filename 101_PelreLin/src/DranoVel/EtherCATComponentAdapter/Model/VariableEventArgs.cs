/*
 * Event data that carries the previous device variable name and the previous module variable
 * names, set in the constructor and read-only afterward.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.EtherCATComponentAdapter.Model
{
    public class VariableEventArgs : EventArgs
    {
        public VariableEventArgs(
            string oldDevVar,
            IEnumerable<string> oldModuleVar)
        {
            OldDevVar = oldDevVar;
            OldModulesVar = oldModuleVar;
        }

        public string OldDevVar { get; private set; }

        /// <summary>
        /// Keeps the passed sequence reference as given, so later changes to that source show up in
        /// reads.
        /// </summary>
        public IEnumerable<string> OldModulesVar { get; private set; }
    }
}
