using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.Instance
{
    /// <summary>
    /// A program POU assigned to a task, written as a pouInstance element with the program's name.
    /// Active is the program's own Active flag.
    /// </summary>
    public class PouInstance : ViewModelBase
    {
        private POU pouType;
        private IecTask parentTask;

        public PouInstance(POU pouType, IecTask parentTask)
        {
            this.pouType = pouType;
            this.parentTask = parentTask;
        }

        public PouInstance(PouInstance copy, IecTask parentTask) : this(copy.pouType, parentTask)
        {
        }

        public POU POUType
        {
            get { return pouType; }
        }

        public IecTask ParentTask
        {
            get { return parentTask; }
        }

        public string Name
        {
            get { return pouType.Name; }
        }

        public bool Active
        {
            get { return pouType.Active; }
            set
            {
                if (pouType.Active != value)
                {
                    pouType.Active = value;
                    RaisePropertyChanged("Active");
                }
            }
        }

        /// <summary>Identity of the instance in the task tree.</summary>
        public System.Guid GlobalId { get; } = System.Guid.NewGuid();

        private string comment = string.Empty;

        /// <summary>The user's note on this instance in the task manager.</summary>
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

        public void AppendXml(XElement source)
        {
            XElement pouInstance = new XElement(PLCopenXMLTag.POUInstance);
            pouInstance.Add(new XAttribute(PLCopenXMLTag.Name, pouType.Name));
            pouInstance.Add(new XAttribute(PLCopenXMLTag.TypeName, pouType.Name));
            source.Add(pouInstance);
        }
    }
}
