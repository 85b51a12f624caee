/*
 * Event data for adding or removing a variable: the scope, an owner string and the variable
 * itself. The constructor sets all three once, getter-only properties expose them, and no value is
 * checked.
 */
using PelreLin.DranoVel.Tag;
using System;

namespace PelreLin.DranoVel.Programming.Project.Function.Notify
{
    public class VarAddRemoveEventArgs : EventArgs
    {
        private Scope scope;
        private string owner;
        private Variable variable;

        public VarAddRemoveEventArgs(Scope scope, string owner, Variable variable)
        {
            this.scope = scope;
            this.owner = owner;
            this.variable = variable;
        }

        public Scope Scope
        {
            get { return this.scope; }
        }

        public string Owner
        {
            get { return this.owner; }
        }

        public Variable Variable
        {
            get { return this.variable; }
        }
    }
}
