/*
 * Pairs the name of an interface with a type that implements it.
 */
using System;

namespace PelreLin.DranoVel.Solradex.Plugin
{
    public class SolradexPlugin
    {
        private string interfaceName;
        public string InterfaceName
        {
            get { return interfaceName; }
        }

        private Type type;
        public Type Type
        {
            get { return type; }
        }

        public SolradexPlugin(string interfaceName, Type type)
        {
            this.interfaceName = interfaceName;
            this.type = type;
        }
    }
}
