using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Cmd = PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Saving and loading the topology (through 094's FileFormatRepositoy and 151's loaders), the shell's edit
    /// commands and disposal. Undo/redo replays the additions and removals of diagram items.
    /// </summary>
    public partial class NetworkTopologyViewModel
    {
        private readonly Stack<KeyValuePair<bool, IList>> undoItems = new Stack<KeyValuePair<bool, IList>>();
        private readonly Stack<KeyValuePair<bool, IList>> redoItems = new Stack<KeyValuePair<bool, IList>>();
        private bool isReplaying;
        private ICommand undoCommand, redoCommand, selectAllCommand;

        public ScrollViewer ScrollViewer { get => scrollviewer; set => scrollviewer = value; }

        public ICommand UndoCommand => undoCommand ?? (undoCommand = new DelegateCommand(() => Replay(undoItems, redoItems), () => undoItems.Count > 0));

        public ICommand RedoCommand => redoCommand ?? (redoCommand = new DelegateCommand(() => Replay(redoItems, undoItems), () => redoItems.Count > 0));

        public ICommand SelectAllCommand => selectAllCommand ?? (selectAllCommand = new DelegateCommand(() => SelectAll(), () => Items.Any()));

        /// <summary>Writes the topology to &lt;project&gt;/NetworkTopology/NetworkTopology.dianwcfg.</summary>
        public void AppendXml(object directorySource)
        {
            fileFormatRepositoy.SaveNwToplogyXml(directorySource, NetworkLines, NetworkDevices, CANopenNetworkInfos, RTUMasterRelationDict);
        }

        /// <summary>Reads the topology file of the project directory and loads it like a project structure.</summary>
        public void LoadXml(object directorySource)
        {
            Project_NetworkTopology projectNw = new Project_NetworkTopology();
            if (new LoadXml_ProjectNetworkTopology(projectNw, directorySource.ToString()).LoadXmlNetworkTopology())
            {
                Load(projectNw);
            }
        }

        /// <summary>The topology as it stands, in the project file's structure.</summary>
        public object GetProjectstructure()
        {
            Project_NetworkTopology projectNw = new Project_NetworkTopology { CANopenNetwork = new Project_CANopenNetwork() };
            XElement xml = fileFormatRepositoy.AppendNwToplogyXml(NetworkLines, NetworkDevices, CANopenNetworkInfos, RTUMasterRelationDict);
            XElement element = xml?.Descendants("NetworkNodes").FirstOrDefault();
            if (element != null) new LoadXml_NetworkNodes(projectNw, element).LoadNetworkNodes();
            element = xml?.Descendants("NetworkAllocation").FirstOrDefault();
            if (element != null) new LoadXml_NetworkAllocation(projectNw, element).LoadNetworkAllocation();
            element = xml?.Descendants("CANopenNetwork").FirstOrDefault();
            if (element != null) new LoadXml_CANopenNetwork(projectNw.CANopenNetwork, element).LoadCANopenNetwork();
            return projectNw;
        }

        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            if (command is Cmd.UndoCommand) return new UndoCommandHandler(this);
            if (command is Cmd.RedoCommand) return new RedoCommandHandler(this);
            if (command is Cmd.CutCommand) return new CutCommandHandler(this);
            if (command is Cmd.CopyCommand) return new CopyCommandHandler(this);
            if (command is Cmd.PasteCommand) return new PasteCommandHandler(this);
            if (command is Cmd.DeleteCommand) return new DeleteCommandHandler(this);
            if (command is Cmd.SelectAllCommand) return new SelectAllCommandHandler(this);
            return null;
        }

        public void Dispose()
        {
            if (disposedValue) return;
            Items.CollectionChanged -= RecordItemsChange;
            foreach (NetworkNodeInfo node in NetworkDevices.ToList()) node.Dispose();
            NetworkDevices.Clear();
            NetworkLines.Clear();
            NetworkModelMappedIDeviceDic.Clear();
            undoItems.Clear();
            redoItems.Clear();
            disposedValue = true;
        }

        /// <summary>Records each addition (true) or removal (false) of diagram items; a new change drops the redo history.</summary>
        private void RecordItemsChange(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (isReplaying) return;
            if (e.NewItems != null) undoItems.Push(new KeyValuePair<bool, IList>(true, e.NewItems));
            if (e.OldItems != null) undoItems.Push(new KeyValuePair<bool, IList>(false, e.OldItems));
            redoItems.Clear();
        }

        private void Replay(Stack<KeyValuePair<bool, IList>> from, Stack<KeyValuePair<bool, IList>> to)
        {
            KeyValuePair<bool, IList> change = from.Pop();
            isReplaying = true;
            foreach (DiagramItem item in change.Value)
            {
                if (change.Key) Items.Remove(item); else Items.Add(item);
            }
            isReplaying = false;
            to.Push(new KeyValuePair<bool, IList>(!change.Key, change.Value));
        }
    }
}
