// Stand-in for DevExpress Xpf.Core workspaces: a workspace is the place (parent group) of each named docking item.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using DevExpress.Xpf.Docking;

namespace DevExpress.Xpf.Core
{
    public interface IWorkspaceManager
    {
        void CaptureWorkspace(string name);

        void SaveWorkspace(string name, object path);

        bool LoadWorkspace(string name, object path);

        void ApplyWorkspace(string name);
    }

    public class WorkspaceManager : IWorkspaceManager
    {
        private readonly DependencyObject target;
        private readonly Dictionary<string, Dictionary<string, string>> workspaces = new Dictionary<string, Dictionary<string, string>>();

        private WorkspaceManager(DependencyObject target)
        {
            this.target = target;
        }

        /// <summary>The workspace manager of the element (the docking host inside it).</summary>
        public static IWorkspaceManager GetWorkspaceManager(DependencyObject target)
        {
            return new WorkspaceManager(target);
        }

        private DockLayoutManager Manager => Find(target);

        private static DockLayoutManager Find(DependencyObject element)
        {
            if (element is DockLayoutManager manager)
            {
                return manager;
            }
            return LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>().Select(Find).FirstOrDefault(m => m != null);
        }

        /// <summary>Records the group of every named item.</summary>
        public void CaptureWorkspace(string name)
        {
            workspaces[name] = Manager.GetItems()
                .Where(i => !string.IsNullOrEmpty(i.Name) && i.Parent != null && !string.IsNullOrEmpty(i.Parent.Name))
                .ToDictionary(i => i.Name, i => i.Parent.Name);
        }

        public void SaveWorkspace(string name, object path)
        {
            new XElement("Workspace", workspaces[name].Select(p => new XElement("Item", new XAttribute("Name", p.Key), new XAttribute("Parent", p.Value)))).Save((string)path);
        }

        /// <summary>Reads a saved workspace; false when the file is not one.</summary>
        public bool LoadWorkspace(string name, object path)
        {
            try
            {
                XElement root = XElement.Load((string)path);
                workspaces[name] = root.Elements("Item").ToDictionary(e => (string)e.Attribute("Name"), e => (string)e.Attribute("Parent"));
                return root.Name == "Workspace";
            }
            catch (System.Exception e) when (e is System.IO.IOException || e is System.Xml.XmlException || e is System.ArgumentException || e is System.NullReferenceException)
            {
                return false;
            }
        }

        /// <summary>Moves every recorded item into its recorded group.</summary>
        public void ApplyWorkspace(string name)
        {
            if (!workspaces.TryGetValue(name, out Dictionary<string, string> places))
            {
                return;
            }
            List<BaseLayoutItem> items = Manager.GetItems().ToList();
            foreach (KeyValuePair<string, string> place in places)
            {
                BaseLayoutItem item = items.FirstOrDefault(i => i.Name == place.Key);
                LayoutGroup group = items.FirstOrDefault(i => i.Name == place.Value) as LayoutGroup;
                if (item != null && group != null && item.Parent != group)
                {
                    group.Items.Add(item);
                }
            }
        }
    }
}
