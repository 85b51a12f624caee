using System;
using PelreLin.DIAStudio.Programming.Utility;
using PelreLin.DIAStudio.Programming.Utility.EventArg;
using PelreLin.DIAStudio.UIFramework.Mvvm;

namespace PelreLin.DIAStudio.Programming.Project.CodeWorkSheet
{
    public class TextWorkSheet : ViewModelBase
    {
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;
        private string text = null;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                // Every assignment marks the project as modified, even when the value is
                // unchanged.
                this.ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
                RaisePropertyChanged("Text");
            }
        }

        public TextWorkSheet()
        {
        }
        public void CleanProjectModifiedEvent()
        {
            // Drops all subscribers, so no later change notifies the project.
            this.ProjectModified = null;
        }

        #region ICodeWorkSheet Members
        public ICodeWorkSheet DeepCopy()
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
