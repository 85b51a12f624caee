/*
 * Lets outside code subscribe to a mouse-down notification that only this assembly can raise.
 */
namespace Obledex.GraphicEngine.CFC.GeneralHandler
{
    using System;

    public class InstructionWizardHandler
    {
        private Action _onMouseDown;

        public event Action OnMouseDownEvt
        {
            add => this._onMouseDown += value;
            remove => this._onMouseDown -= value;
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        internal void OnMouseDown() => this._onMouseDown?.Invoke();
    }
}
