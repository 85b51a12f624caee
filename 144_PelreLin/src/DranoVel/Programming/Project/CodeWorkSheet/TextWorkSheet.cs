/*
 * Base view model that keeps a worksheet's text as a single string. Every assignment to Text, even
 * of the same value, raises ProjectModified with true and then a Text property change.
 * CleanProjectModifiedEvent removes every ProjectModified subscriber at once.
 */
using System;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    public class TextWorkSheet : ViewModelBase
    {
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;
        /// <summary>
        /// Starts as null, which the derived sheets treat as having no text to serialize or search.
        /// </summary>
        private string text = null;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                this.ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
                RaisePropertyChanged("Text");
            }
        }

        public TextWorkSheet()
        {
        }
        public void CleanProjectModifiedEvent()
        {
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
