using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.CommunicationSetting;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.Shared.Forms.ActionDialog
{
    /// <summary>
    /// The communication action dialog (scan, upload, download, ...) of a node: the node's
    /// connection on top, one tab a task below, Run starts the task of the tab shown.
    /// </summary>
    public class Form_ActionDialog : XtraForm
    {
        /// <summary>
        /// What the dialog works on: the node, its network, the action, and the task group and
        /// tabs the registered factory built for them.
        /// </summary>
        public sealed class ViewController : PropertyObservable
        {
            public ViewController(CommunicationAction barAction, Guid nodeId, Guid networkId, ProtocolType protocolType,
                ActionDialogTaskTab taskTab, ActionDialogDelegates delegates)
            {
                BarAction = barAction;
                NodeId = nodeId;
                NetworkId = networkId;
                ProtocolType = protocolType;
                TaskTab = taskTab;
                Delegates = delegates;
                ConnectorSetting = delegates.GetNodeConnectorSetting(nodeId);

                // A network view names its network: its tabs come from the protocol's builder;
                // a device view's from the builder of the node's device type.
                Tabs = new List<(string Caption, XtraUserControl UserControl, TaskItem Task)>();
                if (networkId != Guid.Empty)
                {
                    var (taskGroup, tabs) = TaskTabFactory_NwConfig.Get(protocolType, delegates, nodeId, networkId, barAction);
                    TaskGroup = taskGroup;
                    Tabs.AddRange(tabs.Select(x => (x.Caption, x.UserControl, x.Task)));
                }
                else
                {
                    var (taskGroup, tabs) = TaskGroupFactory_Hwconfig.Get(delegates, nodeId, barAction);
                    TaskGroup = taskGroup;
                    Tabs.AddRange(tabs.Select(x => (x.Caption, (XtraUserControl)x.UserControl, x.Task)));
                }
            }

            public CommunicationAction BarAction { get; }
            public Guid NodeId { get; }
            public Guid NetworkId { get; }
            public ProtocolType ProtocolType { get; }
            public ActionDialogTaskTab TaskTab { get; }
            public ActionDialogDelegates Delegates { get; }
            public ConnectorSetting ConnectorSetting { get; }
            public TaskGroup TaskGroup { get; }
            public List<(string Caption, XtraUserControl UserControl, TaskItem Task)> Tabs { get; }

            /// <summary>
            /// The tab to open with: the first whose task type begins with the requested tab's
            /// name, else the first tab.
            /// </summary>
            public int InitialTabIndex
            {
                get
                {
                    if (TaskTab == ActionDialogTaskTab.Undefined)
                    {
                        return 0;
                    }
                    int index = Tabs.FindIndex(x => x.Task != null && x.Task.Type.ToString().StartsWith(TaskTab.ToString()));
                    return index < 0 ? 0 : index;
                }
            }
        }

        private readonly ViewController _viewController;
        private readonly UserControlCommunicationSetting _communicationSetting;
        private readonly XtraTabControl _tabControl;
        private readonly SimpleButton _buttonRun;
        private readonly SimpleButton _buttonClose;

        public Form_ActionDialog(CommunicationAction barAction, Guid nodeId, Guid networkId, ProtocolType protocolType,
            ActionDialogTaskTab taskTab, ActionDialogDelegates delegates)
        {
            _viewController = new ViewController(barAction, nodeId, networkId, protocolType, taskTab, delegates);

            // The action's first name: an action that the views and the tab factories name apart has two.
            string caption = typeof(CommunicationAction).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).First(x => barAction.Equals(x.GetValue(null))).Name;
            Text = caption;
            Width = 800;
            Height = 600;
            StartPosition = FormStartPosition.CenterParent;

            _tabControl = new XtraTabControl { Dock = DockStyle.Fill };
            foreach (var tab in _viewController.Tabs)
            {
                var page = new XtraTabPage { Text = tab.Caption };
                tab.UserControl.Dock = DockStyle.Fill;
                page.Controls.Add(tab.UserControl);
                _tabControl.TabPages.Add(page);
            }
            if (_tabControl.TabPages.Count > 0)
            {
                _tabControl.SelectedIndex = _viewController.InitialTabIndex;
            }
            Controls.Add(_tabControl);

            // The panel of the node's kind of connection shows where the action goes.
            switch (_viewController.ConnectorSetting?.DataSource)
            {
                case TcpConnectorSource _:
                    _communicationSetting = new UserControl_TCP();
                    break;
                case UartConnectorSource _:
                    _communicationSetting = new UserControl_UART();
                    break;
                case CommgrConnectorSource _:
                    _communicationSetting = new UserControl_COMMGR();
                    break;
            }
            if (_communicationSetting != null)
            {
                _communicationSetting.Dock = DockStyle.Top;
                Controls.Add(_communicationSetting);
                _communicationSetting.RefreshUi(_viewController);
            }

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            _buttonClose = new SimpleButton { Text = SolsaVel.Language.Common.Close, DialogResult = DialogResult.Cancel };
            _buttonClose.Click += (s, e) => Close();
            _buttonRun = new SimpleButton { Text = caption };
            _buttonRun.Click += ButtonRun_Click;
            buttons.Controls.Add(_buttonClose);
            buttons.Controls.Add(_buttonRun);
            Controls.Add(buttons);
            CancelButton = _buttonClose;
        }

        public ViewController Controller => _viewController;

        private void ButtonRun_Click(object sender, EventArgs e)
        {
            RunSelectedTab();
        }

        /// <summary>
        /// Runs the task of the tab shown; the dialog's result is OK when every tab's outcome was
        /// applied.
        /// </summary>
        public void RunSelectedTab()
        {
            int index = _tabControl.SelectedIndex;
            if (index < 0 || index >= _viewController.Tabs.Count)
            {
                return;
            }
            if (_viewController.Tabs[index].UserControl is ITaskRunnableTab runnable)
            {
                runnable.RunTask();
            }
            DialogResult = _viewController.Tabs.All(x => !(x.UserControl is IImplement implement) || implement.ImplementResult())
                ? DialogResult.OK
                : DialogResult.Abort;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _viewController.TaskGroup?.TaskItemList.ToList().ForEach(x => x.Cancel());
            _communicationSetting?.ClearDataBindings();
            base.OnFormClosing(e);
        }
    }
}
