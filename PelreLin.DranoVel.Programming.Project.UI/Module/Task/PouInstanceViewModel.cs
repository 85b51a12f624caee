using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    /// <summary>
    /// A POU instance under its task in the task manager tree.
    /// </summary>
    public class PouInstanceViewModel : ViewModelBase
    {
        public PouInstanceViewModel(PouInstance pouInstance, IecTaskViewModel parentTaskViewModel)
        {
            PouInstance = pouInstance;
            ParentTaskViewModel = parentTaskViewModel;
        }

        public PouInstance PouInstance { get; }

        public IecTaskViewModel ParentTaskViewModel { get; }

        public POU POUType => PouInstance.POUType;

        public string Name => PouInstance.Name;

        public bool Active
        {
            get => PouInstance.Active;
            set { PouInstance.Active = value; RaisePropertyChanged(nameof(Active)); }
        }

        public string Comment
        {
            get => PouInstance.Comment;
            set { PouInstance.Comment = value; RaisePropertyChanged(nameof(Comment)); }
        }

        public UndoableActionManager UndoActionManager { get; set; }

        /// <summary>Gives the tooltip of the instance (the node layer name; set by the PLC task view manager, 123).</summary>
        public System.Func<object> GetToolTip { get; set; }
    }
}
