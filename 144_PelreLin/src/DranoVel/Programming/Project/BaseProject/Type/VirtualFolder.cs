/*
 * Groups XML objects under a named folder with its own id and comment. Changing the name or the
 * comment raises ProjectModified, and a name change also raises PropertyChanged.
 */
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
namespace PelreLin.DranoVel.Programming.Project.BaseProject.Type
{
    public class VirtualFolder : ViewModelBase
    {
        private string name;
        private System.Guid guid;
        private string comment;

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Assigning the same name raises nothing. A new name is raised first as
                // PropertyChanged and then as ProjectModified, whose call stack holds the new
                // name.
                if (name != value)
                {
                    this.name = value;
                    this.RaisePropertyChanged("Name");
                    ProjectModifiedEventArgs e = new ProjectModifiedEventArgs(false);
                    e.AddIntoCallStack(this.Name);
                    this.ProjectModified?.Invoke(this, e);
                }

            }
        }

        public System.Guid globalId
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                // Unlike Name, a new comment raises no PropertyChanged, only ProjectModified
                // tagged with the folder's current name.
                if (comment != value)
                {
                    this.comment = value;
                    ProjectModifiedEventArgs e = new ProjectModifiedEventArgs(false);
                    e.AddIntoCallStack(this.Name);
                    this.ProjectModified?.Invoke(this, e);
                }
            }
        }

        /// <summary>Whether the folder's content is active; the folder node listens for its change.</summary>
        public bool Active { get; set; } = true;

        public ObservableCollection<IXMLObject> PouNode { get; set; }

        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Each folder gets a fresh Guid here, which globalId can overwrite afterwards.
        /// </summary>
        public VirtualFolder()
        {
            PouNode = new ObservableCollection<IXMLObject>();

            guid = System.Guid.NewGuid();

        }
    }
}
