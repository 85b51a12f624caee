/*
 * Edit model for a project's description, author and company. The constructor copies the current
 * values from the project, and the bound properties hold the edits. The confirm command writes
 * back only the values that differ, marks the project modified if any did, then raises Comfirm.
 * Cancel writes nothing and raises Cancel.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows.Input;

namespace PelreLin.DranoVel.Project.View
{
    /// <summary>
    /// 工程屬性界面的數據模型
    /// </summary>
    public class ProjectPropertiesViewModel : NotifyPropertyChanged
    {
        #region field
        
        private string _author;
        
        private string _company;
        
        private string _description;

        private Project _project;

        #endregion

        #region contrustor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectPropertiesViewModel"/> class.
        /// </summary>
        public ProjectPropertiesViewModel(IProject project)
        {
            this.CancelCommand = DelegateCommandFactory.Create(this.OnCancel);
            this.ConfirmCommand = DelegateCommandFactory.Create(this.OnConfirm);

            // A project that is not the concrete Project type leaves every field null and makes
            // each later update a no-op.
            this._project = project as Project;
            if (this._project != null)
            {
                // Name is read-only here and is not written back on confirm.
                this.Name = this._project.DisplayName;
                this.Description = this._project.ProjectDescription;
                this.Author = this._project.ProjectAuthor;
                this.Company = this._project.ProjectCompany;
            }
        }

        #endregion

        #region property

        /// <summary>
        /// 取消按鈕事件
        /// </summary>
        public event Action Cancel;
        
        /// <summary>
        /// 確認按鈕事件
        /// </summary>
        public event Action Comfirm;
        
        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }
        
        /// <summary>
        /// Gets or sets the author.
        /// </summary>
        public string Author
        {
            get
            {
                return this._author;
            }

            set
            {
                this.Set(ref this._author, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the company.
        /// </summary>
        public string Company
        {
            get
            {
                return this._company;
            }

            set
            {
                this.Set(ref this._company, value);
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get 
            {
                return this._description;
            }
            set 
            {
                this.Set(ref this._description, value);
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Gets the confirm command.
        /// </summary>
        public ICommand ConfirmCommand { get; }

        #endregion

        //Event--------------------------------------------------------------------------------------------

        /// <summary>
        /// 單擊取消按鈕觸發事件
        /// </summary>
        private void OnCancel()
        {
            this.Cancel?.Invoke();
        }

        /// <summary>
        /// 單擊確認按鈕觸發事件
        /// </summary>
        private void OnConfirm()
        {
            // The non-short-circuit |= runs all three updates even after one of them reports a
            // change.
            bool isModified = false;

            //描述
            isModified |= this.UpdateProject(x => x.ProjectDescription, this.Description);

            //作者
            isModified |= this.UpdateProject(x => x.ProjectAuthor, this.Author);

            //公司
            isModified |= this.UpdateProject(x => x.ProjectCompany, this.Company);

            // SetIsModified is called only when at least one value changed; for example, editing
            // just the author marks the project modified once.
            if (isModified)
            {
                this._project.SetIsModified(true);
            }

            // Comfirm is raised whether or not anything changed.
            this.Comfirm?.Invoke();
        }

        /// <summary>
        /// Writes one Project property through reflection and reports whether the value actually
        /// changed.
        /// </summary>
        private bool UpdateProject<TValue>(
            System.Linq.Expressions.Expression<Func<Project, TValue>> memberLamda,
            TValue value)
        {
            // The lambda must be a plain property access such as x => x.ProjectAuthor; any other
            // shape yields false and nothing is written.
            var property = (memberLamda.Body as System.Linq.Expressions.MemberExpression)?.Member as System.Reflection.PropertyInfo;
            if (property == null || this._project == null)
            {
                return false;
            }

            var originalValue = property.GetValue(this._project);

            // object.Equals treats two nulls as equal but null and an empty string as different,
            // so replacing null with an empty string counts as a change.
            if (object.Equals(originalValue, value))
            {
                return false;
            }

            property.SetValue(this._project, value);
            return true;
        }
    }
}
