using System;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Project
{
    /// <summary>
    /// Describes the arguments of a project node created event.
    /// </summary>
    public class ProjectNodeCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectNodeCreatedEventArgs"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="newProject">The new project.</param>
        /// <param name="projectNode">The project node.</param>
        public ProjectNodeCreatedEventArgs(object source, IProject newProject,ITreeNodeItem projectNode)
        {
            // No argument is checked for null, so listeners must allow for a null source, project
            // or node. The three values are fixed here because the properties have no setters.
            Source = source;
            NewProject = newProject;
            // The node is stored as given; nothing here checks that it shows NewProject.
            ProjectNode = projectNode;
        }

        /// <summary>
        /// Gets the source that raised the event.
        /// </summary>
        /// <value>The Source.</value>
        public object Source { get; }
        /// <summary>
        /// Gets the new project.
        /// </summary>
        /// <value>The new project.</value>
        public IProject NewProject { get; }
        /// <summary>
        /// Gets the project node.
        /// </summary>
        /// <value>The project node.</value>
        public ITreeNodeItem ProjectNode { get; }
    }
}
