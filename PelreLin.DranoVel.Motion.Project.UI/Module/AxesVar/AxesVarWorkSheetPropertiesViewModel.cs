using System;
using System.ComponentModel;
using System.Windows.Input;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Motion.Project.UI.Module.AxesVar
{
    /// <summary>
    /// Model of the properties dialog of one axis sheet: its name and comment are edited here and
    /// written back to the sheet on confirm; a new name is checked as a new axis name is.
    /// </summary>
    public class AxesVarWorkSheetPropertiesViewModel : ViewModelBase, IDataErrorInfo
    {
        private readonly AxesVarWorkSheet axesVarWorkSheet;

        private readonly ProgrammingProject programmingProject;

        private readonly MotionProject motionProject;

        private readonly KeyWordManager keyWordManager;

        private string name;

        private string comment;

        private ICommand confirmCommand;

        private ICommand cancelCommand;

        public AxesVarWorkSheetPropertiesViewModel(AxesVarWorkSheet axesVarWorkSheet, ProgrammingProject programmingProject, MotionProject motionProject, KeyWordManager keyWordManager)
        {
            this.axesVarWorkSheet = axesVarWorkSheet;
            this.programmingProject = programmingProject;
            this.motionProject = motionProject;
            this.keyWordManager = keyWordManager;
            name = axesVarWorkSheet.Name;
            comment = axesVarWorkSheet.Comment;
        }

        public event EventHandler Confirmed;

        public event EventHandler Cancel;

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public string Comment
        {
            get { return comment; }
            set
            {
                if (comment != value)
                {
                    comment = value;
                    RaisePropertyChanged("Comment");
                }
            }
        }

        public uint AxesID
        {
            get { return axesVarWorkSheet.AxesID; }
        }

        public string AxisTypeName
        {
            get { return axesVarWorkSheet.AxisTypeName; }
        }

        public ICommand ConfirmCommand
        {
            get { return confirmCommand = confirmCommand ?? DelegateCommandFactory.Create(OnConfirm, CanConfirm); }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand = cancelCommand ?? DelegateCommandFactory.Create(OnCancel); }
        }

        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string columnName]
        {
            get { return columnName == "Name" ? Check() : string.Empty; }
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OnCancel();
            }
            else if (e.Key == Key.Return && CanConfirm())
            {
                OnConfirm();
            }
        }

        public bool CanConfirm()
        {
            return string.IsNullOrEmpty(Check());
        }

        public void OnConfirm()
        {
            axesVarWorkSheet.Name = name;
            axesVarWorkSheet.Comment = comment;
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Empty for a good name: the sheet's own name, or a valid identifier no other object of the
        /// motion project holds; else the message shown at the name box.
        /// </summary>
        private string Check()
        {
            if (name == axesVarWorkSheet.Name)
            {
                return string.Empty;
            }

            if (!IdentifierPattern.IsValidMultiLangIdentifier(name) || !IdentifierPattern.IsLengthUnderLimit(name)
                || (keyWordManager != null && !keyWordManager.IsValidObjectName(name)))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }

            if (motionProject.CheckIsObjectNameDuplicated(name))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
            }

            return string.Empty;
        }
    }
}
