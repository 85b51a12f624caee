using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.Instance
{
    /// <summary>
    /// A program of the project in the task manager's list of programs, with whether a task runs
    /// it.
    /// </summary>
    public class UnassignedPOU : NotifyPropertyChanged
    {
        private bool isAssigned;

        public UnassignedPOU(POU pou, bool isAssigned = false)
        {
            POUBase = pou;
            this.isAssigned = isAssigned;
        }

        public POU POUBase { get; }

        public bool IsAssigned
        {
            get { return isAssigned; }
            set
            {
                if (isAssigned != value)
                {
                    isAssigned = value;
                    RaisePropertyChanged("IsAssigned");
                }
            }
        }
    }
}
