/*
 * Runs a shift-reduce pass over ladder objects. Each shifted object first triggers its action
 * hook, found by reflection on the action object, and then either a Reduce method found for its
 * type rewrites the stack or the object is pushed. The stack is a list whose end is the top. Hooks
 * read it through GetStackElementAt and GetStackCount, while Reduce methods change it through the
 * internal push, pop and clear.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PelreLin.DranoVel.Programming.Project.Translation.LD
{
    public class LdSematicParser
    {
        private LDBaseAction action;
        private List<ILDObject> ldObjStack = new List<ILDObject>();

        public LdSematicParser(LDBaseAction action)
        {
            this.action = action;
            // Runs for each graph object type before any Shift can happen.
            typeof(Contact).UpdateExtensionMethod();
            typeof(Coil).UpdateExtensionMethod();
            typeof(Macro).UpdateExtensionMethod();
            typeof(LeftPowerRail).UpdateExtensionMethod();
            typeof(RightPowerRail).UpdateExtensionMethod();
            typeof(EmptyObject).UpdateExtensionMethod();
            typeof(VerticalLine).UpdateExtensionMethod();
            typeof(Block).UpdateExtensionMethod();
            typeof(InVariablesMarco).UpdateExtensionMethod();
            typeof(OutVariablesMarco).UpdateExtensionMethod();
        }

        public void Shift(ILDObject ldObj)
        {
            // The hook runs before Reduce or the push, so it still sees the stack as it was, e.g.
            // a Macro hook can read the cells that Reduce is about to pop.
            this.Action(ldObj);
            if (!this.Reduce(ldObj))
            {
                StackPush(ldObj);
            }
        }

        private void Action(ILDObject ldObj)
        {
            string actionName = string.Format("{0}Action", ldObj.GetType().Name);
            // For a Contact this looks up "ContactAction"; GetMethod sees public methods of the
            // runtime type, and a type with no such method is skipped without error.
            MethodInfo methodInfo = this.action.GetType().GetMethod(actionName);
            if (methodInfo != null)
            {
                // Exceptions thrown inside a hook arrive wrapped by reflection; TranslateToSt
                // unwraps them.
                methodInfo.Invoke(this.action, new object[]
				{
					ldObj,
					this
				});
            }
        }

        private bool Reduce(ILDObject ldObj)
        {
            MethodInfo methodInfo = ldObj.GetType().GetExtensionMethod("Reduce");
            if (methodInfo != null)
            {
                // Invoked with a null target as a static method, with the object first and this
                // parser second, matching the Reduce signatures.
                methodInfo.Invoke(null, new object[]
				{
					ldObj,
					this
				});
                return true;
            }
            return false;
        }

        public ILDObject GetStackElementAt(int idx)
        {
            // idx counts down from the top: with 4 entries, idx 0 gives index 3 and idx 1 gives
            // index 2; idx 4 or more returns null.
            if (this.ldObjStack.Count - 1 - idx >= 0)
            {
                return this.ldObjStack[this.ldObjStack.Count - 1 - idx];
            }
            return null;
        }

        public int GetStackCount()
        {
            return this.ldObjStack.Count;
        }

        internal void StackPush(ILDObject ldObj)
        {
            this.ldObjStack.Add(ldObj);
        }

        internal ILDObject StackPop()
        {
            // Last throws InvalidOperationException on an empty stack, so a Reduce that pops more
            // than is present fails here.
            ILDObject result = this.ldObjStack.Last<ILDObject>();
            this.ldObjStack.Remove(this.ldObjStack.Last<ILDObject>());
            return result;
        }

        internal void StackClear()
        {
            this.ldObjStack.Clear();
        }
    }
}
