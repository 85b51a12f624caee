using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    /// <summary>
    /// Properties of a POU, function block or method: name and comment, written back on confirm.
    /// A library POU (libPrjLibrary set) or a read-only POU keeps its name.
    /// </summary>
    public class PouPropertiesViewModel : PropertiesDialogViewModel
    {
        readonly POU pou;
        readonly ProgrammingProjectFunction programmingFunction;
        readonly ProgrammingLibrary library;

        public PouPropertiesViewModel(POU pou, ProgrammingProjectFunction programmingFunction, ProgrammingLibrary libPrjLibrary)
        {
            this.pou = pou;
            this.programmingFunction = programmingFunction;
            this.library = libPrjLibrary;
            Name = pou.Name;
            Comment = pou.Comment;
        }

        public event EventHandler PasswordFocuse;

        /// <summary>Called after a confirm, so the task view shows the new name.</summary>
        public Action RenewTaskView { get; set; }

        public bool IsStandardProject { get; set; }

        public bool IsSupportOOP { get; set; }

        public ObservableCollection<AccessSpecifier> AccessSpecifierSupportList { get; set; }

        public bool IsNameEditable => library == null && !pou.IsReadOnly;

        protected override void Save()
        {
            if (IsNameEditable && Name != pou.Name)
                pou.Name = Name;
            pou.Comment = Comment;
            RenewTaskView?.Invoke();
        }

        /// <summary>Keeps the dialog's values in step with changes made to the POU while it is open.</summary>
        public void OnPouPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(POU.Name))
                Name = pou.Name;
            else if (e.PropertyName == nameof(POU.Comment))
                Comment = pou.Comment;
            RaisePropertyChanged(e.PropertyName);
        }

        /// <summary>Asks the view to put the focus on the password tab.</summary>
        public void FocusPassword() => PasswordFocuse?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Properties of an SFC transition: name and comment.</summary>
    public class TransPropertiesViewModel : PropertiesDialogViewModel
    {
        readonly Transition transition;

        public TransPropertiesViewModel(Transition transition, ProgrammingProject project, KeyWordManager keyWordManager, DeviceInfoObject deviceInfoObject)
        {
            this.transition = transition;
            Name = transition.Name;
            Comment = transition.Comment;
        }

        protected override void Save()
        {
            transition.Name = Name;
            transition.Comment = Comment;
        }
    }

    /// <summary>Properties of an SFC action: name and comment.</summary>
    public class ActionPropertiesViewModel : PropertiesDialogViewModel
    {
        readonly SfcAction action;

        public ActionPropertiesViewModel(SfcAction action, ProgrammingProject project, KeyWordManager keyWordManager, DeviceInfoObject deviceInfoObject)
        {
            this.action = action;
            Name = action.Name;
            Comment = action.Comment;
        }

        protected override void Save()
        {
            action.Name = Name;
            action.Comment = Comment;
        }
    }

    /// <summary>
    /// New action of an SFC POU: a name not yet used by the POU's actions and a language; on add
    /// the action is made by the programming factory and put into the POU's action list.
    /// </summary>
    public class NewActionViewModel : ViewModelBase
    {
        readonly POU sfcPou;
        readonly IProgrammingFactory factory;

        public NewActionViewModel(POU sfcPou, IProgrammingFactory factory, IPouOptionManager pouOptionManager, KeyWordManager keyWordManager, string editActionName)
        {
            this.sfcPou = sfcPou;
            this.factory = factory;
            EditActionName = editActionName;
            Name = editActionName;
        }

        public event Action<SfcAction> AddAction;
        public event Action<SfcActionInfo> AddActionInfo;
        public event EventHandler Cancel;

        public string EditActionName { get; }

        public string Name { get; set; }

        public ProgrammingLanguage Language { get; set; } = ProgrammingLanguage.ST;

        public bool IsShowActionQualify { get; set; }

        public ActionQualifier ActionQualifier { get; set; } = ActionQualifier.N;

        public int? Time { get; set; }

        public bool CanAdd() => !string.IsNullOrWhiteSpace(Name) && !sfcPou.ActionManager.IsActionExist(Name);

        public ICommand AddActionCommand => DelegateCommandFactory.Create(OnAdd, CanAdd);

        public ICommand CancelCommand => DelegateCommandFactory.Create(() => Cancel?.Invoke(this, EventArgs.Empty));

        public void OnAdd()
        {
            SfcAction action = factory.GetAction(Name, Language);
            sfcPou.ActionManager.ActionList.Add(action);
            if (IsShowActionQualify)
                AddActionInfo?.Invoke(new SfcActionInfo(action, ActionQualifier, Time));
            AddAction?.Invoke(action);
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Cancel?.Invoke(this, EventArgs.Empty);
            else if (e.Key == Key.Return && CanAdd())
                OnAdd();
        }
    }

    /// <summary>
    /// New transition of an SFC POU: a name not yet used by the POU's transitions and a language;
    /// on add the transition is made by the programming factory and put into the POU's list.
    /// </summary>
    public class NewTransitionVeiwModel : ViewModelBase
    {
        readonly POU sfcPou;
        readonly IProgrammingFactory factory;

        public NewTransitionVeiwModel(POU sfcPou, IProgrammingFactory factory, IPouOptionManager pouOptionManager, KeyWordManager keyWordManager, string editTransitionName)
        {
            this.sfcPou = sfcPou;
            this.factory = factory;
            Name = editTransitionName;
        }

        public event Action<Transition> AddTransition;
        public event EventHandler Cancel;

        public string Name { get; set; }

        public ProgrammingLanguage Language { get; set; } = ProgrammingLanguage.ST;

        public bool CanAdd() => !string.IsNullOrWhiteSpace(Name) && !sfcPou.TransitionManager.IsTransitionExist(Name);

        public ICommand AddTransitionCommand => DelegateCommandFactory.Create(OnAdd, CanAdd);

        public ICommand CancelCommand => DelegateCommandFactory.Create(() => Cancel?.Invoke(this, EventArgs.Empty));

        public void OnAdd()
        {
            Transition transition = factory.GetTransition(Name, Language);
            sfcPou.TransitionManager.TransitionList.Add(transition);
            AddTransition?.Invoke(transition);
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Cancel?.Invoke(this, EventArgs.Empty);
            else if (e.Key == Key.Return && CanAdd())
                OnAdd();
        }
    }
}
