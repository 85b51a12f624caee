/*
 * Declares a disposable, named node in a tree of parameter groups. ChildrenGroup lists nested
 * groups, AddChild takes a further group, and View holds an untyped object for the node.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 參數群組清單
    /// </summary>
    public interface ILCParameterGroup : IDisposable
    {
        #region Properties
        string Name { get; set; }

        List<ILCParameterGroup> ChildrenGroup { get; }

        object View { get; set; }
        #endregion

        #region Op Method
        void AddChild(ILCParameterGroup child);

        /// <summary>
        /// 釋放參數群組
        /// </summary>
        new void Dispose();
        #endregion
    }
}
