using System;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    /// <summary>
    /// One row of the breakpoint window: where the breakpoint stands and the commands of its
    /// context menu.
    /// </summary>
    public class BreakPointItem : NotifyPropertyChangedModel
    {
        private readonly BreakPointCollection owner;

        private ICommand deleteBreakPointCommand;

        private ICommand clearAllBreakPointCommand;

        public BreakPointItem(BreakPointCollection owner, ProgramLocation location, string description)
        {
            this.owner = owner;
            ProgramLocation = location;
            Description = description;
        }

        public ProgramLocation ProgramLocation { get; }

        /// <summary>
        /// The text shown for the location (the collection's description function, else the
        /// location's own display string).
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Removes this breakpoint (asks the controller first, like the editors do).
        /// </summary>
        public ICommand DeleteBreakPointCommand
        {
            get { return deleteBreakPointCommand = deleteBreakPointCommand ?? DelegateCommandFactory.Create(() => owner?.OnDeleteBreakPoint(ProgramLocation)); }
        }

        public ICommand ClearAllBreakPointCommand
        {
            get { return clearAllBreakPointCommand = clearAllBreakPointCommand ?? DelegateCommandFactory.Create(() => owner?.OnClearAllBreakPoint()); }
        }
    }
}
