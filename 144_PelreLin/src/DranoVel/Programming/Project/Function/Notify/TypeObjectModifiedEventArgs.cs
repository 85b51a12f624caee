/*
 * Carries the data for a notification that an object in a type scope changed name: the scope, the
 * name before and the name after. The constructor fixes all three values, the properties only read
 * them, and no value is checked, so nulls are stored as given.
 */
using PelreLin.DranoVel.Tag;
using System;

namespace PelreLin.DranoVel.Programming.Project.Function.Notify
{
    public class TypeObjectModifiedEventArgs : EventArgs
    {
        private TypeObjectScope scope;
        private string oldObjectName;
        private string newObjectName;

        public TypeObjectModifiedEventArgs(TypeObjectScope scope, string oldObjectName,string newObjectName)
        {
            this.scope = scope;
            this.oldObjectName = oldObjectName;
            this.newObjectName = newObjectName;
        }

        public TypeObjectScope Scope
        {
            get { return this.scope; }
        }

        public string OldObjectName
        {
            get { return this.oldObjectName; }
        }

        public string NewObjectName
        {
            get { return this.newObjectName; }
        }
    }
}
