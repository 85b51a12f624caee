using SolsaVel.Common.Utility;
using PelreLin.Component.Common.Utils.Interface;
using System;

namespace SolsaVel.Programming.CFC.Command
{
    /// <summary>
    /// component class for receive application data change method
    /// </summary>
    public class ProgramModified : ICommponentDataChangedMethod
    {
        /// <summary>
        /// Held as a reference object so the host can share the same modified flag instance this
        /// class sets.
        /// </summary>
        private ReferenceBool _IsModify = new ReferenceBool(false);

        /// <summary>
        /// application give program modified event for CFC project.
        /// </summary>
        internal Action<IDataChangeAction> _AppDataChangeEvt;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProgramModified()
        {
        }

        /// <summary>
        /// Gets the is modify flag from application
        /// </summary>
        public ReferenceBool IsModified
        {
            get { return _IsModify; }
        }

        /// <summary>
        /// Informs the application data changed.
        /// </summary>
        /// <param name="action">The action.</param>
        public void InformApplicationDataChanged(IDataChangeAction action)
        {
            // The flag is set before the host callback runs, so it stays set even when no callback
            // is bound.
            this.IsModified.Value = true;
            // A null callback is skipped; the flag alone then records the change.
            this._AppDataChangeEvt?.Invoke(action);
        }
    }
}
