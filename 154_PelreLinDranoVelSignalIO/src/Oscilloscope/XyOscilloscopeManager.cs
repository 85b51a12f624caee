/*
 * Keeps a process-wide registry of XyOscilloscope instances keyed by name, shared through a static
 * dictionary. Scopes built with isManaged register themselves here, and XyOscilloscope.Dispose
 * removes them. Adding a duplicate name, or removing or getting an unknown name, throws.
 * GetNoRepeatName lets loaders pick a free name before creating a scope.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
#endregion // Using Directives

namespace PelreLin.DranoVel.SignalIO.Oscilloscope
{
    public static class XyOscilloscopeManager
    {
        private static Dictionary<string, XyOscilloscope> oscilloscopes;
        public static int Count
        {
            get { return oscilloscopes.Count; }
        }

        static XyOscilloscopeManager()
        {
            oscilloscopes = new Dictionary<string, XyOscilloscope>();
        }

        public static void AddOscilloscope(XyOscilloscope oscilloscope)
        {
            if (oscilloscopes.ContainsKey(oscilloscope.Name))
                throw new Exception("Repeat scope name");

            oscilloscopes.Add(oscilloscope.Name, oscilloscope);
        }

        public static void RemoveOscilloscope(string name)
        {
            if (oscilloscopes.ContainsKey(name) == false)
                throw new Exception("Not name");

            oscilloscopes.Remove(name);
        }

        public static XyOscilloscope GetOscilloscope(string name)
        {
            if (oscilloscopes.ContainsKey(name) == false)
                throw new Exception("Not name");

            return oscilloscopes[name];
        }

        /// <summary>
        /// Negative indexes pass this check and are rejected by ElementAt. The order follows the
        /// dictionary's enumeration.
        /// </summary>
        public static XyOscilloscope GetOscilloscope(int index)
        {
            if (index >= Count)
                throw new Exception("Over index");

            return oscilloscopes.ElementAt(index).Value;
        }

        /// <summary>
        /// Returns the name unchanged when it is free. Otherwise it appends 0, 1, and so on.
        /// Example: with "Scope" and "Scope0" registered (Count 2), it tries Scope0, then returns
        /// Scope1.
        /// </summary>
        public static string GetNoRepeatName(string name)
        {
            string oscilloscopeName = name;
            if (oscilloscopes.ContainsKey(name) == true)
            {
                for (int i = 0; i < Count; i++)
                {
                    oscilloscopeName = name + i.ToString();
                    if (oscilloscopes.ContainsKey(oscilloscopeName) == false)
                        break;
                }
            }

            return oscilloscopeName;
        }
    }
}
