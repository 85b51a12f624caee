using System;
using System.Collections.Generic;
using PelreLin.DranoVel.LCWizard.Interface;

namespace PelreLin.DranoVel.LCWizard
{
    /// <summary>
    /// A node of the wizard's tree: its name, the view shown when it is selected and its child
    /// groups.
    /// </summary>
    public class LCParameterGroup : ILCParameterGroup
    {
        public LCParameterGroup(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public List<ILCParameterGroup> ChildrenGroup { get; } = new List<ILCParameterGroup>();

        public object View { get; set; }

        public void AddChild(ILCParameterGroup child)
        {
            ChildrenGroup.Add(child);
        }

        /// <summary>Disposes the children and the view.</summary>
        public void Dispose()
        {
            foreach (ILCParameterGroup child in ChildrenGroup)
            {
                child.Dispose();
            }
            ChildrenGroup.Clear();
            (View as IDisposable)?.Dispose();
            View = null;
        }
    }
}
