/*
 * Pairs a Transition with a Checked flag for binding; the setter raises a notification on every
 * assignment, even when the value does not change.
 */
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT.InitCommand
{
    public class TransitionItem : SolsaVel.Common.Utility.PropertyObservable
    {
        public TransitionItem(Transition transition)
        {
            Transition = transition;
        }

        private bool _checked;
        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                OnPropertyChanged(nameof(Checked));
            }
        }

        public Transition Transition { get; }
    }
}
