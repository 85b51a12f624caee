/*
 * Event data for a variable rename, holding the scope, the variable, its old and new names, and an
 * owner string taken from the variable when the event is built.
 */
using PelreLin.DranoVel.Tag;
using System;

namespace PelreLin.DranoVel.Programming.Project.Function.Notify
{
    public class VarModifiedEventArgs : EventArgs
    {
        private Scope scope;
        private Variable variable;
        private string owner;
        private string oldVarName;
        private string newVarName;

        public VarModifiedEventArgs(Scope scope,Variable variable,string oldVarName,string newVarName)
        {
            this.scope = scope;
            this.variable = variable;
            // Owner is copied from variable.VarWorkSheetName at construction, so a null variable
            // throws NullReferenceException here, and a later change to that property does not
            // show up in Owner.
            this.owner = variable.VarWorkSheetName;
            this.oldVarName = oldVarName;
            this.newVarName = newVarName;
        }

        public Scope Scope
        {
            get { return this.scope; }
        }

        public Variable Variable
        {
            get{ return this.variable; }
        }

        public string Owner
        {
            get { return this.owner;}
        }

        public string OldVarName
        {
            get { return this.oldVarName; }
        }

        public string NewVarName
        {
            get { return this.newVarName; }
        }
    }
}
