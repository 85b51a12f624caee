/*
 * Pairs a Variable with the name of the property that changed; both are stored as given, without
 * checks, and exposed read-only.
 */
using PelreLin.DranoVel.Tag;
using System;

namespace PelreLin.DranoVel.Programming.Project.Function.Notify
{
    /// <summary>
    /// Reports which property of a variable changed, by the property's name.
    /// </summary>
    public class VariableModifiedEventArgs : EventArgs
    {
        private Variable variable;
        private string propertyName;

        public VariableModifiedEventArgs(Variable variable,string propertyName)
        {
            this.variable = variable;
            this.propertyName = propertyName;
        }

        public Variable Variable
        {
            get { return this.variable; }
        }

        /// <summary>
        /// Nothing checks that this names a real property of the variable, so null or empty strings
        /// pass through.
        /// </summary>
        public string PropertyName
        {
            get { return this.propertyName; }
        }
    }
}
