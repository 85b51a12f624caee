/*
 * Holds registered plugin entries in insertion order. Find creates an instance of each type in
 * turn to compare names, so every type checked before a match gets constructed.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Solradex.Plugin
{
    public class SolradexPluginCollection : System.Collections.CollectionBase
    {
        public void Add(SolradexPlugin pluginToAdd)
        {
            this.List.Add(pluginToAdd);
        }
        public void Remove(SolradexPlugin pluginToRemove)
        {
            this.List.Remove(pluginToRemove);
        }

        public bool Find(string pluginName, out ISolradexPlugin instance)
        {
            bool find = false;
            instance = null;
            foreach (SolradexPlugin plugin in this.List)
            {
                // Needs a public parameterless constructor and a type that implements
                // ISolradexPlugin, or this line throws.
                ISolradexPlugin solradexInstance = (ISolradexPlugin)Activator.CreateInstance(plugin.Type);
                // A case-sensitive match on either the simple type name or the instance's Name.
                // The first match wins.
                if (plugin.Type.Name.Equals(pluginName) || solradexInstance.Name.Equals(pluginName))
                {
                    find = true;
                    instance = solradexInstance;
                    break;
                }
            }
            return find;
        }
    }
}
